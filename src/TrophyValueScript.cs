/*
 * Holds the achievement panel's item prefab, grid and close button for TrophyScript.
 */
using UnityEngine;

public class TrophyValueScript : MonoBehaviour {
	public GameObject PrefabItem;
	public UIGrid Grid;
	public UIButton Close;
}
