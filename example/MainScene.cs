// The main scene and the prefabs, built in code: the engine's scene and prefab files are not written.
using System.Collections.Generic;
using System.Data;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The bosses' inspector values: rank, weak items and the flags their defeat raises.
/// </summary>
public static class MainScene
{
	// Every Text of the scene, with its object, in the order they were made.
	public static readonly List<Text> texts = new List<Text>();

	/// <summary>
	/// Each name is both the Icon object's name and the end of its prefab path,
	/// Prefabs/Icon/&lt;name&gt;.
	/// </summary>
	private static readonly string[] icons = { "IconReborn", "IconBack", "IconBack2", "IconAttack", "IconSamons", "IconFront2", "IconHeal" };

	public static void Load()
	{
		// Engine.Load clears the old scene, runs Build with Awake held back, then awakes the roots
		// in the order they were made, so Build can fill fields before any Awake reads them.
		Engine.Load("Main", Build);
	}

	private static void Build()
	{
		// texts is static and outlives a load, so it is emptied before the new scene's Texts are
		// added.
		texts.Clear();
		// Opens the master database once; Prefabs queries it, so this must come first.
		Tool.SetCommonParams();
		MainMgr mainMgr = Make<MainMgr>("MainMgr", null);
		Make<DialogManager>("DialogManager", null);
		Make<Player>("Player", null, true);
		Make<Stage>("Stage", null);
		Make<Black>("Black", null, true);
		Make<White>("White", null, true);
		Make<AllBlack>("AllBlack", null, true);
		Make<AllWhite>("AllWhite", null, true);
		Make<AdMob>("AdMob", null);
		foreach (string head in new[] { "HeadLeft", "HeadRightEnemy", "HeadRightBase", "HeadRightCommon" })
		{
			GameObject obj = new GameObject(head);
			if (head == "HeadLeft" || head == "HeadRightEnemy") new GameObject("HpBar").transform.parent = obj.transform;
		}
		GameObject panel = new GameObject("Panel");
		panel.transform.parent = new GameObject("Canvas").transform;
		Dictionary<string, Transform> panels = new Dictionary<string, Transform>();
		foreach (string cp in new[] { "HeadLeft", "HeadRightEnemy", "HeadRightBase", "HeadRightCommon", "MItem", "MSkill", "MOther", "MSetting", "MAdstreasure" })
			panels[cp] = Child("CP" + cp, panel.transform);
		// MainMgr's texts sit in the panel whose name starts their own.
		foreach (FieldInfo f in typeof(MainMgr).GetFields())
			if (f.FieldType == typeof(Text))
			{
				// No panel key is a prefix of another, so at most one key matches; a Text field
				// that matches none gives a null key, and the indexer then throws
				// ArgumentNullException.
				string key = new List<string>(panels.Keys).Find(p => f.Name.StartsWith(p));
				f.SetValue(mainMgr, Make<Text>(f.Name, panels[key]));
			}
		foreach (string btn in new[] { "Main", "Item", "Skill", "Other", "Setting" })
			Make(System.Type.GetType("MenuBtn" + btn + ", Game"), "MenuBtn" + btn, null, true);
		foreach (string spell in new[] { "Heal", "Fire", "Escape", "Samons", "Warp" })
		{
			MagicMenu magic = (MagicMenu)Make(System.Type.GetType("MagicMenu" + spell + ", Game"), "MagicMenu" + spell, null, true);
			magic.TextTicks = Make<Text>("TextTicks", magic.transform);
		}
		// Runs last: every tree it registers leaves the scene's objects, so the prefabs are never
		// awoken or stepped.
		Prefabs();
	}

