/*
 * Keeps a progress counter for each trophy type and a claimed flag for each trophy ID in
 * PlayerPrefs. It shows ConfigData.trophy entries built from them. TrophyTrigger adds to a
 * counter, UpdateView rebuilds every grid item, and OnItemClick sets one flag, grants the reward
 * and rebuilds.
 */
using UnityEngine;

/// <summary>
/// 成就：按类型累计进度，达成后点击领取一次奖励
/// </summary>
public class TrophyScript : MonoBehaviour {
	/// <summary>
	/// Keys are a prefix followed by a number: the type for progress, the ID for the claimed flag,
	/// e.g. "trophy_num" + 3 gives "trophy_num3".
	/// </summary>
	public const string TROPHY_NUM_PRE = "trophy_num";
	public const string TROPHY_GET_PRE = "trophy_get";
	public static TrophyScript Instance;
	public GameObject UITrophy;
	TrophyValueScript m_value;

	void Awake()
	{
		Instance = this;
		UITrophy.SetActive(false);
		m_value = UITrophy.GetComponent<TrophyValueScript>();
	}
	void OnEnable()
	{
		UIEventListener.Get(m_value.Close.gameObject).onClick += OnClickClose;
	}
	void OnDisable()
	{
		UIEventListener.Get(m_value.Close.gameObject).onClick -= OnClickClose;
	}
	void OnClickClose(GameObject go)
	{
		HidePanel();
	}

	public void ShowPanel()
	{
		GameControy.instance.HideMainPanel();
		UITrophy.SetActive(true);
		UpdateView();
	}
	public void HidePanel()
	{
		UITrophy.SetActive(false);
		GameControy.instance.ShowMainPanel();
	}

	public void TrophyTrigger(int type, int num)
	{
		// The counter grows without a cap, and every trophy with the same Type reads this one
		// counter.
		PlayerPrefs.SetInt(TROPHY_NUM_PRE + type, PlayerPrefs.GetInt(TROPHY_NUM_PRE + type, 0) + num);
	}

	void UpdateView()
	{
		// Unity's Destroy removes these old items only at the end of the frame.
		for (int i = 0; i < m_value.Grid.transform.childCount; i++)
			Destroy(m_value.Grid.transform.GetChild(i).gameObject);
		foreach (Trophy trophy in ConfigData.trophy.Values)
		{
			GameObject go = Instantiate(m_value.PrefabItem) as GameObject;
			TrophyItemValueScript item = go.GetComponent<TrophyItemValueScript>();
			// Shown progress is capped at the target: with Num 10 and a counter of 14 the label
			// reads (10/10).
			int num = Mathf.Min(trophy.Num, PlayerPrefs.GetInt(TROPHY_NUM_PRE + trophy.Type, 0));
			bool isGet = PlayerPrefs.GetInt(TROPHY_GET_PRE + trophy.ID, 0) == 1;
			item.ID = trophy.ID;
			item.Title.text = trophy.Name;
			item.Dec.text = trophy.Description + "(" + num + "/" + trophy.Num + ")";
			item.RewardsValue.text = trophy.RewardNum.ToString();
			item.star1.gameObject.SetActive(trophy.Star >= 1);
			item.star2.gameObject.SetActive(trophy.Star >= 2);
			item.star3.gameObject.SetActive(trophy.Star >= 3);
			item.star4.gameObject.SetActive(trophy.Star >= 4);
			item.star5.gameObject.SetActive(trophy.Star >= 5);
			// Bg2 shows only for a finished, unclaimed entry. Once claimed, the rewards part hides
			// and Finish shows.
			item.Bg2.gameObject.SetActive(num >= trophy.Num && !isGet);
			item.Rewards.SetActive(!isGet);
			item.Finish.gameObject.SetActive(isGet);
			m_value.Grid.AddChild(go.transform);
			go.transform.localPosition = Vector3.one;
			go.transform.localScale = Vector3.one;
		}
		m_value.Grid.repositionNow = true;
	}

	public void OnItemClick(GameObject go)
	{
		// The trophy is found by the ID stored on the clicked item. Its Reward must also be a key
		// of ConfigData.props for the tip text.
		Trophy trophy = ConfigData.trophy[go.GetComponent<TrophyItemValueScript>().ID];
		PlayerPrefs.SetInt(TROPHY_GET_PRE + trophy.ID, 1);
		GameDataScript.BagPropsAdd(trophy.Reward, trophy.RewardNum);
		BattleMap.ShowTips(ConfigData.props[trophy.Reward].Name + " * " + trophy.RewardNum);
		UpdateView();
	}
}
