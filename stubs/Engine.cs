// Stand-in of the Unity engine (not Unity itself): the frame loop, messages, scenes, time, input,
// logging and saved preferences. Engine is the stand-in's own door for the host program.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine {
	/// <summary>
	/// Stand-in only, for the host: registers the scenes, steps frames and clears everything.
	/// </summary>
	public static class Engine {
		internal static List<GameObject> roots = new List<GameObject>();
		internal static List<Object> toDestroy = new List<Object>();
		static List<KeyValuePair<string, Action>> scenes = new List<KeyValuePair<string, Action>>();
		static Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
		static HashSet<KeyValuePair<Collider2D, Collider2D>> touching = new HashSet<KeyValuePair<Collider2D, Collider2D>>();
		internal static int activeScene = -1, sceneToLoad = -1;

		/// <summary>Registers a scene under the next build index, with the code that builds it.</summary>
		public static void AddScene(string name, Action build) {
			scenes.Add(new KeyValuePair<string, Action>(name, build));
		}

		internal static int SceneIndex(string name) {
			return scenes.FindIndex(s => s.Key == name);
		}

		/// <summary>Destroys every object and forgets the scenes, the time and the input.</summary>
		public static void Reset() {
			foreach (GameObject go in roots.ToArray())
				Kill(go);
			roots.Clear();
			toDestroy.Clear();
			scenes.Clear();
			touching.Clear();
			activeScene = sceneToLoad = -1;
			Time.frameCount = 0;
			Input.Reset();
		}

		/// <summary>One frame: Start, triggers, Update, engine work, LateUpdate, OnGUI, then the
		/// destructions and the scene load asked for during the frame.</summary>
		public static void Step() {
			int rate = Application.targetFrameRate > 0 ? Application.targetFrameRate : 60;
			Time.deltaTime = Time.unscaledDeltaTime = 1f / rate;
			Time.frameCount++;
			List<Component> all = new List<Component>();
			foreach (GameObject go in roots.ToArray())
				go.Collect(all, false);
			foreach (Component c in all) {
				MonoBehaviour b = c as MonoBehaviour;
				if (b != null && !b.started && Live(b)) {
					b.started = true;
					Send(b, "Start");
				}
			}
			Triggers(all);
			Call(all, "Update");
			foreach (Component c in all)
				if (c.gameObject.activeInHierarchy && !c.destroyed)
					c.Tick();
			Call(all, "LateUpdate");
			Camera cam = Camera.main;
			if (cam != null)
				foreach (Component c in all)
					if (c is Canvas)
						c.transform.position = new Vector3(cam.transform.position.x, cam.transform.position.y, 0);
			Call(all, "OnGUI");
			EndOfFrame();
		}

		static bool Live(Behaviour b) {
			return b.isActiveAndEnabled && !b.destroying;
		}

		static void Call(List<Component> all, string message) {
			foreach (Component c in all)
				if (c is MonoBehaviour && ((MonoBehaviour)c).started && Live((Behaviour)c))
					Send(c, message);
		}

		static void EndOfFrame() {
			while (toDestroy.Count > 0) {
				Object o = toDestroy[0];
				toDestroy.RemoveAt(0);
				if (o is GameObject)
					Kill((GameObject)o);
				else if (o is Component) {
					((Component)o).gameObject.components.Remove((Component)o);
					o.destroyed = true;
				}
			}
			if (sceneToLoad >= 0) {
				foreach (GameObject go in roots.ToArray())
					if (!go.keep)
						Kill(go);
				activeScene = sceneToLoad;
				sceneToLoad = -1;
				scenes[activeScene].Value();
			}
		}

		static void Kill(GameObject go) {
			foreach (Transform child in go.transform.children.ToArray())
				Kill(child.gameObject);
			if (go.transform.parent != null)
				go.transform.parent.children.Remove(go.transform);
			else
				roots.Remove(go);
			foreach (Component c in go.components)
				c.destroyed = true;
			go.destroyed = true;
		}

		/// <summary>
		/// 2D triggers: colliders tested as circles; a pair that starts to overlap, one of them a
		/// trigger and one with a Rigidbody2D, sends OnTriggerEnter2D to both objects.
		/// </summary>
		static void Triggers(List<Component> all) {
			List<CircleCollider2D> cols = new List<CircleCollider2D>();
			foreach (Component c in all)
				if (c is CircleCollider2D && !c.destroying && c.gameObject.activeInHierarchy)
					cols.Add((CircleCollider2D)c);
			HashSet<KeyValuePair<Collider2D, Collider2D>> now = new HashSet<KeyValuePair<Collider2D, Collider2D>>();
			for (int i = 0; i < cols.Count; i++) {
				for (int j = i + 1; j < cols.Count; j++) {
					CircleCollider2D a = cols[i], b = cols[j];
					if (a.gameObject == b.gameObject || !(a.isTrigger || b.isTrigger)
						|| (a.GetComponent<Rigidbody2D>() == null && b.GetComponent<Rigidbody2D>() == null))
						continue;
					if ((a.transform.position - b.transform.position).magnitude >= a.worldRadius + b.worldRadius)
						continue;
					KeyValuePair<Collider2D, Collider2D> pair = new KeyValuePair<Collider2D, Collider2D>(a, b);
					now.Add(pair);
					if (touching.Contains(pair) || a.destroying || b.destroying || a.gameObject.destroying || b.gameObject.destroying)
						continue;
					a.gameObject.SendMessage("OnTriggerEnter2D", b);
					b.gameObject.SendMessage("OnTriggerEnter2D", a);
				}
			}
			touching = now;
		}

		/// <summary>An object that became active: Awake and OnEnable down its tree.</summary>
		internal static void Activate(GameObject go) {
			foreach (Component c in go.components.ToArray())
				Awake(c);
			foreach (Transform child in go.transform.children.ToArray())
				if (child.gameObject.activeSelf)
					Activate(child.gameObject);
		}

		internal static void Awake(Component c) {
			MonoBehaviour b = c as MonoBehaviour;
			if (b == null || b.destroyed)
				return;
			if (!b.awoken) {
				b.awoken = true;
				Send(b, "Awake");
			}
			if (b.enabled)
				Send(b, "OnEnable");
		}

		/// <summary>Calls the named method, public or not, of the component's class or a base.</summary>
		internal static void Send(Component c, string name, object arg = null) {
			string key = c.GetType().FullName + ":" + name;
			MethodInfo m;
			if (!methods.TryGetValue(key, out m)) {
				for (Type t = c.GetType(); m == null && t != typeof(MonoBehaviour); t = t.BaseType)
					foreach (MethodInfo mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (mi.Name == name && mi.GetParameters().Length <= 1)
							m = mi;
				methods[key] = m;
			}
			if (m == null)
				return;
			try {
				m.Invoke(c, m.GetParameters().Length == 0 ? null : new object[] { arg });
			} catch (TargetInvocationException e) {
				System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
			}
		}
	}

	public static class Time {
		public static float deltaTime { get; internal set; }
		public static float unscaledDeltaTime { get; internal set; }
		public static float fixedDeltaTime { get { return 0.02f; } }
		public static int frameCount { get; internal set; }
	}

	public static class Application {
		public static int targetFrameRate { get; set; }
	}

	/// <summary>A portrait phone screen unless the host says otherwise.</summary>
	public static class Screen {
		public static int width = 1080, height = 1920;
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch {
		public int fingerId;
		public Vector2 position;
		public TouchPhase phase;
	}

	/// <summary>Set by the host each frame.</summary>
	public static class Input {
		public static Touch[] touches = new Touch[0];
		public static bool touchSupported;
		public static Vector3 mousePosition;
		public static bool mouseDown;
		public static int touchCount { get { return touches.Length; } }
		public static bool GetMouseButton(int button) { return button == 0 && mouseDown; }

		internal static void Reset() {
			touches = new Touch[0];
			touchSupported = mouseDown = false;
			mousePosition = Vector3.zero;
		}
	}

	public static class Debug {
		public static void Log(object message) { Console.Error.WriteLine(message); }
		public static void LogWarning(object message) { Console.Error.WriteLine("Warning: " + message); }
		public static void LogError(object message) { Console.Error.WriteLine("Error: " + message); }
	}

	public static class Random {
		static System.Random random = new System.Random();
		public static float Range(float min, float max) { return min + (float)random.NextDouble() * (max - min); }
		/// <summary>max is left out.</summary>
		public static int Range(int min, int max) { return max > min ? random.Next(min, max) : min; }
	}

	/// <summary>Kept in a plain text file of key=value lines, written at each change.</summary>
	public static class PlayerPrefs {
		static Dictionary<string, int> values;
		static string _path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".unity-standin", "playerprefs.txt");

		/// <summary>Stand-in only: where the file is.</summary>
		public static string path {
			get { return _path; }
			set { _path = value; values = null; }
		}

		static Dictionary<string, int> Values() {
			if (values == null) {
				values = new Dictionary<string, int>();
				if (File.Exists(_path))
					foreach (string line in File.ReadAllLines(_path)) {
						int eq = line.IndexOf('=');
						int v;
						if (eq > 0 && int.TryParse(line.Substring(eq + 1), out v))
							values[line.Substring(0, eq)] = v;
					}
			}
			return values;
		}

		static void Save() {
			Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(_path)));
			List<string> lines = new List<string>();
			foreach (KeyValuePair<string, int> kv in Values())
				lines.Add(kv.Key + "=" + kv.Value);
			File.WriteAllLines(_path, lines);
		}

		public static int GetInt(string key, int defaultValue = 0) {
			int v;
			return Values().TryGetValue(key, out v) ? v : defaultValue;
		}

		public static void SetInt(string key, int value) {
			Values()[key] = value;
			Save();
		}

		public static void DeleteAll() {
			Values().Clear();
			Save();
		}
	}
}

namespace UnityEngine.SceneManagement {
	public struct Scene {
		public int buildIndex;
	}

	/// <summary>A load takes effect at the end of the frame.</summary>
	public static class SceneManager {
		public static void LoadScene(string name) { LoadScene(Engine.SceneIndex(name)); }
		public static void LoadScene(int index) { Engine.sceneToLoad = index; }
		public static Scene GetActiveScene() { return new Scene { buildIndex = Engine.activeScene }; }
	}
}
