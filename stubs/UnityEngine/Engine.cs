// A plain stand-in for the Unity engine's runtime, written for this project so that the game
// scripts compile and run without Unity: objects, messages, frames, coroutines, scenes and the
// services the scripts call. It renders nothing; the host prints what would be on screen.
// It is written from the scripts' calls, not from the engine's own source.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Globalization;
using System.Reflection;

namespace UnityEngine {

	/// <summary>
	/// The stand-in's runtime and the surface the host and the tests drive it through: scenes,
	/// prefabs, resources, frames, input, screen, platform, records and prefs.
	/// </summary>
	public static class Engine {
		/// <summary>The fixed physics step in seconds of scaled time.</summary>
		internal const float FixedStep = 0.02f;

		// Live scene objects (DontDestroyOnLoad ones included), in creation order.
		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<GameObject> prefabs = new List<GameObject>();
		static Dictionary<string, Action> builders = new Dictionary<string, Action>();
		internal static Dictionary<string, Object> resources = new Dictionary<string, Object>();
		static Dictionary<string, Object> loadedFiles = new Dictionary<string, Object>();

		// Awake deferred while a scene builder runs.
		internal static bool building;
		internal static List<Component> pendingAwake = new List<Component>();

		// Destroy requests: the object and the scaled time it is due at.
		internal static List<KeyValuePair<Object, double>> pendingDestroy = new List<KeyValuePair<Object, double>>();
		internal static List<Coroutine> coroutines = new List<Coroutine>();
		static string pendingScene;

		internal static int frameCount;
		internal static double time;
		internal static float deltaTime;
		internal static float timeScale = 1;
		static double fixedAccumulator;

		internal const int screenWidth = 1024;
		internal const int screenHeight = 768;
		internal static RuntimePlatform platform = RuntimePlatform.WindowsPlayer;

		// Input as set by the host, and as seen by the scripts in the current frame.
		internal static Vector3 mouse;
		static bool[] buttonsWanted = new bool[3];
		internal static bool[] buttons = new bool[3];
		internal static bool[] buttonsBefore = new bool[3];
		static Touch[] touchesWanted = new Touch[0];
		internal static Touch[] touches = new Touch[0];

		internal static Dictionary<string, object> prefs = new Dictionary<string, object>();

		public static List<string> ScenesLoaded = new List<string>();
		public static List<string> Sounds = new List<string>();
		public static List<string> Urls = new List<string>();
		public static List<string> Screenshots = new List<string>();
		public static List<string> Logs = new List<string>();

		/// <summary>The scene loaded last (null before any).</summary>
		public static string CurrentScene { get; private set; }

		/// <summary>Folder searched by Resources.Load for placeholder images.</summary>
		public static string ResourcesFolder { get; set; } = "Resources";

		/// <summary>
		/// Forgets everything: objects, prefabs, resources, scene builders, prefs, time, input,
		/// records, screen size and platform.
		/// </summary>
		public static void Reset() {
			// Marked removed, so statics that still point at them (a script's instance) read null.
			foreach (GameObject go in objects.Concat(prefabs)) {
				go.removed = true;
				foreach (Component c in go.components) {
					c.removed = true;
				}
			}
			objects.Clear();
			prefabs.Clear();
			builders.Clear();
			resources.Clear();
			loadedFiles.Clear();
			building = false;
			pendingAwake.Clear();
			pendingDestroy.Clear();
			coroutines.Clear();
			pendingScene = null;
			CurrentScene = null;
			frameCount = 0;
			time = 0;
			deltaTime = 0;
			timeScale = 1;
			fixedAccumulator = 0;
			platform = RuntimePlatform.WindowsPlayer;
			mouse = Vector3.zero;
			buttonsWanted = new bool[3];
			buttons = new bool[3];
			buttonsBefore = new bool[3];
			touchesWanted = new Touch[0];
			touches = new Touch[0];
			prefs.Clear();
			ScenesLoaded.Clear();
			Sounds.Clear();
			Urls.Clear();
			Screenshots.Clear();
			Logs.Clear();
			Random.source = new System.Random(0);
			Shader.found.Clear();
		}

		/// <summary>Registers the builder that makes the scene called name.</summary>
		public static void RegisterScene(string name, Action build) {
			builders[name] = build;
		}

