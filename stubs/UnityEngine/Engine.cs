// Stand-in for the Unity engine's player loop, scenes, time, input, logging and PlayerPrefs, which cannot be
// had here. Plain replacement: EngineHost (internal, for the start in example/ and the tests) runs the frames
// that Unity would run; the public classes below keep only the members that src/ calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("Example")]
[assembly: InternalsVisibleTo("Tests")]

namespace UnityEngine
{
	internal static class EngineHost
	{
		/// <summary>
		/// Every frame lasts exactly this long in unscaled time, unlike Unity, whose frame times
		/// vary with the device; one second of Run is 50 frames.
		/// </summary>
		public const float FrameTime = 0.02f;

		static long nextId;
		static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<Component> pendingWake = new List<Component>();
		static readonly List<Coroutine> routines = new List<Coroutine>();
		static readonly List<KeyValuePair<Object, double>> destroyQueue = new List<KeyValuePair<Object, double>>();
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static readonly Dictionary<Tuple<Type, string, bool>, MethodInfo> methods = new Dictionary<Tuple<Type, string, bool>, MethodInfo>();
		static bool building;
		static string pendingScene;
		static readonly List<AsyncOperation> pendingOps = new List<AsyncOperation>();

		internal static double time, unscaledTime, timeSinceLevelLoad;
		internal static float timeScale = 1f, deltaTime, unscaledDeltaTime;
		internal static int frame;
		internal static List<Touch> touches = new List<Touch>(), nextTouches = new List<Touch>();
		internal static HashSet<KeyCode> keys = new HashSet<KeyCode>(), nextKeys = new HashSet<KeyCode>();

		public static bool QuitRequested;
		public static bool Echo = true;
		public static readonly List<string> Printed = new List<string>();
		public static readonly List<Exception> Errors = new List<Exception>();
		public static string DataFolder = Environment.GetEnvironmentVariable("SURVIVE_DATA") is string d && d.Length > 0
			? d : Path.Combine(Directory.GetCurrentDirectory(), "survive-data");

		internal static long NextId() { return ++nextId; }

		public static void Print(string line) {
			Printed.Add(line);
			if (Echo) Console.WriteLine(line);
		}

		// ---- the start's and the tests' side ----

		public static void Reset(string dataFolder) {
			foreach (GameObject go in objects.ToArray()) if (go.transform.parent == null) DestroyNow(go);
			objects.Clear(); pendingWake.Clear(); routines.Clear(); destroyQueue.Clear(); scenes.Clear(); pendingOps.Clear();
			pendingScene = null; building = false;
			time = unscaledTime = timeSinceLevelLoad = 0; timeScale = 1f; deltaTime = unscaledDeltaTime = 0; frame = 0;
			touches.Clear(); nextTouches.Clear(); keys.Clear(); nextKeys.Clear();
			QuitRequested = false; Printed.Clear(); Errors.Clear();
			Random.rng = new System.Random(0);
			AudioListener.volume = 1f;
			DataFolder = dataFolder;
			PlayerPrefs.Reload();
			Physics2D.Reset();
			GUI.Reset();
			GoogleMobileAds.Api.AdMobClock.Reset();
			GooglePlayGames.PlayGamesPlatform.Reset();
		}

		public static void RegisterScene(string name, Action build) { scenes[name] = build; }

		public static void LoadScene(string name) { pendingScene = name; LoadPending(); }

		public static GameObject NewPrefab(string name) {
			GameObject go = new GameObject(name);
			MarkPrefab(go);
			return go;
		}

		public static void Touch(int fingerId, Vector2 position, TouchPhase phase) {
			Touch t = new Touch();
			t.fingerId = fingerId; t.position = position; t.phase = phase;
			nextTouches.Add(t);
		}

		public static void KeyDown(KeyCode key) { nextKeys.Add(key); }

		public static void Run(float seconds) {
			int frames = (int)Math.Round(seconds / FrameTime);
			for (int i = 0; i < frames && !QuitRequested; i++) Step();
		}

		public static bool RunUntil(Func<bool> condition, float maxSeconds) {
			double end = unscaledTime + maxSeconds;
			while (!condition()) {
				if (unscaledTime >= end || QuitRequested) return false;
				Step();
			}
			return true;
		}

