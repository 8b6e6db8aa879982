/*
 * Inspector links to the six buy buttons and the close button.
 */
using UnityEngine;
public class RechargeValueScript : MonoBehaviour {	
	public UIButton Buy1;
	public UIButton Buy2;
	public UIButton Buy3;
	public UIButton Buy4;
	public UIButton Buy5;
	public UIButton Buy6;
	public UIButton Close;
}