		/// <summary>
		/// Loads a scene now: destroys every scene object except DontDestroyOnLoad ones, runs the
		/// builder, then Awake for everything the builder made.
		/// </summary>
		public static void LoadScene(string name) {
			Action build;
			pendingScene = null;
			if (!builders.TryGetValue(name, out build)) {
				throw new ArgumentException("No scene registered as " + name);
			}
			foreach (GameObject go in objects.ToArray()) {
				if (!go.removed && !Root(go).keepOnLoad) {
					Remove(go);
				}
			}
			CurrentScene = name;
			ScenesLoaded.Add(name);
			building = true;
			try {
				build();
			} finally {
				building = false;
			}
			List<Component> awake = new List<Component>(pendingAwake);
			pendingAwake.Clear();
			foreach (Component c in awake) {
				if (!c.removed && !c.gameObject.prefab && c.gameObject.ActiveInHierarchy) {
					Awake(c);
				}
			}
		}

		/// <summary>Makes go and its children an asset: out of the scene, usable by Instantiate.</summary>
		public static GameObject MakePrefab(GameObject go) {
			foreach (GameObject g in go.Hierarchy()) {
				g.prefab = true;
				objects.Remove(g);
				if (!prefabs.Contains(g)) {
					prefabs.Add(g);
				}
				pendingAwake.RemoveAll(c => c.gameObject == (object)g);
			}
			return go;
		}

		/// <summary>Resources.Load(path) returns asset.</summary>
		public static void RegisterResource(string path, Object asset) {
			resources[path] = asset;
		}

		/// <summary>Live scene objects, DontDestroyOnLoad ones included, active or not.</summary>
		public static IEnumerable<GameObject> SceneObjects {
			get { return objects.FindAll(g => !g.removed); }
		}

		public static RuntimePlatform Platform {
			get { return platform; }
			set { platform = value; }
		}

		public static void SetMouse(Vector3 screenPosition) {
			mouse = screenPosition;
		}

		/// <summary>Holds or releases a mouse button from the next frame on.</summary>
		public static void SetButton(int button, bool held) {
			buttonsWanted[button] = held;
		}

		/// <summary>Touches seen by the next frame only.</summary>
		public static void SetTouches(params Touch[] list) {
			touchesWanted = list ?? new Touch[0];
		}

		/// <summary>Runs frames of 1/60 s until seconds have passed.</summary>
		public static void Run(float seconds) {
			double done = 0;
			while (done < seconds - 1e-6) {
				Frame(1f / 60);
				done += 1.0 / 60;
			}
		}

		/// <summary>
		/// One frame of dt unscaled seconds: Start for new behaviours, fixed steps (FixedUpdate then
		/// physics), Update, coroutines, LateUpdate, due destroys, then a pending scene load.
		/// </summary>
		public static void Frame(float dt) {
			frameCount++;
			for (int i = 0; i < buttons.Length; i++) {
				buttonsBefore[i] = buttons[i];
				buttons[i] = buttonsWanted[i];
			}
			touches = touchesWanted;
			touchesWanted = new Touch[0];
			DestroyDue();
			float scaled = dt * timeScale;
			time += scaled;
			deltaTime = scaled;

			List<Component> all = LiveComponents();
			foreach (Component c in all) {
				if (!c.awoken && Live(c)) {
					Awake(c);
				}
			}
			foreach (Component c in all) {
				MonoBehaviour b = c as MonoBehaviour;
				if (b != null && !b.started && b.awoken && b.enabled && Live(b)) {
					b.started = true;
					Call(b, "Start", null);
				}
			}

			fixedAccumulator += scaled;
			while (timeScale > 0 && fixedAccumulator >= FixedStep - 1e-6) {
				fixedAccumulator -= FixedStep;
				deltaTime = FixedStep;
				CallAll("FixedUpdate");
				Physics.Step(FixedStep);
			}

			deltaTime = scaled;
			CallAll("Update");
			foreach (Component c in LiveComponents()) {
				if (Live(c) && !(c is MonoBehaviour)) {
					c.EngineUpdate(scaled);
				}
			}
			RunCoroutines();
			CallAll("LateUpdate");

			DestroyDue();
			if (pendingScene != null) {
				LoadScene(pendingScene);
			}
		}

		/// <summary>
		/// Removes what is due. Also run at the start of a frame, for destroys asked between
		/// frames (a scene load's Awake), so that those objects get no Start.
		/// </summary>
		static void DestroyDue() {
			foreach (KeyValuePair<Object, double> due in pendingDestroy.ToArray()) {
				if (due.Value <= time + 1e-6) {
					pendingDestroy.Remove(due);
					DestroyNow(due.Key);
				}
			}
		}

		/// <summary>Asks for a scene load at the end of the frame.</summary>
		internal static void RequestScene(string name) {
			pendingScene = name;
		}

