/*
 * Loads each configuration table from a Resources/Config text asset into a static dictionary keyed
 * by integer id. Load reads a tab-separated table whose first line holds field names and builds
 * one object per row. It fills the public fields whose names match a column header, converting
 * each cell with the invariant culture. Init must run before any code reads these dictionaries;
 * GameControy calls it in Awake.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;

/// <summary>
/// 配置表：Resources/Config 下以制表符分隔的文本，首行为字段名，第一列为主键
/// </summary>
public static class ConfigData
{
	public static Dictionary<int, Props> props;
	public static Dictionary<int, Drop> drops;
	public static Dictionary<int, DugUpgrade> dugUpgrade;
	public static Dictionary<int, QuickBuy> QuickBuy;
	public static Dictionary<int, EndLessRank> rank;
	public static Dictionary<int, SignLv> signLv;
	public static Dictionary<int, Dekaron> dekaron;
	public static Dictionary<int, Task> Task;
	public static Dictionary<int, Tips> Tips;
	public static Dictionary<int, NPC> NPC;
	public static Dictionary<int, Grow> grow;
	public static Dictionary<int, Store> store;
	public static Dictionary<int, Soil> soil;
	public static Dictionary<int, Monster> monster;
	public static Dictionary<int, Dialogue> dialogue;
	public static Dictionary<int, Trophy> trophy;

	public static void Init()
	{
		props = Load<Props>("Props");
		drops = Load<Drop>("Drop");
		dugUpgrade = Load<DugUpgrade>("DugUpgrade");
		QuickBuy = Load<QuickBuy>("QuickBuy");
		rank = Load<EndLessRank>("EndLessRank");
		signLv = Load<SignLv>("SignLv");
		dekaron = Load<Dekaron>("Dekaron");
		Task = Load<Task>("Task");
		Tips = Load<Tips>("Tips");
		NPC = Load<NPC>("NPC");
		grow = Load<Grow>("Grow");
		store = Load<Store>("Store");
		soil = Load<Soil>("Soil");
		monster = Load<Monster>("Monster");
		dialogue = Load<Dialogue>("Dialogue");
		trophy = Load<Trophy>("Trophy");
	}

	public static Dictionary<int, T> Load<T>(string name) where T : new()
	{
		Dictionary<int, T> dic = new Dictionary<int, T>();
		string[] lines = (Resources.Load("Config/" + name) as TextAsset).text.Split('\n');
		string[] fields = lines[0].TrimEnd('\r').Split('\t');
		for (int i = 1; i < lines.Length; i++)
		{
			// TrimEnd removes the \r of Windows line endings. Blank lines, such as the one after a
			// trailing newline, are skipped.
			string line = lines[i].TrimEnd('\r');
			if (line == string.Empty)
				continue;
			string[] cols = line.Split('\t');
			T row = new T();
			// Extra columns are ignored, and a short row leaves its remaining fields at their
			// defaults.
			for (int j = 0; j < fields.Length && j < cols.Length; j++)
			{
				// Headers must match public field names exactly; a header with no matching field
				// is skipped.
				FieldInfo f = typeof(T).GetField(fields[j]);
				if (f != null)
					f.SetValue(row, Convert.ChangeType(cols[j], f.FieldType, CultureInfo.InvariantCulture));
			}
			// The first column is the key and must parse as an int. If a key repeats, the later
			// row wins.
			dic[int.Parse(cols[0])] = row;
		}
		return dic;
	}
}
