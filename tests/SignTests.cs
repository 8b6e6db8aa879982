/*
 * Drives the panel opened from UI1/EndLess: timed sign-ins that pay diamonds and fill a level bar,
 * locked challenges and their diamond unlock, and entering a challenge and coming back to the
 * story quest. The sign timer is controlled by rewriting the saved last sign time under
 * SignScript.LAST_TIMER_SECOND and then waiting 1.1 seconds before checking the button. Item and
 * Tap index children of UIsign/Grid, so the panel must be open before they are called.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class SignTests
{
	static bool On(string path)
	{
		// GameObject.Find finds only active objects, so On means present and active.
		return GameObject.Find(path);
	}

	static SignItemValueScript Item(int i)
	{
		return GameObject.Find("UIsign/Grid").transform.GetChild(i).GetComponent<SignItemValueScript>();
	}

	static void Tap(int i)
	{
		// The single Step lets the click be handled before the caller asserts.
		UICamera.Click(Item(i).gameObject);
		SceneRunner.Step();
	}

	/// <summary>Lets six hours pass, then taps the sign button once it shows.</summary>
	static void SignAgain()
	{
		// new DateTime() is DateTime.MinValue, so the saved time is far past any cooldown.
		PlayerPrefs.SetString(SignScript.LAST_TIMER_SECOND, new DateTime().ToString());
		Play.Wait(1.1f);
		Play.Click("UIsign/BtnSign");
	}

	[Fact]
	public void SignPaysDiamondsThenCountsDownToTheButton()
	{
		Play.Start(3);
		Assert.True(On("EndLess/Hint"));
		Play.Click("UI1/EndLess");
		Assert.Equal("0%", Play.Text("UIsign/LvSliderNum"));
		Assert.Equal("5", Play.Text("UIsign/SignRewords"));
		Play.Click("UIsign/BtnSign");
		Assert.Contains("钻石 * 5", Play.Tips());
		Assert.Equal(5, GameDataScript.Daimond);
		Assert.Equal("5", Play.Text("UIsign/Daimond"));
		// One sign fills half the bar at level 1.
		Assert.Equal("50%", Play.Text("UIsign/LvSliderNum"));
		Assert.False(On("UIsign/BtnSign"));
		// A countdown starting at 5:59 marks a six hour cooldown.
		Assert.StartsWith("5:59:", Play.Text("UIsign/SignTimer"));

		Play.Click("UIsign/Close");
		Assert.True(On("UI1/EndLess"));
		Assert.False(On("EndLess/Hint"));
		Play.Click("UI1/EndLess");
		Play.Wait(1.1f);
		Assert.False(On("UIsign/BtnSign"));
		Assert.True(On("UIsign/SignTimer"));
		// Back-dating the last sign by six hours brings the button back, hides the timer and
		// restores the Hint.
		PlayerPrefs.SetString(SignScript.LAST_TIMER_SECOND, DateTime.Now.AddHours(-6).ToString());
		Play.Wait(1.1f);
		Assert.True(On("UIsign/BtnSign"));
		Assert.False(On("UIsign/SignTimer"));
		Play.Click("UIsign/Close");
		Assert.True(On("EndLess/Hint"));
	}

	[Fact]
	public void SignLevelRisesAfterTimeSignInsAndUnlocksItsChallenge()
	{
		Play.Start(3);
		Play.Click("UI1/EndLess");
		Assert.True(Item(1).LockBg.gameObject.activeSelf);
		Play.Click("UIsign/BtnSign");
		SignAgain();
		Assert.Equal("2", Play.Text("UIsign/PlayerLv"));
		Assert.Equal("0%", Play.Text("UIsign/LvSliderNum"));
		// The second sign still paid 5, since the total later is 5 + 5 + 4 × 10 = 50. The reward
		// is 10 from level 2 on.
		Assert.Equal("10", Play.Text("UIsign/SignRewords"));
		Assert.False(On("UIsign/BtnSign"));
		Assert.False(Item(1).LockBg.gameObject.activeSelf);

		for (int i = 0; i < 4; i++)
			SignAgain();
		Assert.Equal("2", Play.Text("UIsign/PlayerLv"));
		// Four signs at level 2 show 133% while the level stays 2.
		Assert.Equal("133%", Play.Text("UIsign/LvSliderNum"));
		Assert.Equal(50, GameDataScript.Daimond);
	}

	[Fact]
	public void UnlockForDiamondsNeedsEnoughOfThem()
	{
		Play.Start(3);
		Play.Click("UI1/EndLess");
		Tap(1);
		Assert.Equal("怪物巢穴", Play.Text("UIsign/ConterTitle"));
		Assert.Equal("勇士", Play.Text("UIsign/PlayerTitle"));
		Assert.False(On("UIsign/CanEnter"));
		// Unlocking needs sign level 2 and 50 diamonds. With 49 the unlock is refused and the
		// diamonds are unchanged. With 50 it succeeds and leaves 0.
		Assert.Equal("2", Play.Text("NeedUnLock/UnLockLvNum"));
		Assert.Equal("50", Play.Text("NeedUnLock/UnLockCost"));
		GameDataScript.SetDaimond(49);
		Play.Click("NeedUnLock/BtnUnLock");
		Assert.Contains("钻石不足！", Play.Tips());
		Assert.Equal(49, GameDataScript.Daimond);
		Assert.True(On("UIsign/NeedUnLock"));

		GameDataScript.SetDaimond(50);
		Play.Click("NeedUnLock/BtnUnLock");
		Assert.Contains("恭喜你,解锁成功！", Play.Tips());
		Assert.Equal("0", Play.Text("UIsign/Daimond"));
		Assert.False(Item(1).LockBg.gameObject.activeSelf);
		Assert.True(On("UIsign/CanEnter"));
		Assert.False(On("UIsign/NeedUnLock"));
	}

	[Fact]
	public void ChallengeRunPaysItsRewardAndReturnsToTheStoryQuest()
	{
		Play.Start(3);
		Play.Wait(0.2f);
		Play.Click("UI1/EndLess");
		Assert.Equal(new[] { "矿洞探险", "怪物巢穴", "深渊" }, Enumerable.Range(0, 3).Select(i => Item(i).Title.text));
		Assert.Equal("0/60", Item(0).sliderNum.text);
		Assert.Equal("探险者", Play.Text("UIsign/PlayerTitle"));
		Assert.NotNull(GameObject.Find("CanEnter/EnterImg").GetComponent<UITexture>().mainTexture);
		Play.Click("CanEnter/BtnEnter");
		// Entering the first challenge sets TaskId 1001 and DedaronMode.
		Assert.Equal(1001, GameDataScript.TaskId);
		Assert.Equal(GameType.DedaronMode, BattleMap.instance.gameType);
		Play.Wait(2.5f);
		Assert.Equal("[ffff00]挑战：消灭史莱姆[-]", Play.Text("UITask/TaskDec"));

		Play.Go("leftGo");
		// One slime kill ends the challenge. It restores quest 3 as accepted in levelMode, pays 5
		// diamonds and moves progress to 1/60.
		Play.Until(() => GameDataScript.TaskId == 3);
		Assert.Equal(3, GameDataScript.TaskId);
		Assert.Equal(TaskScript.HAS_ACCEPT, GameDataScript.TaskStatus);
		Assert.Equal(GameType.levelMode, BattleMap.instance.gameType);
		Assert.Equal(5, GameDataScript.Daimond);
		Assert.Equal("1/60", Item(0).sliderNum.text);
		Play.Wait(3.5f);
		Assert.Contains("挑战奖励： 钻石 * 5", Play.Tips());
		Play.Click("UIsign/Close");
		Play.Wait(0.2f);
		Assert.Equal("[ffff00]找回村长的钥匙[-]", Play.Text("UITask/TaskDec"));
		Assert.Equal(101001, BattleMap.instance.mapData[6, 0]);
		Assert.Equal(1, PlayerPrefs.GetInt("levelID"));
		// The reset and reload check that quest 3 was saved, not just held in memory.
		SceneRunner.Reset();
		Play.Load();
		Play.Wait(0.2f);
		Assert.Equal(3, GameDataScript.TaskId);
	}

	[Fact]
	public void EnterRefusesAChallengeThatCannotBePlayed()
	{
		Play.NewSave();
		// Keys are set directly here, so TaskStatus keeps its new-save value.
		PlayerPrefs.SetInt("Story", 1);
		PlayerPrefs.SetInt("TaskId", 3);
		PlayerPrefs.SetInt(SignScript.SIGN_LV, 2);
		PlayerPrefs.SetInt(SignScript.DEKARON_LV_PRE + 1, 2);
		Play.Load();
		Play.Click("UI1/EndLess");
		Play.Click("CanEnter/BtnEnter");
		Assert.Contains("后续挑战,敬请期待！", Play.Tips());
		Tap(1);
		Play.Click("CanEnter/BtnEnter");
		Assert.Contains("后续关卡开发中...！", Play.Tips());
		PlayerPrefs.SetInt(SignScript.DEKARON_LV_PRE + 2, 60);
		Play.Click("CanEnter/BtnEnter");
		Assert.Contains("已达最大挑战等级！", Play.Tips());
		// Zero blood makes the no-life message the only tip. The quest, the mode and the open
		// panel must stay unchanged.
		HeroScript.instance.blood = 0;
		Play.Wait(1.1f);
		Play.Click("CanEnter/BtnEnter");
		Assert.Equal(new[] { CnLangScript.NO_LIFE_TO_PLAYER }, Play.Tips());
		Assert.Equal(3, GameDataScript.TaskId);
		Assert.Equal(GameType.levelMode, BattleMap.instance.gameType);
		Assert.True(On("UI Root/UIsign"));
	}
}