		/// <summary>Components on live, active, scene objects.</summary>
		internal static IEnumerable<T> Live<T>() where T : Component {
			return LiveComponents().OfType<T>().Where(c => !c.removed).ToList();
		}

		/// <summary>
		/// Sends message to every MonoBehaviour on go, enabled or not; the method gets arg when it
		/// takes a parameter.
		/// </summary>
		internal static void Send(GameObject go, string message, object arg) {
			foreach (Component c in go.components.ToArray()) {
				if (c is MonoBehaviour && !c.removed) {
					Call(c, message, arg);
				}
			}
		}

		static bool Live(Component c) {
			return !c.removed && !c.gameObject.removed && !c.gameObject.prefab && c.gameObject.ActiveInHierarchy;
		}

		static List<Component> LiveComponents() {
			List<Component> all = new List<Component>();
			foreach (GameObject go in objects) {
				if (!go.removed && go.ActiveInHierarchy) {
					all.AddRange(go.components);
				}
			}
			return all;
		}

		static void CallAll(string message) {
			foreach (Component c in LiveComponents()) {
				MonoBehaviour b = c as MonoBehaviour;
				if (b != null && b.started && b.enabled && Live(b)) {
					Call(b, message, null);
				}
			}
		}

		/// <summary>
		/// Awake on a component added to the scene: deferred while a builder runs or while its
		/// object is inactive, skipped on prefabs.
		/// </summary>
		internal static void Added(Component c) {
			GameObject go = c.gameObject;
			if (go.prefab || c.awoken) {
				return;
			}
			if (building) {
				pendingAwake.Add(c);
			} else if (go.ActiveInHierarchy) {
				Awake(c);
			}
		}

		internal static void Awake(Component c) {
			c.awoken = true;
			if (c is MonoBehaviour) {
				Call(c, "Awake", null);
			}
		}

		// Methods by type and name, looked up on the type and its base types, any access.
		static Dictionary<Type, Dictionary<string, MethodInfo>> methods = new Dictionary<Type, Dictionary<string, MethodInfo>>();

		internal static MethodInfo Method(Type type, string name) {
			Dictionary<string, MethodInfo> byName;
			if (!methods.TryGetValue(type, out byName)) {
				byName = new Dictionary<string, MethodInfo>();
				methods[type] = byName;
			}
			MethodInfo found;
			if (!byName.TryGetValue(name, out found)) {
				for (Type t = type; t != null && found == null; t = t.BaseType) {
					foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
						if (m.Name == name && m.GetParameters().Length <= 1) {
							found = m;
							break;
						}
					}
				}
				byName[name] = found;
			}
			return found;
		}

		/// <summary>Calls a message method on target if it has one; exceptions are logged.</summary>
		internal static object Call(object target, string name, object arg) {
			MethodInfo m = Method(target.GetType(), name);
			if (m == null) {
				return null;
			}
			try {
				return m.Invoke(target, m.GetParameters().Length == 1 ? new object[] { arg } : null);
			} catch (TargetInvocationException e) {
				Report(e.InnerException);
			} catch (ArgumentException e) {
				Report(e);
			}
			return null;
		}

		/// <summary>
		/// A script's exception is logged (one line in Logs, all of it on standard error), as the
		/// engine does, and the frame goes on.
		/// </summary>
		internal static void Report(Exception e) {
			string trace = e.StackTrace ?? "";
			int end = trace.IndexOf('\n');
			Logs.Add(e.GetType().Name + ": " + e.Message + " " + (end < 0 ? trace : trace.Substring(0, end)).Trim());
			Console.Error.WriteLine(e);
		}

		static GameObject Root(GameObject go) {
			Transform t = go.transform;
			while (t.parent != null) {
				t = t.parent;
			}
			return t.gameObject;
		}

		/// <summary>Marks o for removal after delay seconds of scaled time.</summary>
		internal static void Destroy(Object o, float delay) {
			pendingDestroy.Add(new KeyValuePair<Object, double>(o, time + delay));
		}

		internal static void DestroyNow(Object o) {
			GameObject go = o as GameObject;
			Component c = o as Component;
			if (go != null) {
				Remove(go);
			} else if (c != null && !(c is Transform)) {
				RemoveComponent(c);
			} else if (c == null) {
				o.removed = true;
			}
		}

