/*
 * Creates the main scene from code. Build makes a UI root scaled to the screen height, adds each
 * manager script on its own object and sets their public references. Fill walks a script's public
 * GameObject and Component fields and creates a named child for each empty one, recursing into new
 * components, so panels get their widgets without a scene file. Objects made with a null parent
 * are turned into prefabs through SceneRunner.MakePrefab. Reparenting lines after some Fill calls
 * move widgets into sub-containers such as QuickBuy's Item.
 */
using UnityEngine;
using System;
using System.Reflection;

/// <summary>
/// 主场景：Unity 的场景文件不在这里，由代码搭出场景里的物体并设好引用
/// </summary>
public static class MainScene
{
	public static void Load()
	{
		SceneRunner.LoadScene(Build);
	}

	static void Build()
	{
		Transform root = new GameObject("UI Root").transform;
		// A scale of 2 / Screen.height makes a child 1080 units tall span 2 world units on a
		// 1080-pixel screen.
		root.localScale = Vector3.one * (2f / Screen.height);

		GameControy gameControy = Add<GameControy>("GameControy", root);
		UIEvent uiEvent = Add<UIEvent>("UIEvent", root);
		TaskScript task = Add<TaskScript>("TaskScript", root);

		//战斗地图
		BattleMap map = Add<BattleMap>("BattleMap", root);
		// Map tile template. Fill gives MapItemBox its child objects, and the result becomes the
		// prefab BattleMap copies for each cell.
		map.mapItemPrefab = Prefab(Fill(Add<MapItemBox>("MapItem", null)).gameObject);
		MonsterOneAI monster = Add<MonsterOneAI>("Monster", null);
		// The 80 by 80 collider is smaller than the 100-unit CELL.
		monster.gameObject.AddComponent<BoxCollider>().size = new Vector3(80, 80, 1);
		GameObject monsterSprite = Child("Sprite", monster.transform);
		monsterSprite.AddComponent<SpriteRenderer>();
		monsterSprite.AddComponent<Animator>();
		map.monsterPrefab = Prefab(monster.gameObject);
		map.tipsPrefab = Prefab(Add<UILabel>("Tips", null).gameObject);
		map.tipsParent = Child("TipsLayer", root);
		// Registered under MapGoods, the name BattleMap.BuildMap passes to Resources.Load. Its
		// Icon child holds the UISprite that GoodItem.SetData finds with GetComponentInChildren.
		GameObject goods = Child("MapGoods", null);
		Child("Icon", goods.transform).AddComponent<UISprite>();
		Resources.Register("MapGoods", goods);
		// Runs after the prefab and tips fields are set, so Fill skips them and only creates the
		// remaining children, such as bossBlood and chapterLogShow.
		Fill(map);

		// The hero is a child of the map, so its localPosition is in the same grid space as
		// BattleMap.SetPosition.
		GameObject hero = Child("Hero", map.transform);
		// Status goes on the hero object so HeroScript.Awake can fetch it with GetComponent.
		hero.AddComponent<Status>();
		hero.AddComponent<BoxCollider>().size = new Vector3(80, 80, 1);
		Fill(hero.AddComponent<HeroScript>());
		// Mask gets its sprite renderer, the hero and the camera set here by hand.
		Transform camera = Child("Camera", map.transform).transform;
		Mask mask = Add<Mask>("Mask", root);
		mask.spriteRender = mask.gameObject.AddComponent<SpriteRenderer>();
		mask.hero = hero.transform;
		mask.camera = camera;

		//主界面
		GameObject ui1 = Child("UI1", root);
		gameControy.UI1 = ui1;
		task.UITask = Panel<TaskValueScript>("UITask", ui1.transform).gameObject;
		// Village NPC objects are spaced 200 units apart along x, from -500 to 500; only the first
		// and the last get no Icon child.
		uiEvent.cunZhang = Npc("cunZhang", ui1.transform, false, -500);
		uiEvent.businessman = Npc("businessman", ui1.transform, true, -300);
		uiEvent.Upgrade = Npc("Upgrade", ui1.transform, true, -100);
		uiEvent.EndLess = Npc("EndLess", ui1.transform, true, 100);
		uiEvent.girl = Npc("girl", ui1.transform, true, 300);
		uiEvent.Transfer = Npc("Transfer", ui1.transform, false, 500);
		// Only this top level of Fill uses ui1 as the parent; nested components get their children
		// under themselves. Loading is then moved to the root, and LoadingTxt under Loading.
		Fill(uiEvent, ui1.transform);
		uiEvent.Loading.transform.parent = root;
		uiEvent.LoadingTxt.transform.parent = uiEvent.Loading.transform;

		RankValueScript rank = Panel<RankValueScript>("UIRank", ui1.transform);
		// Fill skips fields whose names start with Prefab, so each such prefab is assigned here by
		// hand.
		rank.PrefabItem = Prefab(Fill(Add<RankItemValueScript>("RankItem", null)).gameObject);
		Add<RankScript>("RankScript", root).UIRank = rank.gameObject;

		QuickBuyValueScript quickBuy = Panel<QuickBuyValueScript>("QuickBuy", ui1.transform);
		quickBuy.Icon.transform.parent = quickBuy.Item.transform;
		quickBuy.Price.transform.parent = quickBuy.Item.transform;
		// The tween slides the quick-buy bar from y = -500 to -300, and the bar starts at the from
		// position.
		TweenPosition tween = quickBuy.gameObject.AddComponent<TweenPosition>();
		tween.from = new Vector3(0, -500, 0);
		tween.to = new Vector3(0, -300, 0);
		quickBuy.transform.localPosition = tween.from;
		quickBuy.gameObject.AddComponent<QuickBuyScript>();

		//各个界面
		Add<PauseScript>("PauseScript", root).UIPause = Panel<PauseValueScript>("UIPause", root).gameObject;

		ShopValueScript shop = Panel<ShopValueScript>("UIShop", root);
		// VipTimer moves under VipTimerGO, so toggling that container also toggles the timer.
		shop.VipTimer.transform.parent = shop.VipTimerGO.transform;
		shop.PrefabShopItem = Prefab(Fill(Add<ShopItemValueScript>("ShopItem", null)).gameObject);
		Add<ShopScript>("ShopScript", root).UIShop = shop.gameObject;
		// Clicking the shop's Close child hides the shop through ShopScript.Instance.
		UIEventListener.Get(Child("Close", shop.transform)).onClick += go => ShopScript.Instance.HidePanel();

		Add<RechargeScript>("Recharge", root).UIRecharge = Panel<RechargeValueScript>("UIRecharge", root).gameObject;

		SignValueScript sign = Panel<SignValueScript>("UIsign", root);
		// Enter widgets move under CanEnter and unlock widgets under NeedUnLock, so activating or
		// deactivating either container shows or hides its whole group.
		sign.EnterImg.transform.parent = sign.CanEnter.transform;
		sign.BtnEnter.transform.parent = sign.CanEnter.transform;
		sign.UnLockLvNum.transform.parent = sign.NeedUnLock.transform;
		sign.UnLockCost.transform.parent = sign.NeedUnLock.transform;
		sign.BtnUnLock.transform.parent = sign.NeedUnLock.transform;
		sign.PrefabItem = Prefab(Fill(Add<SignItemValueScript>("SignItem", null)).gameObject);
		Add<SignScript>("SignScript", root).UIsign = sign.gameObject;

		TrophyValueScript trophy = Panel<TrophyValueScript>("UITrophy", root);
		TrophyItemValueScript trophyItem = Fill(Add<TrophyItemValueScript>("TrophyItem", null));
		// RewardsValue moves under Rewards before the template becomes a prefab, so each copy
		// keeps that nesting.
		trophyItem.RewardsValue.transform.parent = trophyItem.Rewards.transform;
		trophy.PrefabItem = Prefab(trophyItem.gameObject);
		Add<TrophyScript>("TrophyScript", root).UITrophy = trophy.gameObject;

		Add<HttpScript>("HttpScript", root);
		Add<ActivityScript>("ActivityScript", root).UIActivity = Panel<ActivityValueScript>("UIActivity", root).gameObject;
		Add<StoryScript>("StoryScript", root).UIStory = Panel<StoryValueScript>("UIStory", root).gameObject;
		Add<PopMsgScript>("PopMsgScript", root).UIPopMsg = Panel<PopMsgValueScript>("UIPopMsg", root).gameObject;
		// The bag panel is a bare object with no value script.
		Add<BagScript>("BagScript", root).UIBag = Child("UIBag", root);
		GuideScript guide = Fill(Add<GuideScript>("GuideScript", root));
		// The page label moves under UIGuide, so it shows and hides with the panel.
		guide.Page.transform.parent = guide.UIGuide.transform;
		Add<AudioManager>("AudioManager", root);
		Add<AnalyseScript>("AnalyseScript", root);
	}

