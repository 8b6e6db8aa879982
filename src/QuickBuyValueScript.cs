/*
 * Inspector links for the quick-buy icon, price, description and clickable item.
 */
using UnityEngine;
public class QuickBuyValueScript : MonoBehaviour {
	public UISprite Icon;
	public UILabel Price;
	public UILabel Des;
	public GameObject Item;
}
