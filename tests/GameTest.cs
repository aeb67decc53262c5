using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts from an empty save and a new main scene, built as the start builds it.
public abstract class GameTest
{
	private static readonly string SaveFile = Path.Combine(Path.GetTempPath(), "tap-rpg-test-prefs.txt");
	protected MainMgr mainMgr;
	protected Player player;

	protected GameTest()
	{
		Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", SaveFile);
		Environment.SetEnvironmentVariable("LANG", "en_US.UTF-8");
		New();
	}

	// A new game whose save holds only the spot and the given values.
	protected void New(string spot = "A-1", params string[] prefs)
	{
		string[] s = spot.Split('-');
		File.WriteAllLines(SaveFile, new[] { "floor_code=" + s[0], "distance=" + s[1] }.Concat(prefs));
		Restart();
	}

	// Quits and starts again on the save; the spot's enemy has landed when it returns.
	protected void Restart()
	{
		Tool.mainDB = null;
		UnityEngine.Random.InitState(7);
		MainScene.Load();
		mainMgr = UnityEngine.Object.FindObjectOfType<MainMgr>();
		player = UnityEngine.Object.FindObjectOfType<Player>();
		Step(30);
	}

	protected static void Step(int n = 1) { Engine.Step(n); }
	protected static void Tap(string path) { Engine.Tap(GameObject.Find(path)); }
	protected string Text(string field) { return ((Text)typeof(MainMgr).GetField(field).GetValue(mainMgr)).text; }
	protected static string Ticks(string spell) { return GameObject.Find("MagicMenu" + spell + "/TextTicks").GetComponent<Text>().text; }
	protected string Spot() { return mainMgr.floor_code + "-" + mainMgr.distance; }

	protected static T OnStage<T>() where T : class
	{
		return GameObject.Find("Stage").transform.Cast<Transform>().Select(t => t.GetComponent<T>()).FirstOrDefault(c => c != null);
	}

	protected void Walk()
	{
		Tap("Stage");
		Step(40);
	}

	// Str and speed enough to win every roll with one blow.
	protected void Strong()
	{
		player.str_base = 10000;
		player.speed_base = 10000;
		player.RefreshTextParams();
	}

	// Holds Return until the enemy on the stage or the player is dead, then lets the enemy's end run.
	protected void Fight()
	{
		Enemy e = OnStage<Enemy>();
		Engine.Key(KeyCode.Return, true);
		for (int i = 0; i < 500 && e.hp > 0 && !player.isDead; i++) Step();
		Engine.Key(KeyCode.Return, false);
		Step(30);
	}

	protected static string ItemName(int id) { return (string)Tool.mainDB.ExecuteQuery("SELECT * FROM item WHERE item_id = @0", id).Rows[0]["name_en"]; }
}