	private static void Prefabs()
	{
		foreach (DataRow dr in Tool.mainDB.ExecuteQuery("SELECT * FROM enemy").Rows)
		{
			string code = (string)dr["enemy_code"];
			Engine.RegisterPrefab("Prefabs/Enemy/" + code, IsBoss(code) ? Boss(code).gameObject : Make<Enemy>(code, null, true).gameObject);
		}
		foreach (DataRow dr in Tool.mainDB.ExecuteQuery("SELECT * FROM item").Rows)
			Engine.RegisterPrefab("Prefabs/Item/" + (string)dr["item_code"], MapItem((int)dr["item_id"], (string)dr["item_code"]).gameObject);
		Engine.RegisterPrefab("Prefabs/Parts/PartsTreasure", Make<PartsTreasure>("PartsTreasure", null, true).gameObject);
		Engine.RegisterPrefab("Prefabs/Stage/A-5", Spot("A-5", MapItem(1, "Item001").transform));
		// Stage.SetStage loads Prefabs/Stage/<floor>-<distance> and moves the spot's children onto
		// the stage, so these names must match that title.
		Engine.RegisterPrefab("Prefabs/Stage/A-10", Spot("A-10", Boss("Enemy050").transform));
		Engine.RegisterPrefab("Prefabs/Stage/B-5", Spot("B-5", Boss("Enemy160").transform));
		Engine.RegisterPrefab("Prefabs/MItem", Spot("MItem", new GameObject("MItemSelector").transform));
		Engine.RegisterPrefab("Prefabs/MSetting", Spot("MSetting", Make<btnMSettingUra>("btnMSettingUra", null).transform));
		Engine.RegisterPrefab("Prefabs/MAdstreasure", Spot("MAdstreasure", Make<BtnMovie>("BtnMovie", null, true).transform));
		foreach (string icon in icons)
			Engine.RegisterPrefab("Prefabs/Icon/" + icon, Make<Icon>(icon, null, true).gameObject);
		Engine.RegisterPrefab("Prefabs/Common/Levelup", Make<Levelup>("Levelup", null).gameObject);
	}

	/// <summary>
	/// These two codes must match Boss's branches: Boss gives every code but Enemy050 rank 2 and
	/// flag 3.
	/// </summary>
	private static bool IsBoss(string code) { return code == "Enemy050" || code == "Enemy160"; }

	// The bosses' inspector values: rank, weak items and the flags their defeat raises.
	private static EnemyBoss Boss(string code)
	{
		EnemyBoss boss = Make<EnemyBoss>(code, null, true);
		boss.specify_enemy_code = code;
		if (code == "Enemy050")
		{
			boss.rank_id = 1;
			boss.weak_item_id = new[] { 1 };
			boss.on_flag = new[] { 2 };
		}
		else
		{
			// No weak_item_id is set in this branch, so it keeps the field's default.
			boss.rank_id = 2;
			boss.on_flag = new[] { 3 };
		}
		return boss;
	}

	private static Item MapItem(int id, string code)
	{
		Item item = Make<Item>(code, null, true);
		item.item_id = id;
		item.specify_item_id = id;
		item.item_code = code;
		return item;
	}

	private static GameObject Spot(string name, Transform placed)
	{
		GameObject root = new GameObject(name);
		// The root named after the spot only carries the placed object; Stage.SetStage moves its
		// children out and destroys the root.
		placed.parent = root.transform;
		return root;
	}

	private static Transform Child(string name, Transform parent)
	{
		GameObject obj = new GameObject(name);
		obj.transform.parent = parent;
		return obj.transform;
	}

	private static T Make<T>(string name, Transform parent, bool sprite = false) where T : Component, new()
	{
		return (T)Make(typeof(T), name, parent, sprite);
	}

	private static Component Make(System.Type type, string name, Transform parent, bool sprite = false)
	{
		GameObject obj = new GameObject(name);
		obj.transform.parent = parent;
		// The SpriteRenderer is added before the behaviour, so a script that looks one up in Awake
		// or Start finds it.
		if (sprite) obj.AddComponent<SpriteRenderer>();
		// The type is known only at run time, so the generic AddComponent is called by reflection;
		// during Build, AwakeTree returns early, so Awake waits until the load ends.
		Component c = (Component)typeof(GameObject).GetMethod("AddComponent").MakeGenericMethod(type).Invoke(obj, null);
		// Every Text made here is collected in order, for Print's lines per panel.
		if (c is Text text) texts.Add(text);
		return c;
	}
}
