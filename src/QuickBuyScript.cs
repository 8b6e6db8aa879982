/*
 * Runs a timed quick-buy offer during battle. While the game is not stopped and heroCurrentM is
 * above zero, it picks a needed item every twelve seconds and slides the offer panel in or out
 * every ten seconds with a TweenPosition. The pick walks ConfigData.QuickBuy rows in priority
 * order: task, low blood, low oxygen, nearby weapon, nearby monster. Within a row it draws among
 * items found in FristGetProps and absent from PropsList. A click pays QuickBuyNum diamonds, adds
 * one to the bag and pulls the panel in.
 */
using UnityEngine;
using System.Collections.Generic;
public class QuickBuyScript : MonoBehaviour {
	/// <summary>
	/// Seconds between item picks; timerForQuickBuy restarts from this in ResetQuickBuy.
	/// </summary>
	private const float QUICK_BUY_TIMER = 12.0f;
	/// <summary>
	/// Seconds between panel slides while an offer exists.
	/// </summary>
	private const float QUICK_BUY_TWEEN_GAP = 10.0f;
	private const int ENV_QUICKBUY_TASK_FINISH = 1;
	private const int ENV_QUICKBUY_BLOOD_LOW = 2;
	private const int ENV_QUICKBUY_OX_LOW = 3;
	private const int ENV_QUICKBUY_HAS_MONSTER = 4;
	private const int ENV_QUICKBUY_HAS_WEAPONS = 5;
	private int currentQuickBuyIndex;
	/// <summary>
	/// Config id of the offered item; 0 means no offer, and clicks are then ignored.
	/// </summary>
	private int currentQuickBuyId;
	/// <summary>
	/// Cleared and refilled on each RandItemIdFromCfg call, so its contents only hold for that
	/// call.
	/// </summary>
	private List<int> RandItemList = new List<int>();
	private float timerForQuickBuy;
	private float timerForQuickBuyTween;
	private QuickBuyValueScript m_value;
	private bool hasQuickBuy;
	private TweenPosition NguiTween;
	/// <summary>
	/// True while the tween sits at its reversed position with Des hidden; starts true.
	/// </summary>
	private bool outStatus;
	
	void Awake(){
		currentQuickBuyIndex = 0;
		currentQuickBuyId = 0;
		timerForQuickBuy = QUICK_BUY_TIMER;
		timerForQuickBuyTween = QUICK_BUY_TWEEN_GAP;
		m_value = transform.GetComponent<QuickBuyValueScript>();
		hasQuickBuy = false;
		NguiTween = transform.GetComponent<TweenPosition>();
		outStatus = true;
	}
	
	/// <summary>
	/// Both timers run only while the game is active; otherwise a shown panel is pulled back at
	/// once. With no offer and the panel already in, QuickBuyTween leaves its timer at zero, so it
	/// runs every frame until an item is found.
	/// </summary>
	void Update(){
		if (!BattleMap.instance.gameStop && BattleMap.instance.heroCurrentM > 0) {
			if (timerForQuickBuy > 0) {
				timerForQuickBuy -= Time.deltaTime;
			} else {
				ResetQuickBuy();
			}
			
			if (timerForQuickBuyTween > 0) {
				timerForQuickBuyTween -= Time.deltaTime;
			} else {
				QuickBuyTween();
			}
		} else {
			if (outStatus == false) {
				OutToScreen();
			}
		}
	}
	void OnEnable(){
		UIEventListener.Get (m_value.Item.gameObject).onClick += OnClickQuickBuy;
	}
	void OnDisable(){
		UIEventListener.Get (m_value.Item.gameObject).onClick -= OnClickQuickBuy;
	}
	void OnDestroy(){
		UIEventListener.Get (m_value.Item.gameObject).onClick -= OnClickQuickBuy;
	}

	/// <summary>
	/// Checks run in order (an offer exists, a free bag cell, enough diamonds) before anything is
	/// charged. For example, 50 diamonds and QuickBuyNum 30 leave 20. The offer itself is kept, so
	/// the panel can slide out again with the same item.
	/// </summary>
	private void OnClickQuickBuy(GameObject go){
		if (currentQuickBuyId > 0) {
            if (GameDataScript.BagCellLeft() > 0){
                if (GameDataScript.Daimond >= ConfigData.props[currentQuickBuyId].QuickBuyNum){
				    GameDataScript.SetDaimond(GameDataScript.Daimond - ConfigData.props[currentQuickBuyId].QuickBuyNum);
                    AnalyseScript.Instance.Buy(currentQuickBuyId, 1, ConfigData.props[currentQuickBuyId].QuickBuyNum);

				    GameDataScript.BagPropsAdd(currentQuickBuyId,1);
				    // A SubType 1 item not yet in UseList gets an entry of 1; existing entries are
				    // left alone.
				    if (GameDataScript.UseList.ContainsKey(currentQuickBuyId) == false){
	                    if(ConfigData.props[currentQuickBuyId].SubType == 1){
		                    GameDataScript.SetUseList(currentQuickBuyId,1);
	                    }
	                }
					BattleMap.ShowTips ("快速购买成功!");
					OutToScreen ();
				}else{
					BattleMap.ShowTips("钻石不足！");
				}
			}else{
				BattleMap.ShowTips("背包空间不够");
			}
		}
	}
	
	/// <summary>
	/// Only a found item updates the icon and price, so a 0 draw leaves the old picture while the
	/// next slide step pulls the panel in.
	/// </summary>
	public void ResetQuickBuy(){
		timerForQuickBuy = QUICK_BUY_TIMER;
		currentQuickBuyId = RandPlayerNeededQuickBuyId();
		if (currentQuickBuyId > 0) {
			ShowQuickBuyItem();
			hasQuickBuy = true;
		}else{
			hasQuickBuy = false;
		}
	}

