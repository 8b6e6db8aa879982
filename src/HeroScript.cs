/*
 * Moves the hero one cell for each tap of a direction button. The hero walks into empty cells and
 * digs solid ones once the dig cooldown has run out. Update counts that cooldown down and turns a
 * hurt flag on Status into one lost blood point plus a short invincibility. Walking onto a cell
 * picks up its item, which either applies a function prop to Status or goes into the bag. Taps
 * rely on BattleMap's grid already being built.
 */
using UnityEngine;

/// <summary>
/// 主角：血量、氧气、挖掘缓慢期、任务指示箭头和四个方向的点击
/// </summary>
public class HeroScript : MonoBehaviour {
	public static HeroScript instance;
	public GameObject TargetArrow;
	public GameObject leftGo;
	public GameObject rightGo;
	public GameObject upGo;
	public GameObject downGo;
	public int blood = 10;
	public int bloodMax = 10;
	public int oxygen = 100;
	public int oxygenMax = 100;
	const float HURT_INVINCIBLE = 2;  //受伤后的无敌时间
	/// <summary>
	/// Seconds left before the next dig is allowed; set by SetGrubTimeLimit and counted down in
	/// Update.
	/// </summary>
	float grubTimeLimit;
	Status status;

	void Awake()
	{
		instance = this;
		status = GetComponent<Status>();
		TargetArrow.SetActive(false);
	}

	void OnEnable()
	{
		UIEventListener.Get(leftGo).onClick += OnClickGo;
		UIEventListener.Get(rightGo).onClick += OnClickGo;
		UIEventListener.Get(upGo).onClick += OnClickGo;
		UIEventListener.Get(downGo).onClick += OnClickGo;
	}

	void OnDisable()
	{
		UIEventListener.Get(leftGo).onClick -= OnClickGo;
		UIEventListener.Get(rightGo).onClick -= OnClickGo;
		UIEventListener.Get(upGo).onClick -= OnClickGo;
		UIEventListener.Get(downGo).onClick -= OnClickGo;
	}

	void Update()
	{
		if (grubTimeLimit > 0)
			grubTimeLimit -= Time.deltaTime;
		// Each time the flag is raised it costs exactly one blood point; the flag is then cleared
		// and invincibility starts.
		if (status.isHurt)
		{
			blood--;
			status.isHurt = false;
			status.InvincibleFunction(HURT_INVINCIBLE);
		}
	}

	/// <summary>
	/// 点击方向：旁边是空土块就走进去，否则挖缓慢期过后挖一下
	/// </summary>
	void OnClickGo(GameObject go)
	{
		// The target starts at the hero's current cell and moves one step. Up lowers y because
		// rows grow downward.
		int x = BattleMap.PositionToCoordinateX(transform.localPosition.x);
		int y = BattleMap.PositionToCoordinateY(transform.localPosition.y);
		if (go == leftGo) x--;
		else if (go == rightGo) x++;
		else if (go == upGo) y--;
		else y++;
		// Taps that would leave the grid do nothing, including up from row 0.
		if (x < 0 || y < 0 || x >= BattleMap.map_width || y >= BattleMap.map_height)
			return;
		if (BattleMap.instance.JudgeMapPointIsEmpty(x, y))
		{
			// Walking snaps the hero to the centre of the cell.
			transform.localPosition = BattleMap.SetPosition(x, y);
			PickUp(x, y);
		}
		else if (grubTimeLimit <= 0)
		{
			// Digging only happens when the cooldown is at or below 0; otherwise the tap on a
			// solid cell is ignored.
			MapItemBox box = BattleMap.instance.mapItemArray[x, y];
			bool isOver;
			box.ReduceSoil(x, y, out isOver);
			//挖开的土块带有联通消除条件时，消除与其联通的土块
			int conditionId = BattleMap.instance.mapData[x, y] % 1000;
			if (isOver && conditionId > 0 && !ConfigData.monster.ContainsKey(conditionId) && !ConfigData.props.ContainsKey(conditionId))
				box.StartCoroutine(box.ReduceLinkedSoilByCondition(x, y, conditionId));
		}
	}

	/// <summary>
	/// 捡起土块里的道具：功能道具立即生效，其他放进背包
	/// </summary>
	void PickUp(int x, int y)
	{
		// Only the first GoodItem under the tile is used. A FunctionProps also matches here
		// because it derives from GoodItem.
		GoodItem item = BattleMap.instance.mapItemArray[x, y].GetComponentInChildren<GoodItem>();
		if (item == null)
			return;
		if (item is FunctionProps)
		{
			// SubType 1 gives invincibility for Para2; any other SubType gives the burn effect
			// instead.
			if (item.props.SubType == 1)
				status.PropsInvincibleFunction(item.props.Para2);
			else
				status.BurnEffectFunction(item.props.Para2);
		}
		else
		{
			GameDataScript.BagPropsAdd(item.props.ID, 1);
			BattleMap.ShowTips(item.props.Name);
		}
		// The item object is hidden, not destroyed; BattleMap still holds it in cacheGoodsObject.
		item.gameObject.SetActive(false);
		// Clears the item code but keeps the soil ID, so 101005 becomes 101000 for item 5, and
		// SaveGame no longer stores the item.
		if (BattleMap.instance.mapData[x, y] % 1000 == item.props.ID)
			BattleMap.instance.mapData[x, y] = BattleMap.instance.mapData[x, y] / 1000 * 1000;
	}

	public void SetGrubTimeLimit(float time)
	{
		grubTimeLimit = time;
	}

	public float GetBloodPercent()
	{
		// Ratio used for bars, for example 7 of 10 gives 0.7.
		return (float)blood / bloodMax;
	}

	public float GetOxygenPercent()
	{
		return (float)oxygen / oxygenMax;
	}

	public void Victory()
	{
		// The panel is activated before queuing because ChapterLogShow deactivates itself when its
		// queue runs out.
		BattleMap.instance.chapterLogShow.gameObject.SetActive(true);
		BattleMap.instance.chapterLogShow.SetShow("victory");
	}
}
