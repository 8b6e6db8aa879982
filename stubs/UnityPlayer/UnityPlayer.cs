// Stand-in for the Unity player (the host program, not rebuilt). It loads MainScene, then reads typed
// commands from standard input, one a line, and runs one frame after each:
//   click PATH       tap the active object whose path ends with PATH (such as UIsign/BtnSign)
//   type PATH TEXT   set that UIInput's value
//   wait SECONDS     run frames of 1/30 s
//   show             print every active UILabel as "path: text"
//   quit             stop (so do the end of input and Application.Quit)
using System;
using System.Globalization;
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
					return;
				default:
					Console.WriteLine("commands: click PATH, type PATH TEXT, wait SECONDS, show, quit");
					break;
			}
			SceneRunner.Step();
		}
	}
}
