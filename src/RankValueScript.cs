/*
 * Inspector links for the rank grid, labels and row prefab.
 */
using UnityEngine;
public class RankValueScript : MonoBehaviour {
	public GameObject resource;
	public UIGrid Grid;
	public UILabel myRank;
	public UILabel MoneyNum;
	public UILabel DiamondNum;
	public GameObject PrefabItem;
}
