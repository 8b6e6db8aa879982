/*
 * Holds one trophy entry's widgets. A click reaches TrophyScript.OnItemClick only while Bg2 is
 * active in the hierarchy.
 */
using UnityEngine;

public class TrophyItemValueScript : MonoBehaviour {

	public int ID;
	public UITexture Bg;
	public UITexture Bg2;
	public UISprite star1;
	public UISprite star2;
	public UISprite star3;
	public UISprite star4;
	public UISprite star5;
	public UILabel Title;
	public UILabel Dec;
	public GameObject Rewards;
	public UILabel RewardsValue;
	public UILabel Finish;

	void OnClick() {
		if (Bg2.gameObject.activeInHierarchy == true) {
			TrophyScript.Instance.OnItemClick (this.gameObject);	
		}
	}
}
