/*
 * Monsters in one map row, so BattleMap can scan only the rows near the hero.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 地图某一行里的怪物
/// </summary>
public class MonsterLayer
{
	public List<GameObject> monsterList = new List<GameObject>();
}
