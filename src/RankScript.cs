/*
 * Builds the endless-mode reward list from ConfigData.rank, one page per saved RankGroup, and lets
 * the player claim each entry once. UpdateView fills the grid from the highest id down and places
 * a "your score" row before the first entry whose Rank is below the saved endLess score. It moves
 * to the next group when that row lands first and no reward on the page is unclaimed. Claims live
 * in PlayerPrefs under RANKPRE plus the id; OnClickGetRecords pays them and redraws that row.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class RankScript : MonoBehaviour {
	/// <summary>
	/// Saved page group; reads default to 1 when unset.
	/// </summary>
	public const string RANKGROUP = "RankGroup";
	/// <summary>
	/// Key prefix per entry id; a stored 1 marks the reward as claimed.
	/// </summary>
	public const string RANKPRE = "rankguid";
	public static RankScript Instance;
	public GameObject UIRank;
	private RankValueScript m_value;
	private bool HasUnGetRewards;
	/// <summary>
	/// Order number of the player's row in the last UpdateView; stays 20 when no entry fell below
	/// the score.
	/// </summary>
	private int my20RankOrder;
	/// <summary>
	/// Entries per group: group g covers ids 19*(g-1)+1 to 19*g, so group 2 is ids 20 to 38.
	/// </summary>
	private int PageNum = 19;
	void Awake(){
		Instance = this;
		m_value = UIRank.GetComponent<RankValueScript> ();
	}
	void OnEnable(){
		UIEventListener.Get (m_value.resource).onClick += OnClickResource;
	}
	void OnDisable(){
		UIEventListener.Get (m_value.resource).onClick -= OnClickResource;
	}
	void OnDestroy(){
		UIEventListener.Get (m_value.resource).onClick -= OnClickResource;
	}
	
	private void OnClickResource(GameObject go){
		RechargeScript.Instance.ShowPanel ();
	}
	
	public void ShowPanel(){
		UpdateView ();
	}
	
	/// <summary>
	/// All entries then show as unclaimed; RankGroup is left unchanged.
	/// </summary>
	public void DelAllRecordsSave(){
		foreach(KeyValuePair<int,EndLessRank> pair in ConfigData.rank){
			PlayerPrefs.DeleteKey(RANKPRE + pair.Key.ToString());
		}
	}
	
	/// <summary>
	/// The player's row has Guid 0, so it never matches the positive id passed from
	/// OnClickGetRecords.
	/// </summary>
	private void UpdateView(int guid){
		for (int i = 0; i < m_value.Grid.transform.childCount; i++) {
			if(guid == m_value.Grid.transform.GetChild(i).gameObject.GetComponent<RankItemValueScript>().Guid){
				ShowRankItem(ConfigData.rank[guid],m_value.Grid.transform.GetChild(i).gameObject.GetComponent<RankItemValueScript>());
				m_value.Grid.repositionNow = true;
				break;
			}
		}
	}
	
	private void UpdateView(){
		// Destroy takes effect at frame end, so childCount stays fixed while this loop runs.
		if (m_value.Grid.transform.childCount > 0) {
			for (int k = 0; k < m_value.Grid.transform.childCount; k++) {
				Destroy (m_value.Grid.transform.GetChild (k).gameObject);
			}
		}
		HasUnGetRewards = false;
		Debug.Log ("update view!");
		int EndLessRecords = PlayerPrefs.GetInt ("endLess", 0);
		int RankGroup = PlayerPrefs.GetInt (RANKGROUP, 1);
		// With RankGroup 1 the page spans ids 1 to 19, walked from 19 down so i numbers rows top
		// to bottom.
		int begin = PageNum * (RankGroup - 1) + 1;
		int end = PageNum * RankGroup;
		int i = 1;
		bool Has20 = false;
		my20RankOrder = 20;
		for (int j = end; j >= begin; j--) {
			if(ConfigData.rank.ContainsKey(j)){
				EndLessRank rankCfg = ConfigData.rank[j];
				// Entries at or above the score show plainly; once the player's row is placed,
				// Has20 shows the rest plainly too.
				if(rankCfg.Rank >= EndLessRecords){
					GameObject _item = Instantiate(m_value.PrefabItem) as GameObject;
					RankItemValueScript rs = _item.GetComponent<RankItemValueScript>();
					insertOrder(rs,i);
					i++;
					ShowRankItem(rankCfg,rs);
					m_value.Grid.AddChild (_item.transform);
					_item.transform.localPosition = Vector3.one;
					_item.transform.localScale = Vector3.one;
				}else if(Has20){
					GameObject _item = Instantiate(m_value.PrefabItem) as GameObject;
					RankItemValueScript rs = _item.GetComponent<RankItemValueScript>();
					insertOrder(rs,i);
					i++;
					ShowRankItem(rankCfg,rs);
					m_value.Grid.AddChild (_item.transform);
					_item.transform.localPosition = Vector3.one;
					_item.transform.localScale = Vector3.one;
				}else{
					// The first entry below the score gets the player's row, with its WorldRank in
					// myRank, and the entry itself follows one place lower.
					GameObject _item = Instantiate(m_value.PrefabItem) as GameObject;
					RankItemValueScript rs = _item.GetComponent<RankItemValueScript>();
					insertOrder(rs,i);
					my20RankOrder = i;
					i++;
					rs.Guid = 0;
					rs.Name.text = "--您的成绩--";
					rs.Records.text = EndLessRecords.ToString();
					rs.RewardsTypeTag.gameObject.SetActive(false);
					rs.RewardsNum.gameObject.SetActive(false);
					rs.myRankBg.gameObject.SetActive(true);
					rs.RankBg1.gameObject.SetActive(false);
					rs.RankBg2.gameObject.SetActive(false);
					m_value.Grid.AddChild (_item.transform);
					_item.transform.localPosition = Vector3.one;
					_item.transform.localScale = Vector3.one;
					Has20 = true;
					m_value.myRank.text = rankCfg.WorldRank.ToString();
					
					GameObject _item1 = Instantiate(m_value.PrefabItem) as GameObject;
					RankItemValueScript rs1 = _item1.GetComponent<RankItemValueScript>();
					m_value.Grid.AddChild (_item1.transform);
					_item1.transform.localPosition = Vector3.one;
					_item1.transform.localScale = Vector3.one;
					insertOrder(rs1,i);
					i++;
					ShowRankItem(rankCfg,rs1);
				}
			}
		}
		Debug.Log ("my20RankOrder" + my20RankOrder);
		Debug.Log ("begin" + begin);
		Debug.Log ("end" + end);
		Debug.Log ("rankgroup" + RankGroup);
		Debug.Log ("HasUnGetRewards" + HasUnGetRewards);
		// Order 1 means the score beats the page's top entry. If all rewards are also claimed, the
		// next group is saved and the view rebuilt after 0.2 s. An empty next group stops this
		// with the player's row at 20.
		if (my20RankOrder == 1) {
			if(!HasUnGetRewards){
				PlayerPrefs.SetInt(RANKGROUP,RankGroup + 1);
				StartCoroutine(DoUpdateViewAgian());
			}
		} else if (my20RankOrder == 20) {
			GameObject _item = Instantiate(m_value.PrefabItem) as GameObject;
			RankItemValueScript rs = _item.GetComponent<RankItemValueScript>();
			insertOrder(rs,my20RankOrder);
			rs.Guid = 0;
			rs.Name.text = "--您的成绩--";
			rs.Records.text = EndLessRecords.ToString();
			rs.RewardsTypeTag.gameObject.SetActive(false);
			rs.RewardsNum.gameObject.SetActive(false);
			rs.myRankBg.gameObject.SetActive(true);
			rs.RankBg1.gameObject.SetActive(false);
			rs.RankBg2.gameObject.SetActive(false);
			m_value.Grid.AddChild (_item.transform);
			_item.transform.localPosition = Vector3.one;
			_item.transform.localScale = Vector3.one;
		}
		FlushMoneyData ();
		m_value.Grid.repositionNow = true;
	}
	
	IEnumerator DoUpdateViewAgian(){
		// By then the Destroy calls of the previous pass have completed.
		yield return new WaitForSeconds (0.2f);
		UpdateView ();
	}
	
	/// <summary>
	/// Ranks 1 to 3 are coloured yellow, grey and green through TaskScript.SetColor; others stay
	/// plain.
	/// </summary>
	private void insertOrder(RankItemValueScript rs,int order){
		switch (order) {
		case 1:
			rs.Order.text = TaskScript.Instance.SetColor(order + ".",Color.yellow);
			break;
		case 2:
			rs.Order.text = TaskScript.Instance.SetColor(order + ".",Color.grey);
			break;
		case 3:
			rs.Order.text = TaskScript.Instance.SetColor(order + ".",Color.green);
			break;
		default:
			rs.Order.text = order + ".";
			break;
		}
	}
	
	
	/// <summary>
	/// An unclaimed entry sets HasUnGetRewards, which UpdateView reads before moving to the next
	/// group.
	/// </summary>
	private void ShowRankItem(EndLessRank rankCfg,RankItemValueScript rs){
		rs.Guid = rankCfg.ID;
		rs.Name.text = rankCfg.Name;
		rs.Records.text = rankCfg.Rank.ToString();
		rs.RewardsTypeTag.spriteName = rankCfg.Reward.ToString();
		rs.RewardsNum.text = rankCfg.Num.ToString();
		if (PlayerPrefs.GetInt (RANKPRE + rankCfg.ID.ToString ()) == 1) {
			rs.RankBg1.gameObject.SetActive(false);
			rs.RankBg2.gameObject.SetActive(true);
			rs.RewardsTypeTag.spriteName = string.Empty;
			rs.RewardsNum.text = "已领";
		} else {
			rs.RankBg1.gameObject.SetActive(true);
			rs.RankBg2.gameObject.SetActive(false);
			HasUnGetRewards = true;
		}
	}
	
	
	public void FlushMoneyData(){
		m_value.MoneyNum.text = GameDataScript.Money.ToString ();
		m_value.DiamondNum.text = GameDataScript.Daimond.ToString ();
	}
	
	/// <summary>
	/// Pays only when the score is strictly above Rank: 500 against Rank 500 is refused, 501 is
	/// paid. Reward 201 adds diamonds; any other type adds gold. The claim is saved before the row
	/// is redrawn.
	/// </summary>
	public void OnClickGetRecords(GameObject go){
		int EndLessRecords = PlayerPrefs.GetInt ("endLess", 0);
		int guid = go.GetComponent<RankItemValueScript>().Guid;
		if (guid > 0 && ConfigData.rank.ContainsKey (guid)) {
			EndLessRank rankCfg = ConfigData.rank[guid];
			if(EndLessRecords > rankCfg.Rank){
				if(rankCfg.Reward == 201){
					GameDataScript.SetDaimond (GameDataScript.Daimond + rankCfg.Num);
					AnalyseScript.Instance.Gain(rankCfg.Num, 4);
					BattleMap.ShowTips ("钻石 * " + rankCfg.Num.ToString ());
				} else {
					GameDataScript.SetMoney (GameDataScript.Money + rankCfg.Num);
					BattleMap.ShowTips ("金币 * " + rankCfg.Num.ToString ());
				}
				PlayerPrefs.SetInt(RANKPRE + guid.ToString(),1);
				UpdateView(guid);
				FlushMoneyData ();
			}else{
				BattleMap.ShowTips ("排名超过才能领取");
			}
		}
	}
}
