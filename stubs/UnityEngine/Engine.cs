// The player loop of ProjectBB's Unity stand-in: object registry, messages, frames, destroy queue and scene loading.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public static class Engine
	{
		public static string ResourcesRoot = Path.Combine(AppContext.BaseDirectory, "Assets", "Resources");
		public static string ScenesRoot = Path.Combine(AppContext.BaseDirectory, "Assets", "Scenes");
		public static TextWriter Output = Console.Out;
		public static int ErrorCount;

		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<Object> destroyQueue = new List<Object>();
		static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
		static string pendingScene;
		static float fixedLag;

		public static void Print(string line) => Output.WriteLine(line);

		public static void Reset()
		{
			foreach (var go in objects)
			{
				go.destroyed = true;
				go.components.ForEach(c => c.destroyed = true);
			}
			objects.Clear();
			coroutines.Clear();
			destroyQueue.Clear();
			pendingScene = null;
			fixedLag = 0f;
			ErrorCount = 0;
			Time.Reset();
			Input.SetMouse(false, Vector3.zero);
			Input.Edges();
			PlayerPrefs.cache = null;
			Resources.cache.Clear();
			Views.placeholders.Clear();
			SceneManager.active = default;
			DG.Tweening.DOTween.KillAll();
		}

		public static void Start(string sceneName) => LoadScene(sceneName);

		public static void Run(float seconds)
		{
			for (int i = (int)MathF.Round(seconds * 60f); i > 0; i--)
				Frame();
		}

		public static void Frame()
		{
			Time.Advance();
			Input.Edges();
			Each<MonoBehaviour>(mb => mb.awoken && !mb.started && mb.enabled, mb =>
			{
				mb.started = true;
				Send(mb, "Start");
			});
			float dt = Time.deltaTime;
			for (fixedLag += dt; fixedLag >= Time.fixedDeltaTime - 1e-6f && dt > 0f; fixedLag -= Time.fixedDeltaTime)
			{
				Time.deltaTime = Time.fixedDeltaTime;
				Each<MonoBehaviour>(mb => mb.started && mb.enabled, mb => Send(mb, "FixedUpdate"));
				Guard(() => Physics2D.Simulate(Time.fixedDeltaTime));
			}
			Time.deltaTime = dt;
			// LateUpdate is never sent in this stub, unlike Unity, which calls it after Update
			// each frame.
			Each<MonoBehaviour>(mb => mb.started && mb.enabled, mb => Send(mb, "Update"));
			foreach (var co in coroutines.ToArray())
			{
				if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy)
					co.done = true;
				co.Step();
			}
			coroutines.RemoveAll(co => co.done);
			Guard(() => DG.Tweening.DOTween.ManualUpdate(Time.deltaTime, Time.unscaledDeltaTime));
			Each<Animator>(a => a.enabled, a => Guard(() => a.Tick(Time.deltaTime)));
			Each<AudioSource>(a => true, a => a.Tick(Time.unscaledDeltaTime));
			foreach (var o in destroyQueue.ToArray())
				DestroyNow(o);
			destroyQueue.Clear();
			if (pendingScene != null)
				LoadScene(pendingScene);
		}

		public static void SendApplicationPause(bool pause) => Each<MonoBehaviour>(mb => mb.awoken, mb => Send(mb, "OnApplicationPause", pause));

		// Calls act on every component T of active scene objects, in creation order, that passes the test.
		static void Each<T>(Func<T, bool> test, Action<T> act)
		{
			foreach (var go in objects.ToArray())
				if (!go.destroyed && go.activeInHierarchy)
					foreach (var c in go.components.OfType<T>().ToArray())
						if (!(c as Object).destroyed && go.activeInHierarchy && test(c))
							act(c);
		}

		static void Guard(Action act)
		{
			try
			{
				act();
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}
		}

		internal static IEnumerable<Object> Find(Type type, bool includeInactive) => objects.Where(go => !go.destroyed && (includeInactive ? !go.transform.root.gameObject.template : go.activeInHierarchy))
			.SelectMany(go => type == typeof(GameObject) ? new Object[] { go } : go.components.Where(type.IsInstanceOfType).Cast<Object>()).ToArray();

		internal static MethodInfo FindMethod(Type type, string name, int argc)
		{
			if (methods.TryGetValue((type, name, argc), out var m))
				return m;
			for (var t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(x => x.Name == name && x.GetParameters().Length == argc);
			return methods[(type, name, argc)] = m;
		}

		internal static object Call(object target, MethodInfo m, object[] args)
		{
			try
			{
				var r = m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
				if (r is System.Collections.IEnumerator e && target is MonoBehaviour mb)
					mb.StartCoroutine(e);
				return r;
			}
			catch (Exception e)
			{
				Debug.LogException(e);
				return null;
			}
		}

		internal static void Send(MonoBehaviour mb, string message, params object[] args)
		{
			var m = FindMethod(mb.GetType(), message, args.Length);
			if (m != null)
				Call(mb, m, args.Length == 0 ? null : args);
		}

		internal static void Wake(MonoBehaviour mb)
		{
			if (!mb.awoken)
			{
				mb.awoken = true;
				Send(mb, "Awake");
			}
			if (mb.enabled && !mb.destroyed && mb.gameObject.activeInHierarchy)
				Send(mb, "OnEnable");
		}

		// go's activeInHierarchy changed: wake (Awake, OnEnable) or put to sleep (OnDisable, coroutines stop) its subtree.
		internal static void ActiveChanged(GameObject go, bool active)
		{
			if (go.destroyed)
				return;
			foreach (var mb in go.components.OfType<MonoBehaviour>().ToArray())
			{
				if (go.activeInHierarchy != active)
					return;
				if (active)
					Wake(mb);
				else if (mb.awoken && mb.enabled)
					Send(mb, "OnDisable");
				if (!active)
					mb.StopAllCoroutines();
			}
			foreach (var child in go.transform.children.ToArray())
				if (child.gameObject.active)
					ActiveChanged(child.gameObject, active);
		}

		internal static void QueueDestroy(Object o)
		{
			if (o is not null && !destroyQueue.Contains(o))
				destroyQueue.Add(o);
		}

		internal static void DestroyNow(Object o)
		{
			if (o is null || o.destroyed)
				return;
			if (o is Transform)
				o = ((Component)o).gameObject;
			if (o is GameObject go)
			{
				Kill(go);
				go.transform.parentT?.children.Remove(go.transform);
			}
			else if (o is Component c)
			{
				Bury(c);
				c.go.components.Remove(c);
			}
			else
				o.destroyed = true;
		}

		static void Kill(GameObject go)
		{
			foreach (var c in go.components.ToArray())
				Bury(c);
			go.destroyed = true;
			objects.Remove(go);
			foreach (var child in go.transform.children.ToArray())
				Kill(child.gameObject);
		}

		static void Bury(Component c)
		{
			if (c is MonoBehaviour mb && mb.awoken)
			{
				if (mb.enabled && mb.gameObject.activeInHierarchy)
					Send(mb, "OnDisable");
				Send(mb, "OnDestroy");
				mb.StopAllCoroutines();
			}
			c.destroyed = true;
		}

		internal static void RequestScene(string name) => pendingScene = name;

		static void LoadScene(string name)
		{
			pendingScene = null;
			foreach (var go in objects.ToArray())
				if (go.transform.parentT is null && !go.keep && !go.template)
					DestroyNow(go);
			SceneManager.active = new Scene { name = name };
			var path = Path.Combine(ScenesRoot, name + ".json");
			// A missing scene throws here, while Unity's SceneManager.LoadScene logs an error
			// instead.
			if (!File.Exists(path))
				throw new FileNotFoundException("Scene not found: " + name, path);
			Views.Build(File.ReadAllText(path), path, false);
		}
	}

	public static class Time
	{
		public static float deltaTime { get; internal set; }
		public static float unscaledDeltaTime { get; private set; }
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float timeScale { get; set; } = 1f;
		public static float time { get; private set; }
		public static float unscaledTime { get; private set; }
		public static int frameCount { get; private set; }

		internal static void Reset()
		{
			deltaTime = unscaledDeltaTime = time = unscaledTime = 0f;
			frameCount = 0;
			timeScale = 1f;
			fixedDeltaTime = 0.02f;
		}

		internal static void Advance()
		{
			frameCount++;
			// Every frame advances exactly 1/60 s of unscaled time whatever targetFrameRate is,
			// unlike Unity, which measures the real time between frames.
			unscaledDeltaTime = 1f / 60f;
			deltaTime = unscaledDeltaTime * timeScale;
			time += deltaTime;
			unscaledTime += unscaledDeltaTime;
		}
	}

	public static class Debug
	{
		public static void Log(object message) => Engine.Print(message?.ToString() ?? "Null");

		/// <summary>
		/// Warnings and errors print as plain log lines, without the severity mark Unity's console
		/// gives, and only LogException adds to ErrorCount.
		/// </summary>
		public static void LogWarning(object message) => Log(message);

		public static void LogError(object message) => Log(message);

		public static void LogException(Exception exception)
		{
			Engine.ErrorCount++;
			Engine.Print($"{exception.GetType().Name}: {exception.Message}\n" + string.Join("\n", (exception.StackTrace ?? "").Split('\n').Where(l => !l.Contains(" System.Reflection."))));
		}
	}

	public static class Application
	{
		public static string persistentDataPath { get; set; } = Path.Combine(Path.GetTempPath(), "ProjectBB");
		public static string dataPath => Path.Combine(AppContext.BaseDirectory, "Assets");
		/// <summary>
		/// A fixed version string, where Unity reports the one set in the player settings.
		/// </summary>
		public static string version => "1.0.0";
		public static int targetFrameRate { get; set; } = -1;

		/// <summary>
		/// Only prints the URL, where Unity hands it to the system to open.
		/// </summary>
		public static void OpenURL(string url) => Engine.Print("OpenURL " + url);
	}

	public static class Screen
	{
		/// <summary>
		/// A fixed 750 by 1334 screen with a full-size safe area, where Unity reports the device's
		/// own.
		/// </summary>
		public static int width => 750;
		public static int height => 1334;
		public static Rect safeArea => new Rect(0f, 0f, width, height);
	}

	public static class Input
	{
		static bool held, wasHeld, down, up;

		public static Vector3 mousePosition { get; private set; }

		public static void SetMouse(bool held, Vector3 screenPosition)
		{
			Input.held = held;
			mousePosition = screenPosition;
		}

		internal static void Edges()
		{
			down = held && !wasHeld;
			up = !held && wasHeld;
			wasHeld = held;
		}

		/// <summary>
		/// Only button 0 is tracked here, while Unity also reports buttons 1 and 2.
		/// </summary>
		public static bool GetMouseButton(int button) => button == 0 && held;
		public static bool GetMouseButtonDown(int button) => button == 0 && down;
		public static bool GetMouseButtonUp(int button) => button == 0 && up;
	}
}

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		public string name { get; internal set; }
	}

	public static class SceneManager
	{
		internal static Scene active;

		public static Scene GetActiveScene() => active;

		public static void LoadScene(string sceneName) => Engine.RequestScene(sceneName);
	}
}