	/// <summary>
	/// One random draw is made per row; a draw of 0 or of an item already in PropsList falls
	/// through to the next check. Returns 0 when no row yields an item.
	/// </summary>
	private int RandPlayerNeededQuickBuyId(){
		//quickbuy the task item first
		if (GameDataScript.TaskStatus == 2) {
			currentQuickBuyId = RandItemIdFromCfg(ConfigData.QuickBuy[1]);
			if(currentQuickBuyId > 0 && !GameDataScript.PropsList.ContainsKey(currentQuickBuyId)){	
				return currentQuickBuyId;
			}
		}

		// Equality counts: a blood percent exactly at Para selects row 2.
		if (HeroScript.instance.GetBloodPercent () <= ConfigData.QuickBuy[2].Para) {
			//quickbuy the blood item first
			currentQuickBuyId = RandItemIdFromCfg(ConfigData.QuickBuy[2]);
			if(currentQuickBuyId > 0 && !GameDataScript.PropsList.ContainsKey(currentQuickBuyId)){	
				return currentQuickBuyId;
			}
		}
		if (HeroScript.instance.GetOxygenPercent () <= ConfigData.QuickBuy[3].Para) {
			currentQuickBuyId = RandItemIdFromCfg(ConfigData.QuickBuy[3]);
			if(currentQuickBuyId > 0 && !GameDataScript.PropsList.ContainsKey(currentQuickBuyId)){	
				return currentQuickBuyId;
			}
		}

		// A weapon hit tries row 5 only; row 4 is tried only when a monster but no weapon is near.
		int tmp = hasMonsterOrWeapon ();
		if(tmp == 2){
			currentQuickBuyId = RandItemIdFromCfg(ConfigData.QuickBuy[5]);
			if(currentQuickBuyId > 0 && !GameDataScript.PropsList.ContainsKey(currentQuickBuyId)){	
				return currentQuickBuyId;
			}
		}
		if(tmp == 1){
			currentQuickBuyId = RandItemIdFromCfg(ConfigData.QuickBuy[4]);
			if(currentQuickBuyId > 0 && !GameDataScript.PropsList.ContainsKey(currentQuickBuyId)){	
				return currentQuickBuyId;
			}
		}
		return 0;
	}
	
	private int hasMonsterOrWeapon(){
		// Radius-2 capsule of zero length and distance at this object, cast against every layer
		// except UI. Tags match by substring; the first Weapon tag returns 2 at once.
		RaycastHit[] mHit = Physics.CapsuleCastAll (transform.position,transform.position,2,Vector3.forward,0,~(1 << LayerMask.NameToLayer("UI")));
		bool hasMonster = false;
		for (int i=0; i<mHit.Length; i++) {
			if (mHit[i].collider.gameObject.tag.Contains("Monster")) {
				hasMonster = true;
			}
			if(mHit[i].collider.gameObject.tag.Contains("Weapon")){
				return 2;
			}
		}
		if (hasMonster) {
			return 1;
		}
		return 0;
	}
	
	
	/// <summary>
	/// Int Random.Range excludes its upper bound, so three candidates give index 0, 1 or 2. A
	/// repeated id in Item1..Item4 is added twice and doubles its chance.
	/// </summary>
	private int RandItemIdFromCfg(QuickBuy Qb){
		RandItemList.Clear ();
		if (Qb.Item1 > 0 && GameDataScript.FristGetProps.Contains(Qb.Item1)) {
			RandItemList.Add (Qb.Item1);
		}
		if (Qb.Item2 > 0 && GameDataScript.FristGetProps.Contains(Qb.Item2)) {
			RandItemList.Add (Qb.Item2);
		}
		if (Qb.Item3 > 0 && GameDataScript.FristGetProps.Contains(Qb.Item3)) {
			RandItemList.Add (Qb.Item3);
		}
		if (Qb.Item4 > 0 && GameDataScript.FristGetProps.Contains(Qb.Item4)) {
			RandItemList.Add (Qb.Item4);
		}
		if (RandItemList.Count > 0) {
			currentQuickBuyIndex = Random.Range (0, RandItemList.Count);
			return RandItemList[currentQuickBuyIndex];
		}
		return 0;
	}
	
	private void ShowQuickBuyItem(){
		m_value.Icon.spriteName = ConfigData.props [currentQuickBuyId].Icon.ToString ();
		m_value.Price.text = ConfigData.props [currentQuickBuyId].QuickBuyNum.ToString ();
	}
	
	/// <summary>
	/// With an offer, each step flips the panel and restarts the ten-second gap, so it spends ten
	/// seconds out and ten in.
	/// </summary>
	private void QuickBuyTween(){
		if (hasQuickBuy) {
			if (outStatus == true) {
				NguiTween.PlayForward ();
				m_value.Des.gameObject.SetActive(true);
			} else {
				NguiTween.PlayReverse ();
				m_value.Des.gameObject.SetActive(false);
			}
			outStatus = !outStatus;
			timerForQuickBuyTween = QUICK_BUY_TWEEN_GAP;
		}else{
			if(outStatus == false){
				OutToScreen();
			}
		}
		return;
	}
	
	/// <summary>
	/// Also restarts the gap, so the next slide out comes a full ten seconds later.
	/// </summary>
	private void OutToScreen(){
		NguiTween.PlayReverse ();
		outStatus = true;
		timerForQuickBuyTween = QUICK_BUY_TWEEN_GAP;
		m_value.Des.gameObject.SetActive(false);
	}
	
}
