/*
 * Keeps the player's currency, task progress, dig level and item counts in static fields mirrored
 * to PlayerPrefs. Init loads them with defaults, and each setter updates its field and writes its
 * key at once. Item lists are stored as comma-separated id:count strings, read by LoadDictionary
 * and written by SaveDictionary. BagPropsAdd sends gold and diamonds to the currency setters, puts
 * other ids in the bag, and then notifies TaskScript.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 玩家存档数据，保存在 PlayerPrefs
/// </summary>
public static class GameDataScript
{
	/// <summary>
	/// Bag capacity counts distinct item ids, not the number of items.
	/// </summary>
	public const int BAG_MAX = 20;

	public static int Money;
	public static int Daimond;
	//任务数据赋值即保存：挑战结束时直接赋值回退
	public static int TaskId { get { return taskId; } set { taskId = value; PlayerPrefs.SetInt("TaskId", value); } }
	public static int TaskStatus { get { return taskStatus; } set { taskStatus = value; PlayerPrefs.SetInt("TaskStatus", value); } }
	public static int TaskTarget { get { return taskTarget; } set { taskTarget = value; PlayerPrefs.SetInt("TaskTarget", value); } }
	public static int TaskTargetCur { get { return taskTargetCur; } set { taskTargetCur = value; PlayerPrefs.SetInt("TaskTargetCur", value); } }
	public static int TaskTargetMax { get { return taskTargetMax; } set { taskTargetMax = value; PlayerPrefs.SetInt("TaskTargetMax", value); } }
	/// <summary>
	/// Backing fields. Init assigns these directly, so loading does not write them back to
	/// PlayerPrefs.
	/// </summary>
	static int taskId, taskStatus, taskTarget, taskTargetCur, taskTargetMax;
	public static int Story;
	public static int DugLv;

	/// <summary>
	/// Plain copies of the task fields; unlike the task properties, they are never written to
	/// PlayerPrefs.
	/// </summary>
	public static int OldTaskId;
	public static int OldTaskStatus;
	public static int OldTaskTarget;
	public static int OldTaskTargetCur;
	public static int OldTaskTargetMax;

	/// <summary>
	/// Hint flags are kept in memory only; Init does not load them.
	/// </summary>
	public static bool GjHint;
	public static bool MxjHint;
	public static bool NzjHint;
	public static bool CsmHint;

	public static Dictionary<int, int> PropsList = new Dictionary<int, int>();
	public static Dictionary<int, int> UseList = new Dictionary<int, int>();
	/// <summary>
	/// Ids obtained at least once, in the order they were first obtained.
	/// </summary>
	public static List<int> FristGetProps = new List<int>();

	/// <summary>
	/// 背包里的矿石
	/// </summary>
	public static List<int> MineList
	{
		get
		{
			// Builds a new list on each read. Every bag id must exist in ConfigData.props, or the
			// lookup throws.
			List<int> list = new List<int>();
			foreach (int id in PropsList.Keys)
				if (ConfigData.props[id].Type == 1)
					list.Add(id);
			return list;
		}
	}

	public static void Init()
	{
		Money = PlayerPrefs.GetInt("Money", 0);
		Daimond = PlayerPrefs.GetInt("Daimond", 0);
		// A new save starts at task 1 and dig level 1; the other values start at 0.
		taskId = PlayerPrefs.GetInt("TaskId", 1);
		taskStatus = PlayerPrefs.GetInt("TaskStatus", 0);
		taskTarget = PlayerPrefs.GetInt("TaskTarget", 0);
		taskTargetCur = PlayerPrefs.GetInt("TaskTargetCur", 0);
		taskTargetMax = PlayerPrefs.GetInt("TaskTargetMax", 0);
		Story = PlayerPrefs.GetInt("Story", 0);
		DugLv = PlayerPrefs.GetInt("DugLv", 1);
		PropsList = LoadDictionary("PropsList");
		UseList = LoadDictionary("UseList");
		// This key holds bare ids with no counts, which LoadDictionary reads as count 1; only the
		// keys are kept.
		FristGetProps = new List<int>(LoadDictionary("FristGetProps").Keys);
	}

	/// <summary>
	/// The value is stored as given. Callers such as PopMsgScript check the balance before they
	/// lower it.
	/// </summary>
	public static void SetMoney(int v) { Money = v; PlayerPrefs.SetInt("Money", v); }
	public static void SetDaimond(int v) { Daimond = v; PlayerPrefs.SetInt("Daimond", v); }
	/// <summary>
	/// These go through the properties, so each one also writes PlayerPrefs.
	/// </summary>
	public static void SetTaskId(int v) { TaskId = v; }
	public static void SetTaskStatus(int v) { TaskStatus = v; }
	public static void SetTaskTarget(int v) { TaskTarget = v; }
	public static void SetTaskTargetCur(int v) { TaskTargetCur = v; }
	public static void SetTaskTargetMax(int v) { TaskTargetMax = v; }
	public static void SetStory(int v) { Story = v; PlayerPrefs.SetInt("Story", v); }
	public static void SetDugLv(int v) { DugLv = v; PlayerPrefs.SetInt("DugLv", v); }

	/// <summary>
	/// Replaces the count for id and saves the whole list.
	/// </summary>
	public static void SetUseList(int id, int num)
	{
		UseList[id] = num;
		SaveDictionary("UseList", UseList);
	}

	/// <summary>
	/// 获得道具：200 金币，201 钻石，其它放进背包
	/// </summary>
	public static void BagPropsAdd(int id, int num)
	{
		if (id == 200)
		{
			SetMoney(Money + num);
			return;
		}
		if (id == 201)
		{
			SetDaimond(Daimond + num);
			return;
		}
		// Adds to the existing count, so 3 of an item plus 2 gives 5. A new id takes up one more
		// bag cell.
		PropsList[id] = (PropsList.ContainsKey(id) ? PropsList[id] : 0) + num;
		SaveDictionary("PropsList", PropsList);
		// Records the id only the first time it is obtained and saves the list as bare ids.
		if (!FristGetProps.Contains(id))
		{
			FristGetProps.Add(id);
			PlayerPrefs.SetString("FristGetProps", string.Join(",", FristGetProps));
		}
		// Only item gains notify tasks; gold and diamonds return before this line.
		TaskScript.Instance.TaskTrigger(TaskScript.GET_PROPS, id, num);
	}

	public static int BagCellLeft()
	{
		// Counts distinct ids, so 20 stacks of any size fill the bag.
		return BAG_MAX - PropsList.Count;
	}

	static Dictionary<int, int> LoadDictionary(string key)
	{
		Dictionary<int, int> dic = new Dictionary<int, int>();
		// A missing key gives an empty string, whose single empty item is skipped. For example,
		// "5:3,7" loads as {5: 3, 7: 1}.
		foreach (string item in PlayerPrefs.GetString(key, string.Empty).Split(','))
		{
			if (item == string.Empty)
				continue;
			string[] kv = item.Split(':');
			// A repeated id keeps its last value, and a part that is not a number throws.
			dic[int.Parse(kv[0])] = kv.Length > 1 ? int.Parse(kv[1]) : 1;
		}
		return dic;
	}

	static void SaveDictionary(string key, Dictionary<int, int> dic)
	{
		List<string> items = new List<string>();
		foreach (KeyValuePair<int, int> pair in dic)
			items.Add(pair.Key + ":" + pair.Value);
		PlayerPrefs.SetString(key, string.Join(",", items));
	}
}
