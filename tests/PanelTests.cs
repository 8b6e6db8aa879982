/*
 * Drives the menu panels by tapping widget paths and UI items, then checks the labels, tips, bag
 * and saved values they change. The panels covered are pause, quick buy, rank, recharge and shop.
 * Platform payments and quitting are simulated by sending RechargeCallBack and GameQuitCallBack to
 * the Recharge object, as the Android side would. Helpers pick items by their script fields rather
 * than by path, and fill or empty the bag with dummy prop ids.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class PanelTests
{
	/// <summary>
	/// True when GameObject.Find returns an object, which these tests use as "the panel is
	/// showing".
	/// </summary>
	static bool On(string path) => GameObject.Find(path);

	/// <summary>
	/// Clicks the first active object, in SceneRunner order, whose T component satisfies pick, then
	/// runs a frame. If nothing matches, First throws.
	/// </summary>
	static void Tap<T>(System.Func<T, bool> pick) where T : Component
	{
		UICamera.Click(SceneRunner.Objects.Where(o => o.activeInHierarchy).Select(o => o.GetComponent<T>()).First(c => c && pick(c)).gameObject);
		SceneRunner.Step();
	}

	/// <summary>
	/// One entry per direct child of path, in child order. An entry is null where that child lacks
	/// T.
	/// </summary>
	static T[] Kids<T>(string path) where T : Component
	{
		Transform t = GameObject.Find(path).transform;
		return Enumerable.Range(0, t.childCount).Select(i => t.GetChild(i).GetComponent<T>()).ToArray();
	}

	/// <summary>
	/// Like Play.Start, but save runs after Story and TaskId are written and before loading, so it
	/// can seed more keys. TaskStatus is left unset.
	/// </summary>
	static void Start(System.Action save)
	{
		Play.NewSave();
		PlayerPrefs.SetInt("Story", 1);
		PlayerPrefs.SetInt("TaskId", 2);
		save();
		Play.Load();
	}

	/// <summary>
	/// Gives ids 1000 to 1000+n-1 one each and removes the rest of ids 1000..1019. Full(20) takes
	/// twenty cells, Full(19) leaves one spot, and Full(-1) removes all twenty.
	/// </summary>
	static void Full(int n)
	{
		for (int i = 0; i < 20; i++)
			if (i < n) GameDataScript.PropsList[1000 + i] = 1; else GameDataScript.PropsList.Remove(1000 + i);
	}

	/// <summary>
	/// n picks the purchase being paid for. Diamonds or VIP are granted only here, never by the buy
	/// buttons.
	/// </summary>
	static void Pay(string n) => GameObject.Find("UI Root/Recharge").SendMessage("RechargeCallBack", n);

	[Fact]
	public void PauseStopsResumesRestartsAndLeavesAChallenge()
	{
		Play.Start();
		Play.Click("UI1/Pause");
		Assert.True(BattleMap.instance.gameStop);
		Assert.False(On("UI1"));
		// Tapping the QQ entry puts the contact number in its own label.
		Play.Click("UIPause/QQ");
		Assert.Equal("QQ:123456789", Play.Text("UIPause/QQ"));
		Play.Click("UIPause/CloseAudio");
		Assert.Equal(0, AudioListener.volume);
		Play.Click("UIPause/OpenAudio");
		Assert.Equal(1, AudioListener.volume);
		Play.Click("UIPause/Activity");
		Assert.True(On("UIActivity"));
		Play.Click("UIPause/Close");
		Assert.False(BattleMap.instance.gameStop);
		Assert.True(On("UI1") && !On("UIPause"));

		Play.Go("rightGo", 2);
		Play.Go("downGo", 3);
		// Marks (0, 1) dug and empties blood so the restart can be checked against both.
		BattleMap.instance.mapData[0, 1] = 100000;
		HeroScript.instance.blood = 0;
		Play.Click("UI1/Pause");
		// With no blood the restart is refused with a tip, and the hero's last row stays at 3.
		Play.Click("UIPause/LoadGame");
		Assert.Contains(CnLangScript.NO_LIFE_TO_PLAYER, Play.Tips());
		Assert.Equal(3, BattleMap.instance.y_coordinate_old);
		// With blood restored the restart succeeds: the hero returns to row 0, (0, 1) is rebuilt
		// to 1000, and the game is unpaused.
		HeroScript.instance.blood = 10;
		Play.Click("UI1/Pause");
		Play.Click("UIPause/LoadGame");
		Assert.Equal(0, BattleMap.instance.y_coordinate_old);
		Assert.Equal(1000, BattleMap.instance.mapData[0, 1]);
		Assert.False(BattleMap.instance.gameStop);

		// From a challenge, the restart button instead returns to level mode on quest 2 and opens
		// the sign panel.
		TaskScript.Instance.LevelToDekaron();
		Play.Click("UI1/Pause");
		Play.Click("UIPause/LoadGame");
		Assert.Equal(GameType.levelMode, BattleMap.instance.gameType);
		Assert.Equal(2, GameDataScript.TaskId);
		Assert.True(On("UIsign"));
	}

	[Fact]
	public void QuickBuyOffersANeededPropUndergroundAndSellsItForDiamonds()
	{
		Start(() => PlayerPrefs.SetString("FristGetProps", "301"));
		HeroScript.instance.blood = 4;
		// At the surface nothing is offered, even with low blood, so the price label stays empty
		// after 13 s.
		Play.Wait(13);
		Assert.Equal("", Play.Text("QuickBuy/Item/Price"));
		// Underground the same wait offers prop 301 for 2 diamonds along with its description.
		Play.Go("rightGo", 2);
		Play.Go("downGo", 3);
		Play.Wait(13);
		Assert.Equal("301", GameObject.Find("QuickBuy/Item/Icon").GetComponent<UISprite>().spriteName);
		Assert.Equal("2", Play.Text("QuickBuy/Item/Price"));
		Assert.True(On("QuickBuy/Des"));
		Play.Click("QuickBuy/Item");
		Assert.Contains("钻石不足！", Play.Tips());
		GameDataScript.SetDaimond(5);
		// With 5 diamonds but all twenty dummy cells filled, the purchase is refused for lack of
		// bag space.
		Full(20);
		Play.Click("QuickBuy/Item");
		Assert.Contains("背包空间不够", Play.Tips());
		// Once the bag is emptied it goes through: 5 - 2 = 3 diamonds, one of 301, a success tip,
		// and the description hidden.
		Full(-1);
		Play.Click("QuickBuy/Item");
		Assert.Equal(3, GameDataScript.Daimond);
		Assert.Equal(1, GameDataScript.PropsList[301]);
		Assert.Contains("快速购买成功!", Play.Tips());
		Assert.False(On("QuickBuy/Des"));
	}

	[Fact]
	public void QuickBuyOffersTheFirstNeedOutOfPropsFirstGainedAndNotHeld()
	{
		// 401, 301 and 225 were all gained before, and none is held at first.
		Start(() => { PlayerPrefs.SetInt("TaskStatus", 2); PlayerPrefs.SetString("FristGetProps", "401,301,225"); });
		HeroScript.instance.blood = 4;
		HeroScript.instance.oxygen = 20;
		string Offer()
		{
			GameObject.Find("QuickBuy").GetComponent<QuickBuyScript>().ResetQuickBuy();
			return GameObject.Find("QuickBuy/Item/Icon").GetComponent<UISprite>().spriteName;
		}
		Assert.Equal("401", Offer());
		// Holding 401 moves the offer on to 301, while blood is still 4.
		GameDataScript.PropsList[401] = 1;
		Assert.Equal("301", Offer());
		// With blood back to 10, 225 is offered.
		HeroScript.instance.blood = 10;
		Assert.Equal("225", Offer());
		// 302 added at the end of the first-gain list is offered ahead of 225.
		GameDataScript.FristGetProps.Add(302);
		Assert.Equal("302", Offer());
	}

	/// <summary>
	/// Each rank row as order, name and reward text joined, so a single string captures colour tags
	/// and claimed state.
	/// </summary>
	static string[] Rows() => Kids<RankItemValueScript>("UIRank/Grid").Select(r => r.Order.text + r.Name.text + r.RewardsNum.text).ToArray();

	[Fact]
	public void RankListsAroundTheRecordAndPaysEachRewardOnce()
	{
		// A record of 700 places the player's row second among four rows, with 5000 shown as the
		// player's rank.
		Start(() => PlayerPrefs.SetInt("endLess", 700));
		Play.Click("UI1/Rank");
		Assert.Equal(new[] { "[ffff00]1.[-]挖矿达人10", "[7f7f7f]2.[-]--您的成绩--", "[00ff00]3.[-]挖矿能手5", "4.挖矿新手50" }, Rows());
		Assert.Equal("5000", Play.Text("UIRank/myRank"));
		// Guid 3's reward is refused with a tip while the record is not high enough.
		Tap<RankItemValueScript>(r => r.Guid == 3);
		Assert.Contains("排名超过才能领取", Play.Tips());
		// Tapping guid 2 twice pays its 5 diamonds only once, and the row then shows the claimed
		// text instead of the amount.
		Tap<RankItemValueScript>(r => r.Guid == 2);
		Tap<RankItemValueScript>(r => r.Guid == 2);
		Assert.Equal(5, GameDataScript.Daimond);
		Assert.Equal("5", Play.Text("UIRank/DiamondNum"));
		Assert.Equal("[00ff00]3.[-]挖矿能手已领", Rows()[2]);

		// At 2000 the guid 3 row pays 50 gold.
		PlayerPrefs.SetInt("endLess", 2000);
		Tap<RankItemValueScript>(r => r.Guid == 1);
		Tap<RankItemValueScript>(r => r.Guid == 3);
		Assert.Equal(50, GameDataScript.Money);
		// Reopening after 0.3 s shows a new list: a top row worth 20 and the player's row at place
		// 20.
		Play.Click("UI1/Rank");
		Play.Wait(0.3f);
		Assert.Equal(new[] { "[ffff00]1.[-]挖矿大师20", "20.--您的成绩--" }, Rows());
		// Clearing the records removes the per-guid claim keys such as rankguid3.
		RankScript.Instance.DelAllRecordsSave();
		Assert.False(PlayerPrefs.HasKey("rankguid3"));
	}

	[Fact]
	public void RechargePaysOnlyOnTheCallBackAndQuitSavesTheLevel()
	{
		Play.Start();
		// The recharge panel opens from the rank panel's resource button and pauses the game.
		Play.Click("UIRank/resource");
		Assert.True(On("UIRecharge") && BattleMap.instance.gameStop);
		// Buy1 only closes the panel. No diamonds arrive until the callback.
		Play.Click("UIRecharge/Buy1");
		Assert.False(On("UIRecharge"));
		Assert.Equal(0, GameDataScript.Daimond);
		// Payments 1 and 3 together give 320 diamonds, and the tip shows the 300 part.
		Pay("1");
		Pay("3");
		Assert.Equal(320, GameDataScript.Daimond);
		Assert.Contains("钻石 * 300", Play.Tips());
		Pay("4");
		Pay("6");
		// Payments 4 and 6 add one day (86400 s) and seven days (604800 s) of VIP.
		Assert.Equal(86400 + 604800, ShopScript.Instance.GetVipDeadLine());
		Assert.Contains("成功购买特权！", Play.Tips());
		Play.Go("rightGo", 2);
		Play.Go("downGo", 3);
		// The quit callback sets QuitRequested, and reloading shows that the hero's cell (3, 3)
		// and the dug (3, 1) were saved.
		GameObject.Find("UI Root/Recharge").SendMessage("GameQuitCallBack", "");
		Assert.True(SceneRunner.QuitRequested);
		Play.Load();
		Assert.Equal(BattleMap.SetPosition(3, 3), HeroScript.instance.transform.localPosition);
		Assert.Equal(100000, BattleMap.instance.mapData[3, 1]);
	}

	/// <summary>
	/// Taps the shop item with this id and confirms the popup.
	/// </summary>
	static void Buy(int id)
	{
		Tap<ShopItemValueScript>(i => i.ID == id);
		Play.Click("UIPopMsg/Ok");
	}

	static string Cost(int id) => Kids<ShopItemValueScript>("UIShop/Grid").First(i => i.ID == id).Cost.text;

	[Fact]
	public void ShopSellsIntoTheBagForGoldOrDiamondsAndRefusesWhatItCannot()
	{
		// 40 gold and two first-gained props, 301 and 302, which the shop lists after 225, 226 and
		// 227.
		Start(() => { PlayerPrefs.SetInt("Money", 40); PlayerPrefs.SetString("FristGetProps", "301,302"); });
		Play.Click("UI1/businessman");
		Assert.False(On("UI1"));
		Assert.Equal(new[] { 225, 226, 227, 301, 302 }, Kids<ShopItemValueScript>("UIShop/Grid").Select(i => i.ID));
		Assert.False(On("UIShop/VipTimerGO"));
		// At full blood, 301 is refused with a popup, and confirming it adds nothing.
		Tap<ShopItemValueScript>(i => i.ID == 301);
		Assert.Equal("你不需要治疗！", Play.Text("UIPopMsg/Msg"));
		Play.Click("UIPopMsg/Ok");
		Assert.False(GameDataScript.PropsList.ContainsKey(301));
		// 302 costs 30 gold here, 40 - 30 = 10.
		Buy(302);
		Assert.Equal(10, GameDataScript.Money);
		Assert.Equal(1, GameDataScript.PropsList[302]);
		Assert.Contains("氧气瓶 * 1", Play.Tips());
		// A second 302 fails on gold and 226 fails on diamonds. The tips pile up in order after
		// the first success tip.
		Buy(302);
		Buy(226);
		Assert.Equal(new[] { "氧气瓶 * 1", "金币不足！", "钻石不足！" }, Play.Tips());
		Assert.Equal(1, GameDataScript.PropsList[302]);

		// 19 dummies plus the held 302 fill all twenty cells, so 225 is refused for space.
		Full(19);
		Tap<ShopItemValueScript>(i => i.ID == 225);
		Assert.Equal("背包空间不够！", Play.Text("UIPopMsg/Msg"));
		// VIP plus 300 diamonds, then 227 takes diamonds from 300 down to 285.
		Pay("4");
		Pay("3");
		Buy(227);
		Assert.Equal(285, GameDataScript.Daimond);
		Full(-1);

		// Opening recharge from the shop keeps UI1 showing.
		Play.Click("UIShop/Recharge");
		Assert.True(On("UIRecharge") && On("UI1"));
		// After reopening with VIP on, the first three items are 225, 226 and 227, and 302's price
		// drops from 30 to 20.
		ShopScript.Instance.ShowPanel(true);
		Play.Wait(1.1f);
		Assert.Equal(new[] { 225, 226, 227 }, Kids<ShopItemValueScript>("UIShop/Grid").Select(i => i.ID).Take(3));
		Assert.Equal("50", Cost(225));
		Assert.Equal("20", Cost(302));
		// The VIP countdown reads one day, with up to two seconds already passed.
		Assert.Contains(Play.Text("UIShop/VipTimerGO/VipTimer"), new[] { "24:0:0", "23:59:59", "23:59:58" });
	}
}
