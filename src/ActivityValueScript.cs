/*
 * Holds the code input and the Ok and Close buttons that ActivityScript reads.
 */
using UnityEngine;

public class ActivityValueScript : MonoBehaviour {
	public UIInput Code;
	public UIButton Ok;
	public UIButton Close;
}
