/*
 * Builds and holds the level grid. BuildMap parses comma-separated rows of packed cell codes,
 * creates a tile object for each cell plus any monster and item objects, and then picks the tile
 * corner sprites. Each frame, Update turns the hero's local position into grid coordinates and
 * reactivates monsters within SHOW_LAYER rows. The coordinate helpers get those coordinates by
 * rounding to the nearest CELL. NextLevel and BeginGameLevel choose between a level text asset and
 * the map saved in PlayerPrefs, and SaveGame writes the grid back. The grid size is kept in static
 * fields that HeroScript also reads.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 地图：土块、怪物、道具，行号向下增长，第 0 行是地面
/// </summary>
public class BattleMap : MonoBehaviour {
	public const GameType MAIN_GAME = GameType.levelMode;
	public const float CELL = 100f;  //土块大小
	const float EDGE = 30f;          //怪物判断上下左右时的半宽
	/// <summary>
	/// Number of rows above and below the hero whose monsters Update turns back on.
	/// </summary>
	const int SHOW_LAYER = 10;

	public static BattleMap instance;
	public static int map_width;
	public static int map_height;

	public int[,] mapData;  //土块ID*1000 + 土块里的怪物或道具ID
	public MapItemBox[,] mapItemArray;
	public MonsterLayer[] monsterList;
	public List<GameObject> cacheGoodsObject = new List<GameObject>();
	public GameObject mapItemPrefab;
	public GameObject monsterPrefab;
	public GameObject tipsPrefab;
	public GameObject tipsParent;
	public BossBlood bossBlood;
	public ChapterLogShow chapterLogShow;
	public bool gameStop;
	public GameType gameType = GameType.levelMode;
	public int heroCurrentM;
	/// <summary>
	/// Hero grid cell from the latest Update; SaveGame stores these two values as the resume
	/// position.
	/// </summary>
	public int x_coordinate_old;
	public int y_coordinate_old;
	/// <summary>
	/// Column that GoOnGame uses when it places the hero on row 0 of a new level.
	/// </summary>
	public int heroStartX = 1;

	/// <summary>
	/// Every tile and monster object BuildMap created; they are destroyed when the next map is
	/// built.
	/// </summary>
	List<GameObject> levelObjects = new List<GameObject>();

	void Awake()
	{
		instance = this;
		bossBlood.gameObject.SetActive(false);
		chapterLogShow.gameObject.SetActive(false);
	}

	void Update()
	{
		Vector3 pos = HeroScript.instance.transform.localPosition;
		x_coordinate_old = PositionToCoordinateX(pos.x);
		y_coordinate_old = PositionToCoordinateY(pos.y);
		// Clamped at 0, so a position above row 0 counts as depth 0.
		heroCurrentM = Mathf.Max(0, y_coordinate_old);
		//主角附近的怪物重新显示
		for (int y = Mathf.Max(0, y_coordinate_old - SHOW_LAYER); y <= Mathf.Min(map_height - 1, y_coordinate_old + SHOW_LAYER); y++)
			foreach (GameObject monster in monsterList[y].monsterList)
				if (!monster.activeSelf)
					monster.SetActive(true);
	}

	public static void ShowTips(string str)
	{
		GameObject tps = NGUITools.AddChild(instance.tipsParent, instance.tipsPrefab);
		tps.AddComponent<ShowTips>().SetData(str);
	}

	/// <summary>
	/// Turns grid coordinates into a local position. x grows to the right and y grows downward, so
	/// cell (2, 3) sits at (200, -300).
	/// </summary>
	public static Vector3 SetPosition(int x, int y)
	{
		return new Vector3(x * CELL, -y * CELL, 0);
	}
	/// <summary>
	/// Rounds to the nearest column: x = 149 gives floor(199 / 100) = 1, and x = 150 gives 2.
	/// </summary>
	public static int PositionToCoordinateX(float x)
	{
		return Mathf.FloorToInt((x + CELL / 2) / CELL);
	}
	/// <summary>
	/// Rounds to the nearest row with y flipped: y = -149 gives floor(199 / 100) = 1.
	/// </summary>
	public static int PositionToCoordinateY(float y)
	{
		return Mathf.FloorToInt((CELL / 2 - y) / CELL);
	}
	/// <summary>
	/// Finds the column just left of a body centred at x. For x = 100 it computes
	/// PositionToCoordinateX(49) = 0; without the extra 1 the input would be 50, which gives the
	/// body's own column 1.
	/// </summary>
	public static int PositionToCoordinateLeftX(float x)
	{
		return PositionToCoordinateX(x - CELL / 2 - 1);
	}
	/// <summary>
	/// Finds the column just right of a body centred at x: x = 100 gives PositionToCoordinateX(150)
	/// = 2.
	/// </summary>
	public static int PositionToCoordinateRightX(float x)
	{
		return PositionToCoordinateX(x + CELL / 2);
	}
	/// <summary>
	/// Gives the rows touched by a body's side, EDGE above and below its centre. y = -60 gives y1 =
	/// 0 and y2 = 1, while y = -100 gives 1 for both.
	/// </summary>
	public static YY PositionToCoordinateLeftRightYY(float y)
	{
		YY yy;
		yy.y1 = PositionToCoordinateY(y + EDGE);
		yy.y2 = PositionToCoordinateY(y - EDGE);
		return yy;
	}
	/// <summary>
	/// Finds the row just above a body centred at y: y = -100 gives PositionToCoordinateY(-49) = 0.
	/// The extra 1 stops an aligned body from reporting its own row.
	/// </summary>
	public static int PositionToCoordinateUpY(float y)
	{
		return PositionToCoordinateY(y + CELL / 2 + 1);
	}
	/// <summary>
	/// Finds the row just below a body centred at y: y = -100 gives PositionToCoordinateY(-150) =
	/// 2.
	/// </summary>
	public static int PositionToCoordinateDownY(float y)
	{
		return PositionToCoordinateY(y - CELL / 2);
	}
	/// <summary>
	/// Gives the columns touched by a body's top or bottom edge: x = 160 gives x1 = 1 and x2 = 2.
	/// </summary>
	public static XX PositionToCoordinateUpDownXX(float x)
	{
		XX xx;
		xx.x1 = PositionToCoordinateX(x - EDGE);
		xx.x2 = PositionToCoordinateX(x + EDGE);
		return xx;
	}

	/// <summary>
	/// 地图内已挖开、天空或空的土块
	/// </summary>
	public bool JudgeMapPointIsEmpty(int x, int y)
	{
		// Cells outside the grid count as solid, so movement and corner checks treat the border as
		// a wall.
		if (x < 0 || y < 0 || x >= map_width || y >= map_height)
			return false;
		// The soil ID is the thousands part of the cell code, so 101005 gives 101.
		int soilId = mapData[x, y] / 1000;
		return soilId == 100 || soilId == 101 || soilId == -1;
	}

	/// <summary>
	/// 已挖开的土块按四周实心的土块换图：上1 右2 下4 左8
	/// </summary>
	public void UpdateConner(int x, int y)
	{
		// Needs x and y inside the grid. Only cells with soil ID 100 get corner sprites; other
		// cells keep the sprite BuildMap set.
		if (mapData[x, y] / 1000 != 100)
			return;
		// Solid cells above and to the left give 1 + 8 = 9, so the sprite becomes 1001_9. With no
		// solid neighbour the sprite stays plain 1001.
		int conner = 0;
		if (!JudgeMapPointIsEmpty(x, y - 1)) conner += 1;
		if (!JudgeMapPointIsEmpty(x + 1, y)) conner += 2;
		if (!JudgeMapPointIsEmpty(x, y + 1)) conner += 4;
		if (!JudgeMapPointIsEmpty(x - 1, y)) conner += 8;
		mapItemArray[x, y].uiSprite.spriteName = conner == 0 ? "1001" : "1001_" + conner;
	}

	public void NextLevel(int levelID)
	{
		// Only the main level mode records progress. The level becomes the resume point, and the
		// saved map is dropped so BeginGameLevel does not restore an older layout.
		if (gameType == MAIN_GAME)
		{
			PlayerPrefs.SetInt("levelID", levelID);
			PlayerPrefs.DeleteKey("saveMap");
		}
		// The text asset Map/<levelID> must exist. If it is missing, the cast yields null and
		// reading .text throws.
		BuildMap((Resources.Load("Map/" + levelID) as TextAsset).text);
		// The hero is placed after the map is rebuilt, at heroStartX on row 0.
		GoOnGame();
	}

	public void FirstBeginLevelGame()
	{
		// Falls back to level 1 when no level has been recorded.
		NextLevel(PlayerPrefs.GetInt("levelID", 1));
	}

	public void SaveGame()
	{
		// Writes rows from top to bottom, each as a comma-joined list of cell codes, which is the
		// format BuildMap parses. Changes made to mapData, such as PickUp clearing an item,
		// therefore survive a resume.
		string[] rows = new string[map_height];
		for (int y = 0; y < map_height; y++)
		{
			string[] cols = new string[map_width];
			for (int x = 0; x < map_width; x++)
				cols[x] = mapData[x, y].ToString();
			rows[y] = string.Join(",", cols);
		}
		PlayerPrefs.SetString("saveMap", string.Join("\n", rows));
		// Saves the hero's cell from the latest Update, not its exact position.
		PlayerPrefs.SetInt("saveHeroX", x_coordinate_old);
		PlayerPrefs.SetInt("saveHeroY", y_coordinate_old);
	}

	public void BeginGameLevel()
	{
		// With no saved map, the recorded level starts fresh.
		if (!PlayerPrefs.HasKey("saveMap"))
		{
			FirstBeginLevelGame();
			return;
		}
		BuildMap(PlayerPrefs.GetString("saveMap"));
		// The save is used up on load, so a second call without a new SaveGame starts the level
		// fresh.
		PlayerPrefs.DeleteKey("saveMap");
		HeroScript.instance.transform.localPosition = SetPosition(PlayerPrefs.GetInt("saveHeroX"), PlayerPrefs.GetInt("saveHeroY"));
	}

	public void GoOnGame()
	{
		HeroScript.instance.transform.localPosition = SetPosition(heroStartX, 0);
	}

	public bool IsPlayerCanFight()
	{
		if (HeroScript.instance.blood <= 0)
		{
			ShowTips(CnLangScript.NO_LIFE_TO_PLAYER);
			return false;
		}
		return true;
	}

	void BuildMap(string text)
	{
		// Tiles and monsters from the previous level are destroyed. Item objects are children of
		// tiles and go with them, so the item cache only needs clearing.
		foreach (GameObject go in levelObjects)
			Destroy(go);
		levelObjects.Clear();
		cacheGoodsObject.Clear();
		bossBlood.gameObject.SetActive(false);

		// Trim removes trailing newlines so no empty last row is counted. The width comes from the
		// first row, so a shorter row makes the indexing below throw. Each row is trimmed again,
		// which strips a trailing \r.
		string[] rows = text.Trim().Split('\n');
		map_height = rows.Length;
		map_width = rows[0].Split(',').Length;
		mapData = new int[map_width, map_height];
		mapItemArray = new MapItemBox[map_width, map_height];
		// One monster list per row, which Update scans near the hero.
		monsterList = new MonsterLayer[map_height];
		for (int y = 0; y < map_height; y++)
		{
			monsterList[y] = new MonsterLayer();
			string[] cols = rows[y].Trim().Split(',');
			for (int x = 0; x < map_width; x++)
				mapData[x, y] = int.Parse(cols[x]);
		}
		for (int y = 0; y < map_height; y++)
		{
			for (int x = 0; x < map_width; x++)
			{
				GameObject cell = NGUITools.AddChild(gameObject, mapItemPrefab);
				cell.transform.localPosition = SetPosition(x, y);
				levelObjects.Add(cell);
				MapItemBox box = cell.GetComponent<MapItemBox>();
				box.x = x;
				box.y = y;
				// ConfigData.soil must contain every soil ID used in the map, or this lookup
				// throws.
				box.ID = mapData[x, y] / 1000;
				box.SetSprite(ConfigData.soil[box.ID]);
				mapItemArray[x, y] = box;

				// The last three digits are checked as a monster id first, then as a prop id. A
				// code found in neither table places nothing here, and HeroScript reads it as a
				// link condition when the cell is dug.
				int id = mapData[x, y] % 1000;
				if (ConfigData.monster.ContainsKey(id))
				{
					// Monsters are parented to the map, not to the tile, so they are tracked in
					// levelObjects on their own.
					GameObject monster = NGUITools.AddChild(gameObject, monsterPrefab);
					monster.transform.localPosition = SetPosition(x, y);
					monster.GetComponent<MonsterOneAI>().SetMonster(ConfigData.monster[id], x, y);
					monsterList[y].monsterList.Add(monster);
					levelObjects.Add(monster);
				}
				else if (ConfigData.props.ContainsKey(id))
				{
					// The item object becomes a child of the tile, which is where
					// HeroScript.PickUp looks for it with GetComponentInChildren.
					GameObject lw = NGUITools.AddChild(cell, Resources.Load("MapGoods") as GameObject);
					if (ConfigData.props[id].Type == 14)
						lw.AddComponent<FunctionProps>().SetData(ConfigData.props[id]);
					else
						lw.AddComponent<GoodItem>().SetData(ConfigData.props[id]);
					cacheGoodsObject.Add(lw);
				}
			}
		}
		// Runs after every tile has its base sprite, so the corner sprite set here is not
		// overwritten by SetSprite.
		for (int y = 0; y < map_height; y++)
			for (int x = 0; x < map_width; x++)
				UpdateConner(x, y);
	}
}