		/// <summary>Removes go and its children: OnDestroy, coroutines stop, fake null from then on.</summary>
		static void Remove(GameObject go) {
			if (go.removed) {
				return;
			}
			List<GameObject> all = go.Hierarchy();
			foreach (GameObject g in all) {
				g.removed = true;
			}
			foreach (GameObject g in all) {
				foreach (Component c in g.components.ToArray()) {
					if (c is MonoBehaviour && c.awoken) {
						Call(c, "OnDestroy", null);
					}
					c.removed = true;
				}
				objects.Remove(g);
			}
			Transform parent = go.transform.parent;
			if (parent != null) {
				parent.children.Remove(go.transform);
			}
			coroutines.RemoveAll(r => r.owner.removed);
		}

		static void RemoveComponent(Component c) {
			if (c.removed) {
				return;
			}
			if (c is MonoBehaviour && c.awoken) {
				Call(c, "OnDestroy", null);
			}
			c.removed = true;
			c.gameObject.components.Remove(c);
			coroutines.RemoveAll(r => r.owner == (object)c);
		}

		/// <summary>Starts a coroutine: the body runs at once up to its first yield.</summary>
		internal static void Start(MonoBehaviour owner, IEnumerator routine, string name) {
			Coroutine co = new Coroutine(owner, routine, name);
			coroutines.Add(co);
			Step(co);
		}

		static void Step(Coroutine co) {
			bool more;
			try {
				more = co.routine.MoveNext();
			} catch (Exception e) {
				Report(e);
				more = false;
			}
			if (!more) {
				coroutines.Remove(co);
				return;
			}
			object y = co.routine.Current;
			co.resumeFrame = frameCount + 1;
			WaitForSeconds w = y as WaitForSeconds;
			co.resumeTime = w != null ? time + w.seconds : 0;
		}

		static void RunCoroutines() {
			foreach (Coroutine co in coroutines.ToArray()) {
				if (co.owner.removed || !coroutines.Contains(co)) {
					continue;
				}
				if (frameCount < co.resumeFrame || time < co.resumeTime - 1e-6) {
					continue;
				}
				Step(co);
			}
		}

		internal static void Stop(MonoBehaviour owner, string name) {
			foreach (Coroutine co in coroutines.ToArray()) {
				if (co.owner == (object)owner && co.name == name) {
					coroutines.Remove(co);
				}
			}
		}

		/// <summary>Resources.Load: a registered asset, else a placeholder image file, else null.</summary>
		internal static Object Load(string path) {
			Object found;
			if (resources.TryGetValue(path, out found)) {
				return found;
			}
			if (loadedFiles.TryGetValue(path, out found)) {
				return found;
			}
			if (ResourcesFolder != null) {
				foreach (string ext in new[] { ".png", ".jpg", ".jpeg", ".tga", ".psd", ".gif", ".bmp", ".tif", ".tiff" }) {
					string file = Path.Combine(ResourcesFolder, path + ext);
					if (File.Exists(file)) {
						found = new Texture2D();
						found.name = Path.GetFileNameWithoutExtension(file);
						loadedFiles[path] = found;
						return found;
					}
				}
			}
			return null;
		}

		/// <summary>A read-only view of PlayerPrefs.</summary>
		public static IDictionary<string, object> Prefs {
			get { return new System.Collections.ObjectModel.ReadOnlyDictionary<string, object>(prefs); }
		}

		/// <summary>Replaces PlayerPrefs with the ones saved in file (none when it is missing).</summary>
		public static void LoadPrefs(string file) {
			prefs.Clear();
			if (!File.Exists(file)) {
				return;
			}
			foreach (string line in File.ReadAllLines(file)) {
				string[] parts = line.Split('\t');
				if (parts.Length < 3) {
					continue;
				}
				string value = string.Join("\t", parts, 2, parts.Length - 2);
				if (parts[1] == "int") {
					prefs[parts[0]] = int.Parse(value, CultureInfo.InvariantCulture);
				} else if (parts[1] == "float") {
					prefs[parts[0]] = float.Parse(value, CultureInfo.InvariantCulture);
				} else {
					prefs[parts[0]] = value.Replace("\\n", "\n");
				}
			}
		}

		/// <summary>Saves PlayerPrefs to file, one "key, type, value" line each, tab separated.</summary>
		public static void SavePrefs(string file) {
			List<string> lines = new List<string>();
			foreach (KeyValuePair<string, object> p in prefs) {
				string type = p.Value is int ? "int" : (p.Value is float ? "float" : "string");
				string value = p.Value is string ? ((string)p.Value).Replace("\n", "\\n") : Convert.ToString(p.Value, CultureInfo.InvariantCulture);
				lines.Add(p.Key + "\t" + type + "\t" + value);
			}
			File.WriteAllLines(file, lines);
		}
	}
}
