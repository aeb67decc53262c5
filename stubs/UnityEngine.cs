// Stand-in for the Unity engine (UnityEngine): Unity is not rebuilt here. It holds only the members
// that the game's scripts call, and Engine, which plays the engine's loop for the start and the tests:
// load a built scene, step, tap and hold, keys held, prefabs and the loaded scene's name.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;
		private string _name = string.Empty;
		public virtual string name { get { return _name; } set { _name = value; } }

		// False for null or for an object that Destroy has removed.
		public static implicit operator bool(Object o) { return o is not null && !o.destroyed; }

		public static T Instantiate<T>(T original) where T : Object
		{
			// Only a GameObject can be copied here: a component passed in fails the cast, while
			// Unity's Instantiate clones the component's whole object and returns the copied
			// component.
			GameObject copy = Engine.Clone((GameObject)(Object)original, null);
			Engine.AwakeTree(copy);
			return (T)(Object)copy;
		}

		public static void Destroy(Object obj) { Engine.pendingDestroy.Add(obj); }

		public static T FindObjectOfType<T>() where T : Object
		{
			foreach (GameObject go in Engine.Active())
				foreach (Component c in go.components)
					if (c is T found) return found;
			return null;
		}

		internal Object CopyFields() { Object o = (Object)MemberwiseClone(); o.destroyed = false; return o; }
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
		public T GetComponent<T>() where T : class { return gameObject.GetComponent<T>(); }
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;
	}

	public sealed class GameObject : Object
	{
		public readonly Transform transform;
		/// <summary>
		/// Any string is accepted, unlike Unity, which throws when a tag not defined in the project
		/// is set.
		/// </summary>
		public string tag = "Untagged";
		internal readonly List<Component> components = new List<Component>();
		internal bool activeSelf = true, inScene = true;

		public GameObject(string name = "GameObject")
		{
			this.name = name;
			transform = new Transform();
			transform.gameObject = this;
			components.Add(transform);
			Engine.objects.Add(this);
		}

		public bool activeInHierarchy { get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

		public void SetActive(bool value)
		{
			// Only Awake is caught up here; Unity also sends OnEnable and OnDisable when the
			// active state changes.
			activeSelf = value;
			Engine.AwakeTree(this);
		}

		public T AddComponent<T>() where T : Component, new()
		{
			T c = new T();
			c.gameObject = this;
			components.Add(c);
			Engine.AwakeTree(this);
			return c;
		}

		public T GetComponent<T>() where T : class
		{
			foreach (Component c in components)
				if (c is T found) return found;
			return null;
		}

		// "A/B" is the active B whose parent is A.
		public static GameObject Find(string path)
		{
			string[] parts = path.Split('/');
			foreach (GameObject go in Engine.Active())
			{
				Transform t = go.transform;
				int i = parts.Length - 1;
				while (i >= 0 && t != null && t.gameObject.name == parts[i]) { t = t.parent; i--; }
				if (i < 0) return go;
			}
			return null;
		}
	}

	public class Transform : Component, IEnumerable
	{
		/// <summary>
		/// A plain field with no link to the parent: moving or scaling a parent leaves it
		/// unchanged, unlike Unity, where position is in world space and follows the parent.
		/// </summary>
		public Vector3 position;
		public Vector3 localScale = new Vector3(1f, 1f, 1f);
		public Vector3 localEulerAngles;
		internal readonly List<Transform> children = new List<Transform>();
		private Transform _parent;

		public Transform parent
		{
			get { return _parent; }
			set
			{
				if (_parent != null) _parent.children.Remove(this);
				_parent = value;
				if (value != null) value.children.Add(this);
			}
		}

		public void Rotate(Vector3 axis, float angle)
		{
			localEulerAngles = new Vector3(localEulerAngles.x + axis.x * angle, localEulerAngles.y + axis.y * angle, localEulerAngles.z + axis.z * angle);
		}

		public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }
	}

	public struct Vector3
	{
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
	}

	public struct Color
	{
		public float r, g, b, a;
		public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public string sortingLayerName = "Default";
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = new Color(1f, 1f, 1f, 1f);
		public bool flipX, flipY;
	}

	public class Sprite : Object { }

	public class Animator : Behaviour { }

	public enum KeyCode { Return = 13 }

	public static class Input
	{
		public static bool GetKey(KeyCode key) { return Engine.keys.Contains(key); }
	}

	public enum SystemLanguage { English, Japanese }

	public static class Application
	{
		// Japanese where the LANG environment variable starts with "ja".
		public static SystemLanguage systemLanguage
		{
			// Only English or Japanese, taken from LANG; Unity reads the device's language and has
			// many more values.
			get { return (Environment.GetEnvironmentVariable("LANG") ?? string.Empty).StartsWith("ja") ? SystemLanguage.Japanese : SystemLanguage.English; }
		}
	}

	public static class Debug
	{
		public static void Log(object message) { Console.Error.WriteLine(message); }
	}

	public static class Resources
	{
		public static Object Load(string path) { return Engine.prefabs.TryGetValue(path, out GameObject p) ? p : null; }
	}

	// Kept in the file that the environment variable PLAYERPREFS_FILE names, else playerprefs.txt in
	// the working folder: one "key=value" a line.
	public static class PlayerPrefs
	{
		internal static Dictionary<string, string> values;

		private static string FilePath { get { return Environment.GetEnvironmentVariable("PLAYERPREFS_FILE") ?? "playerprefs.txt"; } }

		private static Dictionary<string, string> Values
		{
			get
			{
				if (values == null)
				{
					values = new Dictionary<string, string>();
					if (File.Exists(FilePath))
						foreach (string line in File.ReadAllLines(FilePath))
						{
							int i = line.IndexOf('=');
							if (i > 0) values[line.Substring(0, i)] = line.Substring(i + 1);
						}
				}
				return values;
			}
		}

		public static int GetInt(string key, int defaultValue = 0) { return Values.TryGetValue(key, out string v) && int.TryParse(v, out int n) ? n : defaultValue; }
		public static string GetString(string key, string defaultValue = "") { return Values.TryGetValue(key, out string v) ? v : defaultValue; }
		public static void SetInt(string key, int value) { Values[key] = value.ToString(); }
		public static void SetString(string key, string value) { Values[key] = value; }
		/// <summary>
		/// Only Save writes the file; Unity also writes the preferences when the application quits.
		/// </summary>
		public static void Save() { File.WriteAllLines(FilePath, Values.Select(kv => kv.Key + "=" + kv.Value)); }
	}

	public static class AudioListener
	{
		public static float volume = 1f;
	}

	public static class Random
	{
		private static System.Random random = new System.Random();
		/// <summary>
		/// Always below 1, since NextDouble never reaches 1; Unity's Random.value can return 1.
		/// </summary>
		public static float value { get { return (float)random.NextDouble(); } }
		public static void InitState(int seed) { random = new System.Random(seed); }
	}

	// The engine's loop, as Unity runs it, for the start and the tests.
	public static class Engine
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Object> pendingDestroy = new List<Object>();
		internal static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
		internal static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
		private static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
		private static bool loading;

		// The name of the scene loaded last (SceneManager.LoadScene or Load).
		public static string SceneName { get; internal set; }

		// Loads a built scene in place of the old one, as a new start of the program: build makes the
		// scene's objects and registers the prefabs; then all Awakes run. The saved PlayerPrefs are read anew.
		public static void Load(string sceneName, Action build)
		{
			objects.Clear();
			prefabs.Clear();
			pendingDestroy.Clear();
			keys.Clear();
			PlayerPrefs.values = null;
			Advertisements.Advertisement.ready = null;
			SceneName = sceneName;
			loading = true;
			build();
			loading = false;
			foreach (GameObject go in objects.Where(o => o.transform.parent == null).ToList()) AwakeTree(go);
		}

		public static void RegisterPrefab(string path, GameObject root)
		{
			foreach (GameObject go in Tree(root)) { go.inScene = false; objects.Remove(go); }
			prefabs[path] = root;
		}

		// One step: Start where it has not run yet, then FixedUpdate, then Update; Destroy takes effect at its end.
		public static void Step(int count = 1)
		{
			for (int n = 0; n < count; n++)
			{
				List<MonoBehaviour> list = Behaviours();
				StartPending(list);
				// Exactly one FixedUpdate per Update in each step; in Unity, FixedUpdate follows a
				// fixed timestep, so a frame may run it zero or several times.
				foreach (MonoBehaviour b in list) if (Live(b) && b.started) Call(b, "FixedUpdate");
				foreach (MonoBehaviour b in list) if (Live(b) && b.started) Call(b, "Update");
				foreach (Object o in pendingDestroy.ToList()) Remove(o);
				pendingDestroy.Clear();
			}
		}

		// As in a frame, the behaviours that have not started get their Start before the input reaches anything.
		static void StartPending(List<MonoBehaviour> list)
		{
			foreach (MonoBehaviour b in list) if (Live(b) && !b.started) { b.started = true; Call(b, "Start"); }
		}

		static List<MonoBehaviour> Behaviours() { return Active().SelectMany(go => go.components.OfType<MonoBehaviour>()).ToList(); }

		public static void Tap(GameObject go) { Press(go); Release(go); }
		public static void Press(GameObject go) { StartPending(Behaviours()); Send(go, "OnMouseDown"); }
		public static void Release(GameObject go) { StartPending(Behaviours()); Send(go, "OnMouseUp"); }
		public static void Key(KeyCode key, bool held) { if (held) keys.Add(key); else keys.Remove(key); }

		internal static List<GameObject> Active() { return objects.Where(go => go.activeInHierarchy).ToList(); }

		internal static GameObject Clone(GameObject source, Transform parent)
		{
			GameObject go = new GameObject(parent == null ? source.name + "(Clone)" : source.name);
			go.tag = source.tag;
			go.activeSelf = source.activeSelf;
			go.transform.position = source.transform.position;
			go.transform.localScale = source.transform.localScale;
			go.transform.localEulerAngles = source.transform.localEulerAngles;
			foreach (Component c in source.components.Where(c => !(c is Transform)))
			{
				// A shallow copy of every field, private and [NonSerialized] ones too, so arrays
				// are shared with the source; Unity's Instantiate copies only serialized fields
				// and gives the copy its own arrays.
				Component copy = (Component)c.CopyFields();
				copy.gameObject = go;
				if (copy is MonoBehaviour b) { b.awoken = false; b.started = false; }
				go.components.Add(copy);
			}
			go.transform.parent = parent;
			foreach (Transform child in source.transform.children) Clone(child.gameObject, go.transform);
			return go;
		}

		internal static void AwakeTree(GameObject go)
		{
			if (loading || !go.inScene || go.destroyed || !go.activeInHierarchy) return;
			foreach (MonoBehaviour b in go.components.OfType<MonoBehaviour>().ToList())
				if (!b.awoken) { b.awoken = true; Call(b, "Awake"); }
			foreach (Transform child in go.transform.children.ToList()) AwakeTree(child.gameObject);
		}

		private static bool Live(MonoBehaviour b) { return !b.destroyed && b.enabled && b.gameObject.inScene && !b.gameObject.destroyed && b.gameObject.activeInHierarchy; }

		private static IEnumerable<GameObject> Tree(GameObject go)
		{
			return new[] { go }.Concat(go.transform.children.SelectMany(c => Tree(c.gameObject)));
		}

		private static void Remove(Object o)
		{
			if (o is GameObject go)
			{
				go.transform.parent = null;
				foreach (GameObject g in Tree(go).ToList()) { g.destroyed = true; objects.Remove(g); }
			}
			else if (o is Component c)
			{
				c.destroyed = true;
				c.gameObject.components.Remove(c);
			}
		}

		private static void Send(GameObject go, string message)
		{
			if (!go.activeInHierarchy) return;
			foreach (MonoBehaviour b in go.components.OfType<MonoBehaviour>().ToList()) Call(b, message);
		}

		// Calls a Unity message, private ones and those of base classes too.
		private static void Call(MonoBehaviour b, string message)
		{
			Type type = b.GetType();
			if (!methods.TryGetValue((type, message), out MethodInfo m))
			{
				for (Type t = type; m == null && t != null; t = t.BaseType)
					m = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
				methods[(type, message)] = m;
			}
			if (m == null) return;
			try { m.Invoke(b, null); }
			catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
		}
	}
}

