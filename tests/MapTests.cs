/*
 * Drives the digging map through the hero's arrow buttons and through frames. It covers crack
 * stages and oxygen use, unbreakable and linked blocks, props collected into the bag, monsters
 * falling, walking and turning, the hero's status timers, the boss fight, floating tips and the
 * mask. Each test starts from Play.Start, and positions are compared through BattleMap.SetPosition
 * and PositionToCoordinate rather than raw numbers.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class MapTests
{
	/// <summary>
	/// These are read on each use, so they always refer to the scene that the latest Play.Start
	/// loaded.
	/// </summary>
	static BattleMap Map => BattleMap.instance;
	static Transform Hero => HeroScript.instance.transform;
	static Status HeroStatus => Hero.GetComponent<Status>();

	/// <summary>
	/// One ReduceSoil call on the cell. The result tells whether that hit broke the block.
	/// </summary>
	static bool Dig(int x, int y)
	{
		Map.mapItemArray[x, y].ReduceSoil(x, y, out bool isOver);
		return isOver;
	}

	/// <summary>
	/// The first monster listed for a map row. Monsters move between row lists as they fall.
	/// </summary>
	static GameObject Monster(int row) => Map.monsterList[row].monsterList[0];

	[Fact]
	public void TheArrowsDigOnceTheSlowPeriodIsOverAndStepIntoEmptyCells()
	{
		Play.Start();
		MapItemBox box = Map.mapItemArray[1, 1];
		// Up takes the hero to cell (1, 0).
		Play.Click("Hero/upGo");
		Assert.Equal(BattleMap.SetPosition(1, 0), Hero.localPosition);
		// With oxygen at 99 after these taps, the crack overlay still has to start.
		Play.Click("Hero/downGo");
		Play.Click("Hero/downGo");
		Assert.Equal(99, HeroScript.instance.oxygen);
		List<string> cracks = new List<string> { box.uiLw.spriteName };
		// Taps down until cell (1, 1) holds 100000, the value a broken block takes in these tests.
		while (Map.mapData[1, 1] != 100000)
		{
			Play.Click("Hero/downGo");
			if (cracks.Last() != box.uiLw.spriteName)
				cracks.Add(box.uiLw.spriteName);
		}
		// Only changes are recorded, so a stage that lasts several taps appears once: no crack,
		// stages 13 through 17, then the overlay cleared. Oxygen falls from 100 to 93 along the
		// way.
		Assert.Equal(new[] { "", "13", "14", "15", "16", "17", "" }, cracks);
		Assert.Equal(93, HeroScript.instance.oxygen);
		Assert.Equal("1001_14", box.uiSprite.spriteName);
		// Breaking the block does not move the hero. The next down tap steps into the emptied
		// cell.
		Assert.Equal(BattleMap.SetPosition(1, 0), Hero.localPosition);
		Play.Click("Hero/downGo");
		Assert.Equal(BattleMap.SetPosition(1, 1), Hero.localPosition);
	}

	[Fact]
	public void UnbreakableSkyAndDugBlocksTakeNoDigging()
	{
		Play.Start();
		// Neither of these cells breaks, oxygen stays at 100, and (0, 0) keeps its value of
		// 101502.
		Assert.False(Dig(0, 0));
		Assert.False(Dig(4, 3));
		Assert.Equal(100, HeroScript.instance.oxygen);
		Assert.Equal(101502, Map.mapData[0, 0]);
	}

	[Fact]
	public void AHigherDugLevelBreaksBlocksFaster()
	{
		Play.NewSave();
		PlayerPrefs.SetInt("Story", 1);
		// Dig level 2 replaces the default level in this save before it is loaded.
		PlayerPrefs.SetInt("DugLv", 2);
		Play.Load();
		// At this level the first tap already shows crack stage 13.
		Play.Click("Hero/downGo");
		Assert.Equal("13", Map.mapItemArray[1, 1].uiLw.spriteName);
		// Breaking through and stepping down costs 4 oxygen here, against 7 before the break in
		// the default-level test.
		Play.Go("downGo");
		Assert.Equal(96, HeroScript.instance.oxygen);
	}

	[Fact]
	public void ABrokenMarkedBlockClearsItsLinkedBlocksAndAnOreGoesIntoTheBag()
	{
		Play.Start();
		Play.Go("rightGo");
		Play.Go("downGo");
		// Digs (2, 2) until it holds 100050, the marked block.
		while (Map.mapData[2, 2] != 100050)
			Play.Click("Hero/downGo");
		// The block above it, (2, 1), switches to sprite 1001_10.
		Assert.Equal("1001_10", Map.mapItemArray[2, 1].uiSprite.spriteName);
		// Linked blocks clear over frames rather than at once: after 0.1 s (3, 2) reads 1050, and
		// after another 0.5 s (3, 2) and (4, 2) read 100000 while (1, 2) keeps 1000.
		Play.Wait(0.1f);
		Assert.Equal(1050, Map.mapData[3, 2]);
		Play.Wait(0.5f);
		Assert.Equal(100000, Map.mapData[3, 2]);
		Assert.Equal(100000, Map.mapData[4, 2]);
		Assert.Equal(1000, Map.mapData[1, 2]);
		Assert.Equal("1001_1", Map.mapItemArray[4, 2].uiSprite.spriteName);
		Assert.Equal("1001_12", Map.mapItemArray[2, 2].uiSprite.spriteName);

		// The ore lies in (2, 4), two rows below. It is taken before Go steps onto it.
		GameObject ore = Map.mapItemArray[2, 4].GetComponentInChildren<GoodItem>().gameObject;
		// Stepping down three cells collects it: one of prop 101 in the bag, a tip naming it, its
		// object hidden and the cell at 100000.
		Play.Go("downGo", 3);
		Assert.Equal(1, GameDataScript.PropsList[101]);
		Assert.Contains("铜矿", Play.Tips());
		Assert.False(ore.activeSelf);
		Assert.Equal(100000, Map.mapData[2, 4]);
	}

	[Fact]
	public void ResetSoilKeepsThePropUnlessItClearsTheCell()
	{
		Play.Start();
		MapItemBox box = Map.mapItemArray[2, 4];
		GameObject ore = box.GetComponentInChildren<GoodItem>().gameObject;
		// Without the flag the cell is reset to 100101 and the ore stays.
		box.ResetSoil(2, 4);
		Assert.Equal(100101, Map.mapData[2, 4]);
		Assert.True(ore.activeSelf);
		// With true the cell is cleared to 100000, the ore is hidden and the sprite becomes
		// 1001_15.
		box.ResetSoil(2, 4, true);
		Assert.Equal(100000, Map.mapData[2, 4]);
		Assert.False(ore.activeSelf);
		Assert.Equal("1001_15", box.uiSprite.spriteName);
	}

	[Fact]
	public void AMonsterFallsIntoTheTunnelWalksAndTurnsAtTheWall()
	{
		Play.Start();
		GameObject monster = Monster(2);
		// Within half a second the row 2 monster falls to row 3 and is moved from row 2's list to
		// row 3's.
		Play.Wait(0.5f);
		Assert.Equal(3, BattleMap.PositionToCoordinateY(monster.transform.localPosition.y));
		Assert.Contains(monster, Map.monsterList[3].monsterList);
		Assert.DoesNotContain(monster, Map.monsterList[2].monsterList);
		Assert.True(monster.transform.localPosition.x < 500);
		// After 3.5 s more it faces Right with x at 290 or beyond, having turned at the tunnel
		// wall.
		Play.Wait(3.5f);
		Assert.Equal("Right", monster.GetComponentInChildren<Animator>().CurrentState);
		Assert.True(monster.transform.localPosition.x >= 290);
	}

	[Fact]
	public void AWalkingMonsterTurnsAtTheEdgeOfAHole()
	{
		Play.Start();
		Transform monster = Monster(0).transform;
		// Clearing (4, 1) opens a hole under row 0's walkway.
		Map.mapItemArray[4, 1].ResetSoil(4, 1, true);
		// After 4 s the row 0 monster is still at y 0, so it turned rather than fell, and x is
		// above 500.
		Play.Wait(4);
		Assert.Equal(0, monster.localPosition.y);
		Assert.True(monster.localPosition.x > 500);
	}

	[Fact]
	public void AMonsterTouchingTheHeroHurtsItAndLeavesItInvincibleAWhile()
	{
		Play.Start();
		// Five seconds with no input are enough for a monster to reach the hero: blood goes from
		// 10 to 9 and invincibility starts.
		Play.Wait(5);
		Assert.Equal(9, HeroScript.instance.blood);
		Assert.True(HeroStatus.IsInvincible());
	}

	[Fact]
	public void HitsAreIgnoredWhileInvincibleAndTheTimersStopWhilePaused()
	{
		Play.Start();
		// A 5 s invincibility covers the whole 4.5 s wait, so blood stays at 10.
		HeroStatus.InvincibleFunction(5);
		Play.Wait(4.5f);
		Assert.Equal(10, HeroScript.instance.blood);
		HeroStatus.PropsInvincibleFunction(1);
		HeroStatus.BurnEffectFunction(1);
		// The pause lasts 2 s, longer than every remaining timer: about 0.5 s of invincibility,
		// and 1 s each of prop invincibility and burn. All three being still on afterwards shows
		// the timers did not run during the pause.
		Map.gameStop = true;
		Play.Wait(2);
		Assert.True(HeroStatus.IsInvincible() && HeroStatus.IsPropsInvincible() && HeroStatus.IsBurnEffect());
		Map.gameStop = false;
		// 1.1 s of play after resuming is enough for all three to expire.
		Play.Wait(1.1f);
		Assert.False(HeroStatus.IsInvincible() || HeroStatus.IsPropsInvincible() || HeroStatus.IsBurnEffect());
	}

	[Fact]
	public void TheFireBurnsASlimeThatDropsAShieldForTheHero()
	{
		// Quest 2 is already accepted, with progress 1 of 2 set just below.
		Play.Start(2, TaskScript.HAS_ACCEPT);
		GameDataScript.SetTaskTarget(1);
		GameDataScript.SetTaskTargetMax(2);
		GameObject monster = Monster(0);
		GameObject fire = Map.mapItemArray[0, 0].GetComponentInChildren<FunctionProps>().gameObject;
		// Stepping left onto the fire in (0, 0) starts the burn effect and does not start prop
		// invincibility. The fire is hidden and the cell reads 101000.
		Play.Click("Hero/leftGo");
		Assert.True(HeroStatus.IsBurnEffect());
		Assert.False(HeroStatus.IsPropsInvincible());
		Assert.False(fire.activeSelf);
		Assert.Equal(101000, Map.mapData[0, 0]);
		// Within 8 s the row 0 slime burns to death without costing blood. Cell (6, 0) changes to
		// 101000, and a shield (prop 501) is left in (1, 0).
		Play.Wait(8);
		Assert.False(monster);
		Assert.Equal(10, HeroScript.instance.blood);
		Assert.Equal(101000, Map.mapData[6, 0]);
		FunctionProps drop = Map.mapItemArray[1, 0].GetComponentInChildren<FunctionProps>();
		Assert.Equal(ConfigData.props[501], drop.props);
		// The dropped shield reuses the fire's own object, and its GoodItem component is a
		// FunctionProps.
		Assert.Same(fire, drop.gameObject);
		Assert.IsType<FunctionProps>(drop.gameObject.GetComponent<GoodItem>());
		Assert.Equal(1, GameDataScript.TaskTargetCur);
		Assert.Equal(1, PlayerPrefs.GetInt(TrophyScript.TROPHY_NUM_PRE + 2));
		// Stepping right onto the shield turns on prop invincibility straight away instead of
		// adding 501 to the bag.
		Play.Click("Hero/rightGo");
		Assert.True(HeroStatus.IsPropsInvincible());
		Assert.False(fire.activeSelf);
		Assert.False(GameDataScript.PropsList.ContainsKey(501));
	}

	[Fact]
	public void TheBossShowsItsBarAndItsDeathIsTheHerosVictory()
	{
		Play.Start();
		// One extra frame runs before checking that the row 11 boss is still inactive.
		SceneRunner.Step();
		GameObject boss = Monster(11);
		Assert.False(boss.activeSelf);
		Play.Go("leftGo");
		// Left 1, right 3 and down 11 cells bring the hero to the boss, and its health bar
		// appears.
		Play.Go("rightGo", 3);
		Play.Go("downGo", 11);
		Assert.True(Map.bossBlood.gameObject.activeSelf);
		Play.Wait(4);
		Assert.True(Map.bossBlood.blood.fillAmount < 1);
		// The test gives the boss up to 10 s to die.
		Play.Until(() => !boss, 10);
		Assert.False(boss);
		Assert.Empty(Map.monsterList[11].monsterList);
		Assert.True(Map.chapterLogShow.gameObject.activeSelf);
		Assert.Equal("victory", Map.chapterLogShow.sprite.spriteName);
		Assert.Equal(1, GameDataScript.PropsList[401]);
		Assert.Contains("村长的钥匙", Play.Tips());
		Assert.False(Map.bossBlood.gameObject.activeSelf);
	}

	[Fact]
	public void ATipRisesAndGoesAfterASecond()
	{
		Play.Start();
		// The tip rises above y 0 within half a second.
		BattleMap.ShowTips("tip");
		Play.Wait(0.5f);
		GameObject tip = SceneRunner.Objects.First(o => o.GetComponent<ShowTips>());
		Assert.True(tip.transform.localPosition.y > 0);
		Assert.Contains("tip", Play.Tips());
		// At 1.2 s it is gone.
		Play.Wait(0.7f);
		Assert.Empty(Play.Tips());
	}

	[Fact]
	public void TheMaskFollowsTheHero()
	{
		Play.Start();
		Material material = GameObject.Find("UI Root/Mask").GetComponent<Mask>().spriteRender.material;
		// Placing the hero at (512, -288) moves the mask texture offset to (-0.2, 0.2), checked to
		// 3 decimals, after one frame.
		Hero.localPosition = new Vector3(512, -288, 0);
		SceneRunner.Step();
		Vector2 v = material.GetTextureOffset("_MaskTex");
		Assert.Equal(-0.2f, v.x, 3);
		Assert.Equal(0.2f, v.y, 3);
	}
}
