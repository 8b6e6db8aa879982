/*
 * Holds the widgets and dekaron ID for one sign-panel grid item; NGUI's click message passes the
 * item to SignScript.OnGrowItemSelect.
 */
using UnityEngine;

public class SignItemValueScript : MonoBehaviour  {
 
	public UISlider slider;
	public UILabel sliderNum;
	public  UILabel Title;

	public UITexture Bg;

	public UITexture LockBg;

	public UISprite SelectSp;
	public int ID = 0;

	void OnClick()

	{
		SignScript.Instance.OnGrowItemSelect(gameObject);

	}
}
