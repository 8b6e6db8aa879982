using UnityEngine;

/// <summary>
/// 屏幕中间的提示：图片或文字，显示两秒
/// </summary>
public class ChapterLogShow : MonoBehaviour {
	public UISprite sprite;
	public UILabel label;
	float showTime;

	public void SetShow(string spriteName)
	{
		sprite.spriteName = spriteName;
		label.text = string.Empty;
		showTime = 2;
	}
	public void SetLabelShow(string str)
	{
		sprite.spriteName = string.Empty;
		label.text = str;
		showTime = 2;
	}
	void Update()
	{
		showTime -= Time.deltaTime;
		if (showTime <= 0)
			gameObject.SetActive(false);
	}
}
