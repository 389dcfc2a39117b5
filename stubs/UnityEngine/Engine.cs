// Stand-in for Unity's player loop: scenes, frames, lifecycle calls, destruction, time, logging, Application and PlayerPrefs.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	// Non-Unity: the runtime the player and the tests drive.
	public static class Engine
	{
		public static Dictionary<string, Action> Scenes = new Dictionary<string, Action>();
		public static Action<string> Log = Console.WriteLine;

		internal static readonly List<GameObject> objects = new List<GameObject>();	// every live GameObject, in creation order
		internal static bool building;
		internal static double now;
		static readonly List<(Object obj, double at)> doomed = new List<(Object, double)>();
		static string pendingLevel;
		static MonoBehaviour drawingGUI;	// the behaviour whose OnGUI is running
		static HashSet<GameObject> drawnButtons = new HashSet<GameObject>();

		// The objects whose OnGUI drew a button in the last frame, and a tap the player made on one, taken by its next GUI.Button.
		public static HashSet<GameObject> GUIButtons { get; private set; } = new HashSet<GameObject>();
		public static GameObject GUITap;

		public static List<GameObject> Roots => objects.Where(g => !g.asset && g.transform.m_parent == null).ToList();

		public static GameObject Asset(GameObject go) { MarkAsset(go); return go; }
		internal static void MarkAsset(GameObject go)
		{
			go.asset = true;
			foreach (var k in go.transform.kids) MarkAsset(k.gameObject);
		}

		public static void LoadLevel(string name)
		{
			pendingLevel = null;
			if (!Scenes.ContainsKey(name))
			{
				Log("Level '" + name + "' (-1) couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			foreach (var root in Roots) if (!root.keep) Kill(root);
			Application.loadedLevel = Scenes.Keys.ToList().IndexOf(name);
			building = true;
			try { Scenes[name](); }
			finally { building = false; }
			foreach (var go in objects.ToArray())
				if (!go.asset && !go.destroyed && go.activeInHierarchy)
					foreach (var c in go.comps.ToArray())
						if (c is MonoBehaviour mb && !mb.destroyed && go.activeInHierarchy) Wake(mb);
		}

		public static void Frame(float dt)
		{
			Time.frameCount++;
			Time.deltaTime = dt;
			now += dt;
			var all = objects.Where(g => !g.asset).SelectMany(g => g.comps.OfType<MonoBehaviour>()).ToList();
			foreach (var mb in all)
				if (Running(mb) && !mb.started && mb.awoken) { mb.started = true; Call(mb, "Start"); }
			foreach (var mb in all)
				if (Running(mb) && mb.started) Call(mb, "Update");
			foreach (var mb in all)
				if (!mb.destroyed && mb.routines.Count > 0) mb.ResumeCoroutines();
			// OnGUI runs once per frame here, while Unity calls it several times a frame, once for
			// each GUI event.
			foreach (var mb in all)
				if (Running(mb) && mb.started) { drawingGUI = mb; Call(mb, "OnGUI"); }
			drawingGUI = null;
			GUIButtons = drawnButtons;
			drawnButtons = new HashSet<GameObject>();
			GUITap = null;
			for (int i = 0; i < doomed.Count; i++)
				if (doomed[i].at <= now + 1e-6) { var o = doomed[i].obj; doomed.RemoveAt(i--); Kill(o); }
			if (pendingLevel != null) LoadLevel(pendingLevel);
		}

		public static void Reset()
		{
			foreach (var go in objects.ToArray()) if (go.transform.m_parent == null) Kill(go);
			objects.Clear();
			doomed.Clear();
			pendingLevel = null;
			now = 0;
			Time.deltaTime = 0;
			Time.frameCount = 0;
			Application.loadedLevel = 0;
		}

		internal static void RequestLevel(string name) => pendingLevel = name;

		internal static bool GUIButton()
		{
			if (drawingGUI == null) return false;
			drawnButtons.Add(drawingGUI.gameObject);
			if (GUITap != drawingGUI.gameObject) return false;
			GUITap = null;
			return true;
		}

		static bool Running(MonoBehaviour mb) => !mb.destroyed && mb.m_enabled && mb.go.activeInHierarchy;

		internal static void ScheduleDestroy(Object obj, float t)
		{
			if (!Object.Dead(obj)) doomed.Add((obj, now + t));
		}

		// Destroys now: a GameObject with its children, or a single component.
		internal static void Kill(Object obj)
		{
			// Destroying a Transform silently does nothing here, while Unity refuses it and logs
			// an error.
			if (Object.Dead(obj) || obj is Transform) return;
			if (obj is GameObject go)
			{
				foreach (var k in go.transform.kids.ToArray()) Kill(k.gameObject);
				foreach (var c in go.comps.ToArray()) Kill(c);
				go.transform.destroyed = true;
				go.transform.m_parent?.kids.Remove(go.transform);
				objects.Remove(go);
			}
			else if (obj is Component c)
			{
				if (c is MonoBehaviour mb)
				{
					mb.StopAllCoroutines();
					if (mb.onEnabled) { mb.onEnabled = false; Call(mb, "OnDisable"); }
					if (mb.awoken) Call(mb, "OnDestroy");
				}
				c.go.comps.Remove(c);
			}
			obj.destroyed = true;
		}

		// Lifecycle: Awake once, OnEnable on each activation, OnDisable on each deactivation.
		internal static void ActiveChanged(GameObject go)
		{
			if (go.activeInHierarchy) Activate(go);
			else Deactivate(go);
		}

		internal static void Activate(GameObject go)
		{
			if (building || go.asset) return;
			foreach (var c in go.comps.ToArray())
			{
				if (!go.activeInHierarchy) return;
				if (c is MonoBehaviour mb && !mb.destroyed) Wake(mb);
			}
			foreach (var k in go.transform.kids.ToArray())
				if (k.gameObject.self && go.activeInHierarchy) Activate(k.gameObject);
		}

		static void Deactivate(GameObject go)
		{
			foreach (var c in go.comps.ToArray())
				if (c is MonoBehaviour mb)
				{
					mb.StopAllCoroutines();
					if (mb.onEnabled) { mb.onEnabled = false; Call(mb, "OnDisable"); }
				}
			foreach (var k in go.transform.kids.ToArray())
				if (k.gameObject.self) Deactivate(k.gameObject);
		}

		internal static void Wake(MonoBehaviour mb)
		{
			if (!mb.awoken) { mb.awoken = true; Call(mb, "Awake"); }
			if (mb.m_enabled && !mb.onEnabled && !mb.destroyed && mb.go.activeInHierarchy) { mb.onEnabled = true; Call(mb, "OnEnable"); }
		}

		internal static void EnabledChanged(MonoBehaviour mb)
		{
			if (mb.destroyed || mb.go.asset || !mb.awoken || !mb.go.activeInHierarchy) return;
			if (mb.m_enabled && !mb.onEnabled) { mb.onEnabled = true; Call(mb, "OnEnable"); }
			else if (!mb.m_enabled && mb.onEnabled) { mb.onEnabled = false; Call(mb, "OnDisable"); }
		}

		// Script methods by name, any access, declared on the class or its bases (found once per type).
		static readonly Dictionary<(Type, string, int, Type), MethodInfo> methods = new Dictionary<(Type, string, int, Type), MethodInfo>();
		const BindingFlags Any = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		internal static MethodInfo Method(Type type, string name, int parameters, Type arg = null)
		{
			var key = (type, name, parameters, arg);
			if (methods.TryGetValue(key, out var found)) return found;
			for (Type t = type; found == null && t != typeof(MonoBehaviour) && t != null; t = t.BaseType)
				found = t.GetMethods(Any).FirstOrDefault(m => m.Name == name && m.GetParameters().Length == parameters
					&& (arg == null || m.GetParameters()[0].ParameterType.IsAssignableFrom(arg)));
			return methods[key] = found;
		}

		internal static void Call(MonoBehaviour mb, string name)
		{
			var m = Method(mb.GetType(), name, 0);
			if (m != null) Call(mb, m, null);
		}

		internal static void Call(MonoBehaviour mb, MethodInfo m, object[] args)
		{
			try { m.Invoke(mb, args); }
			catch (Exception e) { LogException(e); }
		}

		internal static void LogException(Exception e)
		{
			if (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
			var frames = (e.StackTrace ?? "").Split('\n').Where(l => !l.Contains(" System.Reflection."));
			Log(e.GetType().Name + ": " + e.Message + "\n" + string.Join("\n", frames));
		}
	}

	public static class Time
	{
		/// <summary>
		/// deltaTime and time come only from the values passed to Engine.Frame, not from the real
		/// clock as in Unity.
		/// </summary>
		public static float deltaTime { get; internal set; }
		public static float time => (float)Engine.now;
		public static int frameCount { get; internal set; }
	}

	public static class Debug
	{
		public static void Log(object message) => Engine.Log(message == null ? "Null" : message.ToString());
	}

	public static class Application
	{
		public static int loadedLevel { get; internal set; }
		public static void LoadLevel(string name) => Engine.RequestLevel(name);
		/// <summary>
		/// Only logs the address; Unity opens it in the device's browser.
		/// </summary>
		public static void OpenURL(string url) => Engine.Log("OpenURL: " + url);
	}

	// Kept in memory for the run. Keys() and Value() are not Unity's: they let the player list what is stored.
	public static class PlayerPrefs
	{
		static readonly Dictionary<string, object> data = new Dictionary<string, object>();
		public static int GetInt(string key, int defaultValue = 0) => data.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
		public static void SetInt(string key, int value) => data[key] = value;
		public static string GetString(string key, string defaultValue = "") => data.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
		public static void SetString(string key, string value) => data[key] = value;
		public static void DeleteKey(string key) => data.Remove(key);
		public static void DeleteAll() => data.Clear();
		public static IEnumerable<string> Keys() => data.Keys.ToList();
		public static object Value(string key) => data.TryGetValue(key, out var v) ? v : null;
	}
}
