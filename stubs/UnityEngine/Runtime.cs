// Stand-in for the Unity engine: time, touch input, logging, the application, PlayerPrefs (ints kept
// in a file in the working folder) and the Runner, which is no Unity API: it loads the objects
// built so far, steps frames and clears everything, for the example and the tests.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
	public static class Time
	{
		public static float time { get { return (float)Runner.now; } }
		/// <summary>
		/// Fixed at 0.02 here, so Time.time moves by exactly 0.02 per Runner.Step; in Unity
		/// deltaTime is the measured duration of the last frame.
		/// </summary>
		public static float deltaTime { get { return 0.02f; } }
		public static float fixedDeltaTime { get { return 0.02f; } }
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public int fingerId;
		public Vector2 position;
		public Vector2 deltaPosition;
		public TouchPhase phase;

		public Touch(int fingerId, Vector2 position, Vector2 deltaPosition, TouchPhase phase)
		{
			this.fingerId = fingerId;
			this.position = position;
			this.deltaPosition = deltaPosition;
			this.phase = phase;
		}
	}

	public static class Input
	{
		static Touch[] current = new Touch[0];
		static Touch[] next = new Touch[0];

		public static Touch[] touches { get { return (Touch[])current.Clone(); } }
		public static int touchCount { get { return current.Length; } }
		public static Touch GetTouch(int index) { return current[index]; }

		/// <summary>Not Unity API: the touches of the next frame.</summary>
		public static void SetTouches(params Touch[] touches) { next = touches; }

		internal static void NextFrame() { current = next; next = new Touch[0]; }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
		public static void LogError(object message) { Console.WriteLine("Error: " + message); }
	}

	public static class Application
	{
		/// <summary>
		/// Only stored in this stub, and frames still last 0.02 s; Unity uses it to pace its
		/// frames.
		/// </summary>
		public static int targetFrameRate { get; set; }

		/// <summary>
		/// Only prints the URL in this stub; Unity hands it to the system to open.
		/// </summary>
		public static void OpenURL(string url) { Console.WriteLine("[open] " + url); }

		public static void Quit()
		{
			// Only prints and sets Runner.QuitRequested in this stub; Unity shuts the player down
			// (and ignores the call in the editor).
			Console.WriteLine("[quit]");
			Runner.QuitRequested = true;
		}
	}

	public static class PlayerPrefs
	{
		/// <summary>
		/// This stub keeps only ints, as key=value lines in this file in the working folder; Unity
		/// stores them in a platform store and also holds floats and strings.
		/// </summary>
		const string FileName = "PlayerPrefs.txt";
		static Dictionary<string, int> values;

		static Dictionary<string, int> Values
		{
			get
			{
				if (values == null)
				{
					values = new Dictionary<string, int>();
					if (File.Exists(FileName))
						foreach (string line in File.ReadAllLines(FileName))
						{
							int eq = line.LastIndexOf('=');
							if (eq > 0) values[line.Substring(0, eq)] = int.Parse(line.Substring(eq + 1));
						}
				}
				return values;
			}
		}

		public static bool HasKey(string key) { return Values.ContainsKey(key); }
		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue) { int v; return Values.TryGetValue(key, out v) ? v : defaultValue; }
		public static void SetInt(string key, int value) { Values[key] = value; }

		public static void Save()
		{
			List<string> lines = new List<string>();
			foreach (KeyValuePair<string, int> kv in Values) lines.Add(kv.Key + "=" + kv.Value);
			File.WriteAllLines(FileName, lines);
		}

		public static void DeleteAll()
		{
			Values.Clear();
			Save();
		}

		internal static void Forget() { values = null; }
	}

	public static class Runner
	{
		internal static List<GameObject> scene = new List<GameObject>();
		internal static List<Coroutine> routines = new List<Coroutine>();
		internal static bool running;
		internal static int frame;
		internal static double now;
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

		/// <summary>Set by Application.Quit.</summary>
		public static bool QuitRequested { get; internal set; }

		/// <summary>Every Awake (with OnEnable) of the objects built so far; Start comes before each
		/// behaviour's first update.</summary>
		public static void Load()
		{
			running = true;
			foreach (GameObject go in scene.ToArray())
				if (go.activeSelf && !go.destroyed)
					foreach (Component c in go.components.ToArray()) Wake(c);
		}

		/// <summary>One frame of 0.02 s.</summary>
		public static void Step()
		{
			frame++;
			now = frame * 0.02;
			Input.NextFrame();
			List<MonoBehaviour> live = Behaviours();
			foreach (MonoBehaviour b in live)
				if (!b.started && Live(b)) { b.started = true; Send(b, "Start"); }
			foreach (MonoBehaviour b in live) if (b.started && Live(b)) Send(b, "FixedUpdate");
			Physics.Step(Time.fixedDeltaTime);
			foreach (MonoBehaviour b in Behaviours()) if (b.started && Live(b)) Send(b, "Update");
			foreach (Coroutine c in routines.ToArray())
			{
				if (c.done) continue;
				if (!c.owner || !c.owner.gameObject.activeSelf) { c.done = true; continue; }
				if (c.frame < frame && now >= c.resumeAt - 1e-9) Advance(c);
			}
			routines.RemoveAll(c => c.done);
			foreach (GameObject go in scene.ToArray())
			{
				Animation a = go.activeSelf ? go.animation : null;
				if (a != null && a.enabled) a.Tick(Time.deltaTime);
			}
		}

		/// <summary>All objects destroyed, time back to zero, nothing pending; PlayerPrefs are read
		/// from their file again.</summary>
		public static void Clear()
		{
			foreach (GameObject go in scene)
			{
				go.destroyed = true;
				foreach (Component c in go.components) c.destroyed = true;
			}
			scene.Clear();
			routines.Clear();
			running = false;
			frame = 0;
			now = 0;
			QuitRequested = false;
			Input.SetTouches();
			Input.NextFrame();
			Physics.Clear();
			PlayerPrefs.Forget();
		}

		/// <summary>Takes the object and its children out of the scene: an asset to Instantiate.</summary>
		public static void AsPrefab(GameObject go)
		{
			go.inScene = false;
			scene.Remove(go);
			foreach (Transform child in go.transform.children) AsPrefab(child.gameObject);
		}

		static bool Live(MonoBehaviour b) { return !b.destroyed && b.enabled && b.gameObject.activeSelf && b.gameObject.inScene; }

		static List<MonoBehaviour> Behaviours()
		{
			List<MonoBehaviour> found = new List<MonoBehaviour>();
			foreach (GameObject go in scene)
				if (go.activeSelf)
					foreach (Component c in go.components)
						if (c is MonoBehaviour && ((MonoBehaviour)c).awoken) found.Add((MonoBehaviour)c);
			return found;
		}

		internal static void Register(GameObject go)
		{
			go.inScene = true;
			scene.Add(go);
			foreach (Transform child in go.transform.children) Register(child.gameObject);
			if (running && go.activeSelf)
				foreach (Component c in go.components.ToArray()) Wake(c);
		}

		internal static void Added(Component c)
		{
			if (running && c.gameObject.inScene && c.gameObject.activeSelf) Wake(c);
		}

		static void Wake(Component c)
		{
			MonoBehaviour b = c as MonoBehaviour;
			if (b == null || b.awoken || b.destroyed) return;
			b.awoken = true;
			Send(b, "Awake");
			if (b.enabled && !b.destroyed && b.gameObject.activeSelf) Send(b, "OnEnable");
		}

		internal static void ActiveChanged(GameObject go)
		{
			if (!running || !go.inScene) return;
			foreach (Component c in go.components.ToArray())
			{
				MonoBehaviour b = c as MonoBehaviour;
				if (b == null) continue;
				if (go.activeSelf)
				{
					if (!b.awoken) Wake(b);
					else if (b.enabled) Send(b, "OnEnable");
				}
				else
				{
					if (b.awoken && b.enabled) Send(b, "OnDisable");
					b.StopAllCoroutines();
				}
			}
		}

		internal static void Destroyed(Component c, bool active)
		{
			MonoBehaviour b = c as MonoBehaviour;
			if (b != null)
			{
				if (active && b.awoken && b.enabled && running) Send(b, "OnDisable");
				b.StopAllCoroutines();
			}
			c.destroyed = true;
		}

		/// <summary>A method by name on the class or its bases, whatever its access; argCount -1
		/// takes any.</summary>
		internal static MethodInfo FindMethod(Type type, string name, int argCount)
		{
			MethodInfo found;
			if (methods.TryGetValue((type, name + argCount), out found)) return found;
			for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && (argCount < 0 || m.GetParameters().Length == argCount)) { found = m; break; }
			methods[(type, name + argCount)] = found;
			return found;
		}

		internal static void Send(MonoBehaviour b, string message, params object[] args)
		{
			MethodInfo m = FindMethod(b.GetType(), message, args.Length);
			if (m == null) return;
			Invoke(m, b, args.Length == 0 ? null : args);
		}

		internal static void SendAll(GameObject go, string message, object arg)
		{
			foreach (Component c in go.components.ToArray())
				if (c is MonoBehaviour && ((MonoBehaviour)c).awoken && !c.destroyed) Send((MonoBehaviour)c, message, arg);
		}

		static object Invoke(MethodInfo m, object target, object[] args)
		{
			try
			{
				return m.Invoke(target, args);
			}
			catch (TargetInvocationException e)
			{
				ExceptionDispatchInfo.Capture(e.InnerException).Throw();
				return null;
			}
		}

		internal static Coroutine StartRoutine(MonoBehaviour owner, IEnumerator routine, string name)
		{
			if (!owner.gameObject.activeSelf)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine { owner = owner, routine = routine, methodName = name };
			routines.Add(c);
			Advance(c);
			return c;
		}

		static void Advance(Coroutine c)
		{
			if (!c.routine.MoveNext())
			{
				c.done = true;
				return;
			}
			object current = c.routine.Current;
			c.frame = frame;
			c.resumeAt = current is WaitForSeconds ? now + ((WaitForSeconds)current).seconds : 0;
		}
	}
}
