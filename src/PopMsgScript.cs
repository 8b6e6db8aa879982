/*
 * A single popup serves two modes: ShowPanel(title) shows ParamStr as a plain message, while
 * ShowPanel() offers the shop item ParamInt for sale. Callers set ParamStr or ParamInt before
 * showing the popup. The isBuy flag decides what Ok does. In buy mode, Ok charges gold or diamonds
 * at the VIP or normal price, adds the item, shows a tip and logs the purchase.
 */
using UnityEngine;

/// <summary>
/// 弹出提示：普通消息，或确认购买商店道具
/// </summary>
public class PopMsgScript : MonoBehaviour {
	public static PopMsgScript Instance;
	public GameObject UIPopMsg;
	public string ParamStr;
	public int ParamInt;
	PopMsgValueScript m_value;
	bool isBuy;

	void Awake()
	{
		Instance = this;
		UIPopMsg.SetActive(false);
		m_value = UIPopMsg.GetComponent<PopMsgValueScript>();
	}
	void OnEnable()
	{
		UIEventListener.Get(m_value.Ok.gameObject).onClick += OnClickOk;
		UIEventListener.Get(m_value.Cancel.gameObject).onClick += OnClickCancel;
	}
	void OnDisable()
	{
		UIEventListener.Get(m_value.Ok.gameObject).onClick -= OnClickOk;
		UIEventListener.Get(m_value.Cancel.gameObject).onClick -= OnClickCancel;
	}

	public void ShowPanel(string title)
	{
		isBuy = false;
		m_value.Title.text = title;
		m_value.Msg.text = ParamStr;
		UIPopMsg.SetActive(true);
	}

	public void ShowPanel()
	{
		isBuy = true;
		Props props = ConfigData.props[ParamInt];
		m_value.Title.text = props.Name;
		// Currency 1 is gold; any other value charges diamonds.
		m_value.Msg.text = "花费 " + GetPrice(props) + (props.Currency == 1 ? " 金币" : " 钻石") + " 购买？";
		UIPopMsg.SetActive(true);
	}

	int GetPrice(Props props)
	{
		// VIP players pay Value1 and everyone else pays Value, both for the displayed price and
		// for the charge.
		return ShopScript.Instance.IsVip() ? props.Value1 : props.Value;
	}

	void OnClickOk(GameObject go)
	{
		// Closes first, so a failed purchase still closes the popup and only shows a tip.
		UIPopMsg.SetActive(false);
		if (!isBuy)
			return;
		Props props = ConfigData.props[ParamInt];
		int price = GetPrice(props);
		if (props.Currency == 1)
		{
			if (GameDataScript.Money < price)
			{
				BattleMap.ShowTips(CnLangScript.NO_MONEY);
				return;
			}
			GameDataScript.SetMoney(GameDataScript.Money - price);
		}
		else
		{
			if (GameDataScript.Daimond < price)
			{
				BattleMap.ShowTips(CnLangScript.NO_DAIMOND);
				return;
			}
			GameDataScript.SetDaimond(GameDataScript.Daimond - price);
		}
		// Logged only after payment succeeds, with a count of 1 and the price actually charged.
		AnalyseScript.Instance.Buy(ParamInt, 1, price);
		GameDataScript.BagPropsAdd(ParamInt, 1);
		BattleMap.ShowTips(props.Name + " * 1");
	}
	void OnClickCancel(GameObject go)
	{
		UIPopMsg.SetActive(false);
	}
}
