/*
 * Holds the boss health-bar sprite. BattleMap hides this object whenever it builds a map.
 */
using UnityEngine;

public class BossBlood : MonoBehaviour {
	public UISprite blood;
}