		public static void Step() {
			frame++;
			unscaledDeltaTime = FrameTime;
			unscaledTime += FrameTime;
			deltaTime = FrameTime * timeScale;
			time += deltaTime;
			timeSinceLevelLoad += deltaTime;
			List<Touch> t = touches; touches = nextTouches; nextTouches = t; nextTouches.Clear();
			HashSet<KeyCode> k = keys; keys = nextKeys; nextKeys = k; nextKeys.Clear();

			List<MonoBehaviour> scripts = new List<MonoBehaviour>();
			List<Animator> animators = new List<Animator>();
			foreach (GameObject go in objects.ToArray())
				if (go.activeInHierarchy)
					foreach (Component c in go.components) {
						if (c is MonoBehaviour) scripts.Add((MonoBehaviour)c);
						else if (c is Animator) animators.Add((Animator)c);
					}
			foreach (MonoBehaviour mb in scripts)
				if (mb.Alive && mb.awoken && mb.enabled && !mb.started) {
					mb.started = true;
					Call(mb, "Start", null);
				}
			// FixedUpdate runs once per frame while time runs, unlike Unity, which runs it zero or
			// more times per frame on its own fixed timestep.
			if (timeScale > 0) Each(scripts, "FixedUpdate");
			Each(scripts, "Update");
			ResumeRoutines();
			foreach (Animator a in animators) if (a.Alive && a.enabled) a.Tick(deltaTime);
			Physics2D.Step();
			GUI.BeginFrame();
			Each(scripts, "OnGUI");
			GUI.EndFrame();
			GoogleMobileAds.Api.AdMobClock.Tick((float)unscaledTime);
			ProcessDestroys();
			LoadPending();
		}

		static void Each(List<MonoBehaviour> scripts, string method) {
			foreach (MonoBehaviour mb in scripts)
				if (mb.started && mb.Alive && mb.enabled) Call(mb, method, null);
		}

		// ---- objects ----

		internal static void Register(GameObject go) { objects.Add(go); }

		internal static List<GameObject> SceneObjects() { return objects; }

		internal static void MarkPrefab(GameObject go) {
			go.prefab = true;
			objects.Remove(go);
			pendingWake.RemoveAll(c => c.gameObject == go);
			foreach (Transform child in go.transform.children) MarkPrefab(child.gameObject);
		}

		internal static void Wake(Component c) {
			if (c.gameObject.prefab) return;
			if (building) pendingWake.Add(c);
			else if (c.gameObject.activeInHierarchy) Awaken(c);
		}

		static void Awaken(Component c) {
			if (c.awoken || c.destroyed) return;
			c.awoken = true;
			Call(c, "Awake", null);
			Behaviour b = c as Behaviour;
			if (c.destroyed || (b != null && !b.enabled) || !c.Alive) return;
			Call(c, "OnEnable", null);
			c.EngineEnable();
		}

		static void Subtree(GameObject go, List<GameObject> into) {
			into.Add(go);
			foreach (Transform child in go.transform.children)
				if (child.gameObject.activeSelf) Subtree(child.gameObject, into);
		}

		internal static void Activated(GameObject go) {
			List<GameObject> tree = new List<GameObject>();
			Subtree(go, tree);
			foreach (GameObject g in tree)
				foreach (Component c in g.components.ToArray()) {
					if (!c.awoken) { if (building) pendingWake.Add(c); else Awaken(c); }
					else if (!(c is Behaviour) || ((Behaviour)c).enabled) {
						Call(c, "OnEnable", null);
						c.EngineEnable();
					}
				}
		}

		internal static void Deactivated(GameObject go) {
			List<GameObject> tree = new List<GameObject>();
			Subtree(go, tree);
			foreach (GameObject g in tree)
				foreach (Component c in g.components.ToArray())
					if (c.awoken && (!(c is Behaviour) || ((Behaviour)c).enabled)) Call(c, "OnDisable", null);
			foreach (Coroutine r in routines)
				if (!r.done && !r.owner.Alive) r.done = true;
		}

		internal static void ScheduleDestroy(Object obj, float t) {
			destroyQueue.Add(new KeyValuePair<Object, double>(obj, t > 0 ? time + t : -1));
		}

		static void ProcessDestroys() {
			List<KeyValuePair<Object, double>> due = destroyQueue.FindAll(p => p.Value <= time);
			destroyQueue.RemoveAll(p => p.Value <= time);
			foreach (KeyValuePair<Object, double> p in due) DestroyNow(p.Key);
		}

