/*
 * Shows the recharge panel, which stops the battle while open, and passes the chosen product
 * number to the Android activity's StartPayActivity before closing. RechargeCallBack grants
 * diamonds for products 1 to 3 or VIP time for 4 to 6 and reports the payment to Umeng.
 * GameQuitCallBack saves a main game and quits when its parameter is empty.
 */
using UnityEngine;

public class RechargeScript : MonoBehaviour {
	/// <summary>
	/// Diamonds granted by products 1, 2 and 3.
	/// </summary>
	public const int PRODUCT_ONE_DAIMOND = 20;
	public const int PRODUCT_TWO_DAIMOND = 125;
	public const int PRODUCT_THREE_DAIMOND = 300;
	public static RechargeScript Instance;
	public GameObject UIRecharge;
	private RechargeValueScript m_value;
	
	
	void Awake(){
		Instance = this;
		// The panel starts hidden until ShowPanel opens it.
		UIRecharge.SetActive (false);
		m_value = UIRecharge.GetComponent<RechargeValueScript> ();
	}
	void OnEnable(){
		UIEventListener.Get (m_value.Close.gameObject).onClick += OnClickClose;
		UIEventListener.Get (m_value.Buy1.gameObject).onClick += OnClickOk1;
		UIEventListener.Get (m_value.Buy2.gameObject).onClick += OnClickOk2;
		UIEventListener.Get (m_value.Buy3.gameObject).onClick += OnClickOk3;
		UIEventListener.Get (m_value.Buy4.gameObject).onClick += OnClickOk4;
		UIEventListener.Get (m_value.Buy5.gameObject).onClick += OnClickOk5;
		UIEventListener.Get (m_value.Buy6.gameObject).onClick += OnClickOk6;
		}
	void OnDisable(){
		UIEventListener.Get (m_value.Close.gameObject).onClick -= OnClickClose;
		UIEventListener.Get (m_value.Buy1.gameObject).onClick -= OnClickOk1;
		UIEventListener.Get (m_value.Buy2.gameObject).onClick -= OnClickOk2;
		UIEventListener.Get (m_value.Buy3.gameObject).onClick -= OnClickOk3;
		UIEventListener.Get (m_value.Buy4.gameObject).onClick -= OnClickOk4;
		UIEventListener.Get (m_value.Buy5.gameObject).onClick -= OnClickOk5;
		UIEventListener.Get (m_value.Buy6.gameObject).onClick -= OnClickOk6;
	}
	void OnDestroy(){
		UIEventListener.Get (m_value.Close.gameObject).onClick -= OnClickClose;
		UIEventListener.Get (m_value.Buy1.gameObject).onClick -= OnClickOk1;
		UIEventListener.Get (m_value.Buy2.gameObject).onClick -= OnClickOk2;
		UIEventListener.Get (m_value.Buy3.gameObject).onClick -= OnClickOk3;
		UIEventListener.Get (m_value.Buy4.gameObject).onClick -= OnClickOk4;
		UIEventListener.Get (m_value.Buy5.gameObject).onClick -= OnClickOk5;
		UIEventListener.Get (m_value.Buy6.gameObject).onClick -= OnClickOk6;
	}
	private void OnClickClose(GameObject go){
		HidePanel ();
	}
	
	private void OnClickOk1(GameObject go){
		DoBuyProduct (1);
	}
	private void OnClickOk2(GameObject go){
		DoBuyProduct (2);
	}
	private void OnClickOk3(GameObject go){
		DoBuyProduct (3);
	}
	private void OnClickOk4(GameObject go){
		DoBuyProduct (4);
	}
	private void OnClickOk5(GameObject go){
		DoBuyProduct (5);
	}
	private void OnClickOk6(GameObject go){
		DoBuyProduct (6);
	}
	/// <summary>
	/// Relies on the UnityPlayer currentActivity of an Android player; the panel closes right after
	/// the request, before any result comes back.
	/// </summary>
	private void DoBuyProduct(int BuyType){
		Debug.Log ("buyproduct :" + BuyType);
		using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer")){
			using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity")){
				jo.Call("StartPayActivity",BuyType.ToString());
			}
		}
		HidePanel ();
	}
	
	/// <summary>
	/// Int.Parse throws on non-numeric text, and an unknown number grants nothing. For example, "2"
	/// gives 125 diamonds reported at price 10, and "5" reports item 10102 at price 5 and calls
	/// AddVipSeconds(2).
	/// </summary>
	private void RechargeCallBack(string payType){
		int i = int.Parse (payType);
		int diamond = 0;
		int gamePrice = 0;
		int forbidAd = 0;
		switch(i){
		case 1:diamond = PRODUCT_ONE_DAIMOND;gamePrice = 2;break;
		case 2:diamond = PRODUCT_TWO_DAIMOND;gamePrice = 10;break;
		case 3:diamond = PRODUCT_THREE_DAIMOND;gamePrice = 20;break;
		case 4:forbidAd = 1;gamePrice = 2;break;
		case 5:forbidAd = 2;gamePrice = 5;break;
		case 6:forbidAd = 3;gamePrice = 10;break;
		}
		if (diamond > 0) {
			GameDataScript.SetDaimond (GameDataScript.Daimond + diamond);
			Umeng.GA.Pay(gamePrice,1,diamond);
			BattleMap.ShowTips ("钻石 * " + diamond);
		}
		if (forbidAd > 0) {
			int itemid = 10100 + forbidAd;
			Umeng.GA.Buy(itemid.ToString(),1,gamePrice);
			ShopScript.Instance.AddVipSeconds (forbidAd);
			BattleMap.ShowTips("成功购买特权！");
		}
	}
	
	/// <summary>
	/// A main game is saved first; only an empty param then quits.
	/// </summary>
	private void GameQuitCallBack(string param){
		if (BattleMap.instance.gameType == BattleMap.MAIN_GAME) {
			BattleMap.instance.SaveGame ();
		}
		if (param == string.Empty) {
			Application.Quit ();
		}
	}
	
	/// <summary>
	/// Setting gameStop also freezes QuickBuyScript's timers until HidePanel clears it.
	/// </summary>
	public void ShowPanel(){
		UIRecharge.gameObject.SetActive (true);
		BattleMap.instance.gameStop = true;
	}
	public void HidePanel(){
		UIRecharge.gameObject.SetActive (false);
		BattleMap.instance.gameStop = false;
	}
}
