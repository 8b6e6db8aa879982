using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Runs the game as the player stand-in does: a fresh save, MainScene, frames and taps.
/// </summary>
static class Play
{
	static Play()
	{
		Environment.SetEnvironmentVariable("PLAYERPREFS", Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.txt"));
	}

	/// <summary>Forgets the last scene and the save.</summary>
	public static void NewSave()
	{
		SceneRunner.Reset();
		PlayerPrefs.DeleteAll();
	}

	/// <summary>A save past the opening story on the given quest, loaded and run one frame.</summary>
	public static void Start(int taskId = 2, int taskStatus = 0)
	{
		NewSave();
		PlayerPrefs.SetInt("Story", 1);
		PlayerPrefs.SetInt("TaskId", taskId);
		PlayerPrefs.SetInt("TaskStatus", taskStatus);
		Load();
	}

	public static void Load()
	{
		MainScene.Load();
		SceneRunner.Step();
	}

	public static void Wait(float seconds)
	{
		for (int i = 0; i < (int)Math.Round(seconds * 30); i++)
			SceneRunner.Step();
	}

	public static void Click(string path)
	{
		GameObject go = GameObject.Find(path);
		Assert.True(go, "no active object " + path);
		UICamera.Click(go);
		SceneRunner.Step();
	}

	/// <summary>Taps one of the hero's arrows until the hero has stepped that many cells, digging on the way.</summary>
	public static void Go(string arrow, int cells = 1)
	{
		for (int n = 0; n < cells; n++)
		{
			Vector3 from = HeroScript.instance.transform.localPosition;
			for (int i = 0; i < 900 && HeroScript.instance.transform.localPosition == from; i++)
				Click("Hero/" + arrow);
		}
	}

	/// <summary>Runs frames until done, for at most the given seconds.</summary>
	public static void Until(Func<bool> done, float seconds = 30)
	{
		for (int i = 0; i < seconds * 30 && !done(); i++)
			SceneRunner.Step();
	}

	public static string Text(string path)
	{
		return GameObject.Find(path).GetComponent<UILabel>().text;
	}

	/// <summary>The floating tips on screen now.</summary>
	public static string[] Tips()
	{
		return SceneRunner.Objects.Where(o => o.activeInHierarchy && o.GetComponent<ShowTips>()).Select(o => o.GetComponent<UILabel>().text).ToArray();
	}
}
