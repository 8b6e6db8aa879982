/*
 * Inspector links for one shop entry's labels, sprites and ID.
 */
using UnityEngine;

public class ShopItemValueScript : MonoBehaviour {
	public UISprite Icon;
	public UILabel Des;
	public UILabel ItemName; 
	public UILabel Cost;
	public UISprite CostType;
	public int ID;

}