	/// <summary>
	/// With a null parent the object stays at the top of the scene; template objects made this way
	/// are then turned into prefabs.
	/// </summary>
	static GameObject Child(string name, Transform parent)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent;
		return go;
	}

	static T Add<T>(string name, Transform parent) where T : Component, new()
	{
		return Child(name, parent).AddComponent<T>();
	}

	static GameObject Prefab(GameObject go)
	{
		return SceneRunner.MakePrefab(go);
	}

	static T Panel<T>(string name, Transform parent) where T : Component, new()
	{
		// Adds the script on a new object and fills its widget fields.
		return Fill(Add<T>(name, parent));
	}

	/// <summary>
	/// 村民：名字标签、头像、提示图标，按 TaskScript 读取的顺序
	/// </summary>
	static GameObject Npc(string name, Transform parent, bool hasIcon, float x)
	{
		// Children are created in the order Icon (only when hasIcon is true), Name, Hint.
		GameObject npc = Child(name, parent);
		npc.transform.localPosition = new Vector3(x, 0, 0);
		if (hasIcon)
			Child("Icon", npc.transform).AddComponent<UISprite>();
		Child("Name", npc.transform).AddComponent<UILabel>();
		Child("Hint", npc.transform).AddComponent<UISprite>();
		return npc;
	}

	/// <summary>
	/// 按字段名和类型给脚本建出子物体，已赋值的字段和预制体不动
	/// </summary>
	static T Fill<T>(T script, Transform parent = null) where T : Component
	{
		foreach (FieldInfo f in script.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
		{
			// Skips fields whose names start with Prefab, and fields that are neither a GameObject
			// nor a Component type, such as ints or strings.
			if (f.Name.StartsWith("Prefab") || (f.FieldType != typeof(GameObject) && !typeof(Component).IsAssignableFrom(f.FieldType)))
				continue;
			// Unity's Object truth test is false for unset or destroyed references, so only fields
			// with a live object are left alone.
			if (f.GetValue(script) as UnityEngine.Object)
				continue;
			// Top-level children go under the given parent when one is passed; nested children go
			// under the script itself.
			GameObject go = Child(f.Name, parent ? parent : script.transform);
			if (f.FieldType == typeof(GameObject))
				f.SetValue(script, go);
			else
				f.SetValue(script, Fill(go.AddComponent(f.FieldType)));
		}
		return script;
	}
}
