/*
 * Holds the widgets of one leaderboard row and forwards a click to RankScript.OnClickGetRecords,
 * but only while RankBg1 is shown.
 */
using UnityEngine;

public class RankItemValueScript : MonoBehaviour {
	public int Guid;
	public UILabel Order;
	public UILabel Name;
	public UILabel Records;
	public UISprite RewardsTypeTag;
	public UILabel RewardsNum;
	public UISprite myRankBg;
	public UISprite RankBg1;
	public UISprite RankBg2;

	void OnClick()
	{
		if (RankBg1.gameObject.activeInHierarchy)
			RankScript.Instance.OnClickGetRecords(gameObject);
	}
}
