/*
 * Drives the game scene through quest and chapter scenarios, checking saved counters, quest text,
 * panels and tips after each step. Begin seeds the save keys a quest run reads, then loads the
 * scene. Kill finds a live monster by ID and calls its death routine a given number of times.
 * Story clicks through the dialogue panel until it closes, and Logs samples the chapter log frame
 * by frame. Each test first calls Play.NewSave and then sets its own keys before loading.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class QuestTests
{
	/// <summary>
	/// Path of the quest description label that most asserts read.
	/// </summary>
	const string DEC = "UITask/TaskDec";

	/// <summary>
	/// Story = 1 skips the opening dialogue, since the first test shows Story becomes 1 only after
	/// that dialogue. TaskTarget is fixed at 1. cur and max default to 0 for quests that count
	/// nothing.
	/// </summary>
	static void Begin(int task, int status, int cur = 0, int max = 0)
	{
		PlayerPrefs.SetInt("Story", 1);
		PlayerPrefs.SetInt("TaskId", task);
		PlayerPrefs.SetInt("TaskStatus", status);
		PlayerPrefs.SetInt("TaskTarget", 1);
		PlayerPrefs.SetInt("TaskTargetCur", cur);
		PlayerPrefs.SetInt("TaskTargetMax", max);
		// Load comes after every key is set because the run reads them on load.
		Play.Load();
		Play.Wait(0.5f);
	}

	static MonsterOneAI Monster(int id)
	{
		// The "m &&" check uses Unity's bool conversion, so objects without the component are
		// skipped. The activeInHierarchy check passes over inactive ones. First throws if no match
		// exists.
		return SceneRunner.Objects.Select(g => g.GetComponent<MonsterOneAI>()).First(m => m && m.gameObject.activeInHierarchy && m.monster.ID == id);
	}

	static void Kill(int id, int hits = 1)
	{
		Play.Wait(0.1f);
		// Status is taken once before the loop, so every hit lands on the same monster even if a
		// later lookup would no longer find it.
		Status s = Monster(id).GetComponent<Status>();
		// hits lets a test repeat the death call, as Kill(2, 3) does for a monster that needs
		// three.
		for (int i = 0; i < hits; i++)
		{
			s.DieFuchtion(1);
			Play.Wait(0.1f);
		}
		// The 2.5 second wait lets the death and the quest update settle before the caller
		// asserts.
		Play.Wait(2.5f);
	}

	static void Story()
	{
		// GameObject.Find returns only active objects, so the loop ends when the panel hides. A
		// panel that never hides keeps the loop running.
		while (GameObject.Find("UIStory"))
			Play.Click("UIStory/Next");
		Play.Wait(0.5f);
	}

	static string Log()
	{
		return BattleMap.instance.chapterLogShow.label.text;
	}

	/// <summary>The texts the chapter log shows in turn over the next seconds.</summary>
	static List<string> Logs(float seconds)
	{
		List<string> logs = new List<string>();
		// Uses 30 steps per simulated second, so Logs(6) runs 180 steps. Step runs in the
		// increment, after each check.
		for (int i = 0; i < seconds * 30; i++, SceneRunner.Step())
			if (BattleMap.instance.chapterLogShow.gameObject.activeSelf && Log() != "" && logs.LastOrDefault() != Log())
				logs.Add(Log());
		return logs;
	}

	[Fact]
	public void NewGamePlaysTheStoryThenRunsTheFirstQuests()
	{
		Play.NewSave();
		Play.Load();
		// With no Story key the save opens on the dialogue.
		Assert.Equal("年轻人，你终于来了。", Play.Text("UIStory/Content"));
		Story();
		Assert.Equal(1, GameDataScript.Story);
		Assert.Equal("[ffff00]去见村长[-]", Play.Text(DEC));
		Assert.False(TaskScript.Instance.IsNpcHasTask(TaskScript.NPC_SR));
		Assert.Equal(TaskScript.HAS_ACCEPT, GameDataScript.TaskStatus);

		Play.Click("UI1/cunZhang");
		Assert.Equal("很好，你来得正是时候。", Play.Text("UIStory/Content"));
		// Money is 50 after meeting the village head and 150 after the key hand-in at the end.
		Assert.Equal(50, GameDataScript.Money);
		Assert.Contains("金币 * 50", Play.Tips());
		Story();
		Assert.Equal("[ffff00]找村长接任务[-]", Play.Text(DEC));

		Play.Click("UI1/cunZhang");
		Assert.Equal("去矿洞里消灭两只史莱姆。", Play.Text("UIStory/Content"));
		Story();
		Assert.Equal("[ffff00]消灭史莱姆(0/2)[-]", Play.Text(DEC));

		Play.Go("leftGo");
		// Walking left meets a slime. The wait holds until the first kill is counted.
		Play.Until(() => GameDataScript.TaskTargetCur == 1);
		Play.Wait(0.2f);
		Assert.Equal("[ffff00]消灭史莱姆(1/2)[-]", Play.Text(DEC));
		Assert.Equal(10, HeroScript.instance.blood);
		Play.Go("rightGo", 3);
		Play.Go("downGo", 3);
		// The second slime completes quest 2, which pays 5 diamonds and moves on to quest 3.
		Play.Until(() => GameDataScript.TaskId == 3);
		Play.Wait(0.5f);
		Assert.Equal(5, GameDataScript.Daimond);
		Assert.Equal("[ffff00]找回村长的钥匙[-]", Play.Text(DEC));

		Play.Go("downGo", 8);
		Play.Until(() => GameDataScript.TaskStatus == TaskScript.FINISH);
		Assert.Equal(1, GameDataScript.PropsList[401]);
		// heroCurrentM 0 means the hero is back on the ground. The 15 gives a longer timeout.
		Play.Until(() => BattleMap.instance.heroCurrentM == 0, 15);
		Play.Wait(0.5f);
		Assert.Equal("[00ff00]把钥匙交给村长[-]", Play.Text(DEC));
		Play.Click("UI1/cunZhang");
		Story();
		Assert.Equal(150, GameDataScript.Money);
	}

	[Fact]
	public void NpcsUnlockWithTheirNoticesAndHints()
	{
		Play.NewSave();
		PlayerPrefs.SetString("PropsList", "101:1");
		// Quest 2 is in progress with 1 of 2 kills, so one kill finishes it.
		Begin(2, 1, 1, 2);
		Assert.False(UIEvent.instance.Upgrade.activeSelf);
		Assert.True(GameObject.Find("businessman/Hint"));
		Assert.False(UIEvent.instance.finger.activeSelf);

		Kill(1);
		// The three unlock notices must appear in this order within 6 seconds.
		Assert.Equal(new[] { "工匠 解锁", "冒险家 解锁", "镐头 解锁" }, Logs(6));
		Assert.True(UIEvent.instance.Upgrade.activeSelf);
		Assert.True(GameObject.Find("Upgrade/Hint"));
		Assert.False(UIEvent.instance.girl.activeSelf);
	}

	[Fact]
	public void LeavingAChallengeKeepsTheStoryQuestForItsNpc()
	{
		Play.NewSave();
		// Quest 3 is already finished before switching into a challenge. After loading from the
		// pause menu, the quest must still be finished and unpaid, so Money stays 0.
		Begin(3, TaskScript.FINISH);
		TaskScript.Instance.LevelToDekaron();
		Play.Click("UI1/Pause");
		Play.Click("UIPause/LoadGame");
		Play.Wait(0.5f);
		Assert.Equal(3, GameDataScript.TaskId);
		Assert.Equal(TaskScript.FINISH, GameDataScript.TaskStatus);
		Assert.Equal(0, GameDataScript.Money);
	}

	[Fact]
	public void HandInWaitsForItsNpc()
	{
		Play.NewSave();
		Begin(2, 0);
		Assert.Equal("[ffff00]村长[-]", Play.Text("cunZhang/Name"));
		Assert.True(UIEvent.instance.finger.activeSelf);
		// Clicking an NPC that does not hold the hand-in opens its shop and leaves status 0.
		Play.Click("UI1/businessman");
		Assert.Equal(0, GameDataScript.TaskStatus);
		Assert.True(GameObject.Find("UIShop"));
	}

	[Fact]
	public void BackToGroundCountsDownAndBringsTheHeroUp()
	{
		Play.NewSave();
		Begin(3, 0);
		Play.Go("rightGo", 2);
		Play.Go("downGo", 3);
		Kill(2, 3);
		Assert.Equal("[00ff00]把钥匙交给村长[-]", Play.Text(DEC));
		Play.Wait(0.5f);
		// The countdown starts at 10 and ticks each second. At 5 the hero is still at depth 3, and
		// 6 seconds later it is at SetPosition(1, 0).
		Assert.Equal(new[] { "10 秒后回到地面！" }, Play.Tips());
		Play.Wait(1);
		Assert.Equal(new[] { "9" }, Play.Tips());
		Play.Wait(4);
		Assert.Equal(new[] { "5 秒后回到地面！" }, Play.Tips());
		Assert.Equal(3, BattleMap.instance.heroCurrentM);
		Play.Wait(6);
		Assert.Equal(BattleMap.SetPosition(1, 0), HeroScript.instance.transform.localPosition);
	}

	[Fact]
	public void ArrowPointsAtTheTargetAfter30sFor3s()
	{
		Play.NewSave();
		Begin(3, 0);
		// The arrow shows between 29.2 and 29.7 seconds, hangs under downGo and hides 3 seconds
		// later.
		Play.Wait(29.2f);
		Assert.False(HeroScript.instance.TargetArrow.activeSelf);
		Play.Wait(0.5f);
		Assert.True(HeroScript.instance.TargetArrow.activeSelf);
		Assert.Equal(HeroScript.instance.downGo.transform, HeroScript.instance.TargetArrow.transform.parent);
		Assert.Equal("我应该去下面看看！", Log());
		Play.Wait(3);
		Assert.False(HeroScript.instance.TargetArrow.activeSelf);
	}

	[Fact]
	public void ChapterChangeLoadsTheNextStageBehindTheLoadingPanel()
	{
		Play.NewSave();
		// Quest 4 triggers the chapter change. TaskId becomes a stage in 900–914 and is saved as
		// levelID.
		Begin(4, 0);
		Play.Wait(0.5f);
		int stage = GameDataScript.TaskId;
		Assert.InRange(stage, 900, 914);
		Assert.Equal(stage, PlayerPrefs.GetInt("levelID"));
		Assert.True(UIEvent.instance.Loading.activeSelf);
		Assert.Contains(UIEvent.instance.LoadingTxt.text, ConfigData.Tips.Values.Select(t => t.Description));
		Assert.Equal("血量 解锁", Log());
		Assert.Equal(10, GameDataScript.Daimond);
		Assert.Equal(2, PlayerPrefs.GetInt(TrophyScript.TROPHY_NUM_PRE + 10));
		Play.Wait(2);
		Assert.False(UIEvent.instance.Loading.activeSelf);
	}

	[Theory]
	[InlineData(900, 901)]
	[InlineData(914, 913)]
	public void AStageNeverFollowsItself(int stage, int next)
	{
		// Searches for the first seed whose first System.Random draw in [900, 915) equals the
		// stage, then passes that seed to Random.InitState. The test expects the neighbour stage:
		// 900 gives 901 and 914 gives 913.
		int seed = 0;
		while (new System.Random(seed).Next(900, 915) != stage)
			seed++;
		Play.NewSave();
		PlayerPrefs.SetInt("levelID", stage);
		PlayerPrefs.SetInt("levelMax", 4);
		Random.InitState(seed);
		Begin(stage, 2);
		Play.Wait(0.2f);
		Assert.Equal(next, GameDataScript.TaskId);
	}

	[Fact]
	public void TrophiesShowProgressAndPayOnce()
	{
		Play.NewSave();
		// With 0 of 2 kills, one kill fills the first trophy (1/1) and adds 1 toward the ten-kill
		// trophy.
		Begin(2, 1, 0, 2);
		Kill(1);
		Play.Click("UI1/Trophy");
		Transform grid = GameObject.Find("UITrophy/Grid").transform;
		TrophyItemValueScript[] items = { grid.GetChild(0).GetComponent<TrophyItemValueScript>(), grid.GetChild(1).GetComponent<TrophyItemValueScript>() };
		Assert.Equal("消灭1只怪物(1/1)", items[0].Dec.text);
		Assert.Equal("消灭10只怪物(1/10)", items[1].Dec.text);
		Assert.True(items[1].star3.gameObject.activeSelf);
		Assert.False(items[1].star4.gameObject.activeSelf);
		// The first click pays 20. The two further clicks leave Money at 20.
		Play.Click("Grid/TrophyItem");
		Assert.Equal(20, GameDataScript.Money);
		Assert.Contains("金币 * 20", Play.Tips());
		Play.Click("Grid/TrophyItem");
		Play.Click("Grid/TrophyItem");
		Assert.Equal(20, GameDataScript.Money);
	}
}