		internal static void DestroyNow(Object obj) {
			if (obj.destroyed) return;
			GameObject go = obj as GameObject;
			if (go != null) {
				bool active = go.activeInHierarchy && !go.prefab;
				foreach (Transform child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
				foreach (Component c in go.components.ToArray()) DestroyComponent(c, active);
				go.destroyed = true;
				objects.Remove(go);
				if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
				return;
			}
			Component comp = obj as Component;
			if (comp != null) {
				if (comp is Transform) return;
				DestroyComponent(comp, comp.Alive);
				comp.gameObject.components.Remove(comp);
				return;
			}
			obj.destroyed = true;
		}

		static void DestroyComponent(Component c, bool active) {
			if (c.destroyed) return;
			if (c.awoken && active && (!(c is Behaviour) || ((Behaviour)c).enabled)) Call(c, "OnDisable", null);
			if (c.awoken) Call(c, "OnDestroy", null);
			c.destroyed = true;
			foreach (Coroutine r in routines) if (r.owner == c) r.done = true;
		}

		// ---- Instantiate ----

		internal static Object Clone(Object original, Vector3? position, Quaternion? rotation) {
			GameObject source = original as GameObject ?? ((Component)original).gameObject;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
			GameObject copy = CopyTree(source, null, map, pairs);
			copy.name = source.name + "(Clone)";
			foreach (KeyValuePair<Component, Component> p in pairs) CopyFields(p.Key, p.Value, map);
			if (position.HasValue) copy.transform.position = position.Value;
			if (rotation.HasValue) copy.transform.rotation = rotation.Value;
			foreach (KeyValuePair<Component, Component> p in pairs) Wake(p.Value);
			return map[original];
		}

		static GameObject CopyTree(GameObject source, Transform parent, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs) {
			GameObject copy = new GameObject(source.name, source.transform is RectTransform ? new[] { typeof(RectTransform) } : new Type[0]);
			copy.tag = source.tag;
			copy.layer = source.layer;
			copy.activeSelfFlag = source.activeSelf;
			Transform st = source.transform, ct = copy.transform;
			if (parent != null) { parent.children.Add(ct); ct.parentTransform = parent; }
			ct.localPos = st.localPos; ct.localRot = st.localRot; ct.localScale = st.localScale;
			if (st is RectTransform) ((RectTransform)ct).sizeDelta = ((RectTransform)st).sizeDelta;
			map[source] = copy;
			map[st] = ct;
			pairs.Add(new KeyValuePair<Component, Component>(st, ct));
			foreach (Component c in source.components) {
				if (c is Transform || c.destroyed) continue;
				Component n = (Component)Activator.CreateInstance(c.GetType(), true);
				n.gameObject = copy;
				copy.components.Add(n);
				map[c] = n;
				pairs.Add(new KeyValuePair<Component, Component>(c, n));
			}
			foreach (Transform child in st.children) CopyTree(child.gameObject, ct, map, pairs);
			return copy;
		}

		static void CopyFields(Component source, Component target, Dictionary<Object, Object> map) {
			if (source is Transform) return;
			if (source is Behaviour) ((Behaviour)target).enabled = ((Behaviour)source).enabled;
			bool engine = source.GetType().Assembly == typeof(EngineHost).Assembly;
			for (Type t = source.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (!engine && (f.IsInitOnly || f.IsNotSerialized || (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null))) continue;
					object value = f.GetValue(source);
					if (engine) { f.SetValue(target, value); continue; }
					if (Serialized(f.FieldType)) f.SetValue(target, Remap(value, f.FieldType, map));
				}
		}

		static bool Serialized(Type t) {
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			if (t.IsArray) return Serialized(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serialized(t.GetGenericArguments()[0]);
			return t.IsValueType && t.Namespace == "UnityEngine";
		}

		static object Remap(object value, Type type, Dictionary<Object, Object> map) {
			Object o = value as Object;
			if (o != null) return map.ContainsKey(o) ? map[o] : o;
			IList list = value as IList;
			if (list == null) return value;
			IList copy = type.IsArray ? (IList)Array.CreateInstance(type.GetElementType(), list.Count) : (IList)Activator.CreateInstance(type);
			Type element = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
			for (int i = 0; i < list.Count; i++) {
				object v = Remap(list[i], element, map);
				if (type.IsArray) copy[i] = v; else copy.Add(v);
			}
			return copy;
		}

		// ---- messages and life cycle calls ----

		internal static bool Call(Component c, string name, object arg) {
			MethodInfo m = Find(c.GetType(), name, arg != null);
			if (m == null) return false;
			object[] args = null;
			ParameterInfo[] ps = m.GetParameters();
			if (ps.Length == 1) {
				object a = arg;
				Type pt = ps[0].ParameterType;
				if (a != null && !pt.IsInstanceOfType(a) && a is IConvertible && pt.IsPrimitive) a = Convert.ChangeType(a, pt);
				args = new[] { a };
			}
			try {
				object result = m.Invoke(c, args);
				if (name == "Start" && result is IEnumerator && c is MonoBehaviour) ((MonoBehaviour)c).StartCoroutine((IEnumerator)result);
			} catch (TargetInvocationException e) {
				Report(e.InnerException ?? e, c.GetType().Name + "." + name);
			}
			return true;
		}

		// a script's exception is logged and the frame goes on, as in Unity
		static void Report(Exception e, string where) {
			Errors.Add(e);
			Debug.LogError(e.GetType().Name + ": " + e.Message + " (" + where + ")\n" + e.StackTrace);
		}

		static MethodInfo Find(Type type, string name, bool withArg) {
			Tuple<Type, string, bool> key = Tuple.Create(type, name, withArg);
			MethodInfo found;
			if (methods.TryGetValue(key, out found)) return found;
			for (Type t = type; t != null && found == null && t.Assembly != typeof(EngineHost).Assembly; t = t.BaseType) {
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (m.Name != name || m.GetParameters().Length > 1) continue;
					if (found == null || (m.GetParameters().Length == 1) == withArg) found = m;
				}
			}
			methods[key] = found;
			return found;
		}

		// ---- coroutines ----

		internal static void StartRoutine(Coroutine c) {
			routines.Add(c);
			Advance(c);
		}

		static void Advance(Coroutine c) {
			c.advancedFrame = frame;
			c.resumeAt = -1;
			c.waitFor = null;
			while (c.stack.Count > 0) {
				IEnumerator top = c.stack.Peek();
				bool moved;
				try {
					moved = top.MoveNext();
				} catch (Exception e) {
					Report(e, "coroutine of " + c.owner.GetType().Name);
					c.done = true;
					return;
				}
				if (!moved) { c.stack.Pop(); continue; }
				object current = top.Current;
				if (current is WaitForSeconds) { c.resumeAt = time + ((WaitForSeconds)current).seconds; return; }
				if (current is Coroutine) { c.waitFor = (Coroutine)current; return; }
				if (current is IEnumerator) { c.stack.Push((IEnumerator)current); continue; }
				// Any other yielded value resumes the routine in the next frame, an AsyncOperation
				// included, unlike Unity, which waits for such an operation to finish.
				return;
			}
			c.done = true;
		}

		static void ResumeRoutines() {
			foreach (Coroutine c in routines.ToArray()) {
				if (!c.done && (c.owner.destroyed || !c.owner.Alive)) c.done = true;
				if (c.done) continue;
				if (c.advancedFrame == frame) continue;
				if (c.waitFor != null && !c.waitFor.done) continue;
				if (c.resumeAt >= 0 && time < c.resumeAt) continue;
				Advance(c);
			}
			routines.RemoveAll(c => c.done);
		}

		// ---- scenes ----

		internal static AsyncOperation RequestLoad(string name) {
			pendingScene = name;
			AsyncOperation op = new AsyncOperation();
			pendingOps.Add(op);
			return op;
		}

		static void LoadPending() {
			if (pendingScene == null) return;
			string name = pendingScene;
			pendingScene = null;
			if (!scenes.ContainsKey(name)) {
				Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			foreach (GameObject go in objects.ToArray())
				if (go.transform.parent == null && !go.kept) DestroyNow(go);
			timeSinceLevelLoad = 0;
			Debug.Log("== scene " + name + " ==");
			building = true;
			try {
				scenes[name]();
			} finally {
				building = false;
			}
			List<Component> wake = new List<Component>(pendingWake);
			pendingWake.Clear();
			foreach (Component c in wake) if (c.gameObject.activeInHierarchy) Awaken(c);
			ProcessDestroys();
			foreach (AsyncOperation op in pendingOps) op.done = true;
			pendingOps.Clear();
		}
	}

	public class AsyncOperation : YieldInstruction
	{
		internal bool done;
		public bool isDone { get { return done; } }
		/// <summary>
		/// Stays at a fixed 0.9 until the load is done, where Unity's progress climbs from 0.
		/// </summary>
		public float progress { get { return done ? 1f : 0.9f; } }
	}

	public static class Time
	{
		public static float time { get { return (float)EngineHost.time; } }
		public static float deltaTime { get { return EngineHost.deltaTime; } }
		public static float unscaledTime { get { return (float)EngineHost.unscaledTime; } }
		public static float unscaledDeltaTime { get { return EngineHost.unscaledDeltaTime; } }
		public static float timeSinceLevelLoad { get { return (float)EngineHost.timeSinceLevelLoad; } }
		public static float timeScale {
			get { return EngineHost.timeScale; }
			set { EngineHost.timeScale = Math.Max(0f, value); }
		}
	}

	public static class Debug
	{
		public static void Log(object message) {
			EngineHost.Print(string.Format("[{0,8:F2}] {1}", EngineHost.unscaledTime, message));
		}

		public static void LogError(object message) {
			EngineHost.Print(string.Format("[{0,8:F2}] ERROR {1}", EngineHost.unscaledTime, message));
		}
	}

	public enum RuntimePlatform { WindowsEditor, Android, IPhonePlayer }

	public static class Application
	{
		internal static string DataFolder { get { return EngineHost.DataFolder; } }

		/// <summary>
		/// Always Android in this stub, unlike Unity, which reports the platform the player runs
		/// on.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }

		[Obsolete("Use SceneManager.LoadScene")]
		public static void LoadLevel(string name) { EngineHost.RequestLoad(name); }

		[Obsolete("Use SceneManager.LoadSceneAsync")]
		public static AsyncOperation LoadLevelAsync(string name) { return EngineHost.RequestLoad(name); }

		/// <summary>
		/// Only logs the address; Unity opens it in the browser.
		/// </summary>
		public static void OpenURL(string url) { Debug.Log("Open URL " + url); }

		/// <summary>
		/// Sets a flag that stops Run and RunUntil instead of ending the process as Unity's player
		/// does.
		/// </summary>
		public static void Quit() {
			Debug.Log("Application.Quit");
			PlayerPrefs.Save();
			EngineHost.QuitRequested = true;
		}
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	public static class Screen
	{
		/// <summary>
		/// The screen size is fixed at 1280 by 800 here, unlike Unity, which reports the device's
		/// resolution.
		/// </summary>
		public static int width { get { return 1280; } }
		public static int height { get { return 800; } }
		public static int sleepTimeout { get; set; }
	}

	public static class Handheld
	{
		/// <summary>
		/// Only logs here; Unity vibrates the device.
		/// </summary>
		public static void Vibrate() { Debug.Log("Handheld.Vibrate"); }
	}

	public enum KeyCode { None, Escape }

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public TouchPhase phase { get; set; }
	}

	public static class Input
	{
		public static int touchCount { get { return EngineHost.touches.Count; } }
		public static Touch GetTouch(int index) { return EngineHost.touches[index]; }
		public static Touch[] touches { get { return EngineHost.touches.ToArray(); } }
		public static bool GetKey(KeyCode key) { return EngineHost.keys.Contains(key); }
		/// <summary>
		/// Gives the same answer as GetKey here. Step swaps in a fresh key set every frame, so a
		/// key fed by KeyDown is down for one frame only. Unity's GetKeyDown is true only in the
		/// frame a held key went down.
		/// </summary>
		public static bool GetKeyDown(KeyCode key) { return EngineHost.keys.Contains(key); }
	}

	public static class PlayerPrefs
	{
		static Dictionary<string, string> values;

		/// <summary>
		/// PlayerPrefs live in a text file under the data folder instead of the platform's own
		/// store. Each line holds an escaped key and value, separated by a tab.
		/// </summary>
		static string FilePath { get { return Path.Combine(EngineHost.DataFolder, "PlayerPrefs.txt"); } }

		internal static void Reload() { values = null; }

		static Dictionary<string, string> Values {
			get {
				if (values != null) return values;
				values = new Dictionary<string, string>();
				if (File.Exists(FilePath))
					foreach (string line in File.ReadAllLines(FilePath)) {
						int tab = line.IndexOf('\t');
						if (tab > 0) values[Uri.UnescapeDataString(line.Substring(0, tab))] = Uri.UnescapeDataString(line.Substring(tab + 1));
					}
				return values;
			}
		}

		public static int GetInt(string key, int defaultValue) {
			string v;
			int i;
			return Values.TryGetValue("i:" + key, out v) && int.TryParse(v, out i) ? i : defaultValue;
		}

		public static void SetInt(string key, int value) { Values["i:" + key] = value.ToString(); }

		public static string GetString(string key, string defaultValue) {
			string v;
			return Values.TryGetValue("s:" + key, out v) ? v : defaultValue;
		}

		public static void SetString(string key, string value) { Values["s:" + key] = value; }

		public static void Save() {
			Directory.CreateDirectory(EngineHost.DataFolder);
			List<string> lines = new List<string>();
			foreach (KeyValuePair<string, string> p in Values)
				lines.Add(Uri.EscapeDataString(p.Key) + "\t" + Uri.EscapeDataString(p.Value ?? string.Empty));
			File.WriteAllLines(FilePath, lines);
		}
	}
}
