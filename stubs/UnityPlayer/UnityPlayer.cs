// Stand-in for the Unity player (the host program, not rebuilt). It loads MainScene, then reads typed
// commands from standard input, one a line, and runs one frame after each:
//   click PATH       tap the first active object whose path ends with PATH (such as UIsign/BtnSign)
//   click PATH N     tap the N-th (from 1, in scene order) such object
//   type PATH TEXT   set that UIInput's value
//   wait SECONDS     run frames of 1/30 s
//   show             print every active UILabel as "path: text"
//   quit             send GameQuitCallBack("") to the object Recharge, as the Android side does when the user
//                    leaves the game, then stop; so does the end of input. Application.Quit stops at once
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

static class UnityPlayer
{
	static void Main()
	{
		MainScene.Load();
		SceneRunner.Step();
		string line;
		while (!SceneRunner.QuitRequested && (line = Console.ReadLine()) != null)
		{
			string[] words = line.Trim().Split(' ', 3);
			GameObject go = words.Length > 1 ? GameObject.Find(words[1]) : null;
			if (words[0] == "click" && words.Length > 2 && int.TryParse(words[2], NumberStyles.None, CultureInfo.InvariantCulture, out int n))
				go = SceneRunner.Objects.Where(g => g.activeInHierarchy && (SceneRunner.PathOf(g) == words[1] || SceneRunner.PathOf(g).EndsWith("/" + words[1]))).ElementAtOrDefault(n - 1);
			switch (words[0])
			{
				case "click":
				case "type":
					if (!go)
						Console.WriteLine("no active object " + (words.Length > 1 ? words[1] : ""));
					else if (words[0] == "click")
						UICamera.Click(go);
					else
						go.GetComponent<UIInput>().value = words.Length > 2 ? words[2] : string.Empty;
					break;
				case "wait":
					for (int i = (int)(float.Parse(words[1], CultureInfo.InvariantCulture) * 30); i > 1; i--)
						SceneRunner.Step();
					break;
				case "show":
					foreach (GameObject label in SceneRunner.Objects)
						if (label.activeInHierarchy && label.GetComponent<UILabel>())
							Console.WriteLine(SceneRunner.PathOf(label) + ": " + label.GetComponent<UILabel>().text);
					break;
				case "quit":
					Quit();
					return;
				default:
					Console.WriteLine("commands: click PATH [N], type PATH TEXT, wait SECONDS, show, quit");
					break;
			}
			SceneRunner.Step();
		}
		if (!SceneRunner.QuitRequested)
			Quit();
	}

	static void Quit()
	{
		GameObject.Find("UI Root/Recharge").SendMessage("GameQuitCallBack", "");
	}
}