namespace UnityEngine.UI
{
	public class Text : Behaviour
	{
		public string text = string.Empty;
	}
}

namespace UnityEngine.Advertisements
{
	public enum ShowResult { Failed, Skipped, Finished }

	public class ShowOptions
	{
		public Action<ShowResult> resultCallback;
	}

	// There is no ad network here: no ad is ready unless a test's own call readies one with its result.
	public static class Advertisement
	{
		internal static ShowResult? ready;

		public static void Ready(ShowResult result) { ready = result; }
		public static bool IsReady(string placementId) { return ready != null; }

		public static void Show(string placementId, ShowOptions options)
		{
			if (ready == null) return;
			ShowResult result = ready.Value;
			ready = null;
			options.resultCallback?.Invoke(result);
		}
	}
}

namespace UnityEngine.SceneManagement
{
	// The ending scenes are not written: loading one records its name.
	public static class SceneManager
	{
		/// <summary>
		/// Only the name is recorded: the current objects stay and keep running, while Unity
		/// unloads them and loads the new scene.
		/// </summary>
		public static void LoadScene(string sceneName) { Engine.SceneName = sceneName; }
	}
}

// These exist only for the scripts' using lines.
namespace UnityEngine.Events { public delegate void UnityAction(); }
namespace UnityEngine.EventSystems { public interface IEventSystemHandler { } }
namespace UnityEngine.Audio { public class AudioMixer : Object { } }
