/*
 * Holds a popup's title and message labels and its two buttons.
 */
using UnityEngine;

public class PopMsgValueScript : MonoBehaviour {
	public UILabel Title;
	public UILabel Msg;
	public UIButton Ok;
	public UIButton Cancel;
}
