// The start: it plays the engine's part. It builds the main scene, runs the first step, and then reads
// commands from standard input (see the README), printing the screen's texts after each.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static class Program
{
	public static void Main()
	{
		MainScene.Load();
		Engine.Step();
		Print();
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0) continue;
			if (words[0] == "quit") break;
			try
			{
				Run(words);
			}
			catch (Exception e)
			{
				Console.WriteLine("error: " + e.Message);
			}
			Print();
			if (Engine.SceneName != "Main")
			{
				Console.WriteLine("Scene \"" + Engine.SceneName + "\" loaded: the game is over.");
				break;
			}
		}
	}

	private static void Run(string[] words)
	{
		string arg = words.Length > 1 ? words[1] : null;
		switch (words[0])
		{
			case "tap": Engine.Tap(Find(arg)); break;
			case "hold": Engine.Press(Find(arg)); break;
			case "release": Engine.Release(Find(arg)); break;
			case "key": Engine.Key(KeyCode.Return, arg == "down"); break;
			case "step": Engine.Step(arg == null ? 1 : int.Parse(arg)); break;
			case "close": DialogManager.Instance.Close(); break;
			case "show": break;
			case "call":
				MethodInfo m = typeof(MainMgr).GetMethod(arg);
				ParameterInfo[] ps = m.GetParameters();
				object[] args = ps.Select((p, i) => i + 2 < words.Length ? Convert.ChangeType(words[i + 2], p.ParameterType)
					: p.HasDefaultValue ? p.DefaultValue : Activator.CreateInstance(p.ParameterType)).ToArray();
				m.Invoke(UnityEngine.Object.FindObjectOfType<MainMgr>(), args);
				break;
			default: Console.WriteLine("unknown command: " + words[0]); break;
		}
	}

	// The first thing on the stage whose name starts with the word ("Enemy", "Old", "PartsTreasure"),
	// else an object by its path ("Stage", "MenuBtnItem").
	private static GameObject Find(string name)
	{
		foreach (Transform tr in GameObject.Find("Stage").transform)
			if (tr.name.StartsWith(name)) return tr.gameObject;
		GameObject obj = GameObject.Find(name);
		if (obj) return obj;
		throw new ArgumentException("nothing called " + name);
	}

	private static void Print()
	{
		MainMgr mainMgr = UnityEngine.Object.FindObjectOfType<MainMgr>();
		Console.WriteLine("---- " + mainMgr.floor_code + "-" + mainMgr.distance + (mainMgr.isBattle ? " (battle)" : "") + (mainMgr.isActive ? "" : " (busy)"));
		// The visible texts, a line for each panel: "HeadLeft: Level 1 | Exp 10 | ...".
		foreach (var panel in MainScene.texts.Where(t => t.gameObject.activeInHierarchy && t.text.Trim() != string.Empty).GroupBy(t => t.transform.parent.name.Replace("CP", "")))
			Console.WriteLine(panel.Key + ": " + string.Join(" | ", panel.Select(t => t.name.Replace(panel.Key, "") + " " + t.text.Replace("\n", " / "))));
		string stage = string.Join(", ", GameObject.Find("Stage").transform.Cast<Transform>().Select(t => t.name));
		if (stage != string.Empty) Console.WriteLine("on the stage: " + stage);
		if (DialogManager.Instance.message != null) Console.WriteLine("dialog: " + DialogManager.Instance.message + " (close)");
	}
}
