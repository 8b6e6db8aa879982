using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class MapTests
{
	static BattleMap Map => BattleMap.instance;
	static Transform Hero => HeroScript.instance.transform;
	static Status HeroStatus => Hero.GetComponent<Status>();

	static bool Dig(int x, int y)
	{
		Map.mapItemArray[x, y].ReduceSoil(x, y, out bool isOver);
		return isOver;
	}

	static GameObject Monster(int row) => Map.monsterList[row].monsterList[0];

	[Fact]
	public void DiggingCracksABlockThenBreaksItAndReshapesTheCorners()
	{
		Play.Start();
		MapItemBox box = Map.mapItemArray[2, 3];
		List<string> cracks = new List<string>();
		while (!Dig(2, 3))
			if (cracks.LastOrDefault() != box.uiLw.spriteName)
				cracks.Add(box.uiLw.spriteName);
		Assert.Equal(new[] { "", "22", "23", "24", "25", "26", "27" }, cracks);
		Assert.Equal(86, HeroScript.instance.oxygen);
		Assert.Equal(100000, Map.mapData[2, 3]);
		Assert.Equal("", box.uiLw.spriteName);
		Assert.Equal("1001_13", box.uiSprite.spriteName);
		Assert.Equal("1001_5", Map.mapItemArray[3, 3].uiSprite.spriteName);
	}

	[Fact]
	public void UnbreakableSkyAndDugBlocksTakeNoDigging()
	{
		Play.Start();
		Assert.False(Dig(0, 0));
		Assert.False(Dig(4, 3));
		Assert.Equal(100, HeroScript.instance.oxygen);
		Assert.Equal(101000, Map.mapData[0, 0]);
	}

	[Fact]
	public void AHigherDugLevelBreaksBlocksFaster()
	{
		Play.NewSave();
		PlayerPrefs.SetInt("Story", 1);
		PlayerPrefs.SetInt("DugLv", 2);
		Play.Load();
		Assert.False(Dig(1, 1));
		Assert.Equal("13", Map.mapItemArray[1, 1].uiLw.spriteName);
		Dig(1, 1); Dig(1, 1);
		Assert.True(Dig(1, 1));
	}

	[Fact]
	public void ALinkedClearEmptiesTheBlocksOfTheSameCondition()
	{
		Play.Start();
		MapItemBox box = Map.mapItemArray[2, 2];
		while (!Dig(2, 2)) { }
		box.StartCoroutine(box.ReduceLinkedSoilByCondition(2, 2, 50));
		Play.Wait(0.1f);
		Assert.Equal(1050, Map.mapData[3, 2]);
		Play.Wait(0.5f);
		Assert.Equal(100000, Map.mapData[3, 2]);
		Assert.Equal(100000, Map.mapData[4, 2]);
		Assert.Equal(1000, Map.mapData[1, 2]);
		Assert.Equal(1000, Map.mapData[2, 1]);
		Assert.Equal("1001_1", Map.mapItemArray[4, 2].uiSprite.spriteName);
	}

	[Fact]
	public void ResetSoilKeepsThePropUnlessItClearsTheCell()
	{
		Play.Start();
		MapItemBox box = Map.mapItemArray[2, 4];
		GameObject ore = box.GetComponentInChildren<GoodItem>().gameObject;
		box.ResetSoil(2, 4);
		Assert.Equal(100101, Map.mapData[2, 4]);
		Assert.True(ore.activeSelf);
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
		Play.Wait(0.5f);
		Assert.Equal(3, BattleMap.PositionToCoordinateY(monster.transform.localPosition.y));
		Assert.Contains(monster, Map.monsterList[3].monsterList);
		Assert.DoesNotContain(monster, Map.monsterList[2].monsterList);
		Assert.True(monster.transform.localPosition.x < 500);
		Play.Wait(3.5f);
		Assert.Equal("Right", monster.GetComponentInChildren<Animator>().CurrentState);
		Assert.True(monster.transform.localPosition.x >= 290);
	}

	[Fact]
	public void AWalkingMonsterTurnsAtTheEdgeOfAHole()
	{
		Play.Start();
		Transform monster = Monster(0).transform;
		Map.mapItemArray[4, 1].ResetSoil(4, 1, true);
		Play.Wait(4);
		Assert.Equal(0, monster.localPosition.y);
		Assert.True(monster.localPosition.x > 500);
	}

	[Fact]
	public void AMonsterTouchingTheHeroHurtsIt()
	{
		Play.Start();
		Play.Wait(5);
		Assert.Equal(9, HeroScript.instance.blood);
	}

	[Fact]
	public void HitsAreIgnoredWhileInvincibleAndTheTimersStopWhilePaused()
	{
		Play.Start();
		HeroStatus.InvincibleFunction(5);
		Play.Wait(4.5f);
		Assert.Equal(10, HeroScript.instance.blood);
		HeroStatus.PropsInvincibleFunction(1);
		HeroStatus.BurnEffectFunction(1);
		Map.gameStop = true;
		Play.Wait(2);
		Assert.True(HeroStatus.IsInvincible() && HeroStatus.IsPropsInvincible() && HeroStatus.IsBurnEffect());
		Map.gameStop = false;
		Play.Wait(1.1f);
		Assert.False(HeroStatus.IsInvincible() || HeroStatus.IsPropsInvincible() || HeroStatus.IsBurnEffect());
	}

	[Fact]
	public void AMonsterDiesOnABurningHeroDropsItsPropAndCountsTheKill()
	{
		Play.Start(2, TaskScript.HAS_ACCEPT);
		GameDataScript.SetTaskTarget(1);
		GameDataScript.SetTaskTargetMax(2);
		GameObject monster = Monster(0);
		Map.mapItemArray[2, 4].ResetSoil(2, 4, true);
		HeroStatus.BurnEffectFunction(20);
		Play.Wait(8);
		Assert.False(monster);
		Assert.Equal(10, HeroScript.instance.blood);
		Assert.Equal(101000, Map.mapData[6, 0]);
		FunctionProps drop = Map.mapItemArray[2, 0].GetComponentInChildren<FunctionProps>();
		Assert.Equal(ConfigData.props[501], drop.props);
		Assert.Same(drop.gameObject, Map.cacheGoodsObject.Single());
		Assert.IsType<FunctionProps>(drop.gameObject.GetComponent<GoodItem>());
		Assert.Equal(1, GameDataScript.TaskTargetCur);
		Assert.Equal(1, PlayerPrefs.GetInt(TrophyScript.TROPHY_NUM_PRE + 2));
	}

	[Fact]
	public void TheBossShowsItsBarAndItsDeathIsTheHerosVictory()
	{
		Play.Start();
		SceneRunner.Step();
		GameObject boss = Monster(11);
		Assert.False(boss.activeSelf);
		Hero.localPosition = BattleMap.SetPosition(2, 11);
		HeroStatus.BurnEffectFunction(30);
		Play.Wait(0.1f);
		Assert.True(Map.bossBlood.gameObject.activeSelf);
		Play.Wait(4);
		Assert.True(Map.bossBlood.blood.fillAmount < 1);
		for (int i = 0; i < 300 && boss; i++)
			SceneRunner.Step();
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
		BattleMap.ShowTips("tip");
		Play.Wait(0.5f);
		GameObject tip = SceneRunner.Objects.First(o => o.GetComponent<ShowTips>());
		Assert.True(tip.transform.localPosition.y > 0);
		Assert.Contains("tip", Play.Tips());
		Play.Wait(0.7f);
		Assert.Empty(Play.Tips());
	}

	[Fact]
	public void TheMaskFollowsTheHero()
	{
		Play.Start();
		Material material = GameObject.Find("UI Root/Mask").GetComponent<Mask>().spriteRender.material;
		Hero.localPosition = new Vector3(512, -288, 0);
		SceneRunner.Step();
		Vector2 v = material.GetTextureOffset("_MaskTex");
		Assert.Equal(-0.2f, v.x, 3);
		Assert.Equal(0.2f, v.y, 3);
	}
}
