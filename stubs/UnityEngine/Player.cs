// Stand-in for the Unity player: the frame loop (Awake, OnEnable, Start, Update, coroutines,
// LateUpdate, end of frame), a fixed clock, scene loading through builders that the host registers,
// DontDestroyOnLoad, and the engine's static services (Time, Screen, Input, Application, Cursor,
// SystemInfo, Debug). Written from this project's callers; the console commands are in Commands.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static partial class Player
	{
		public const float FrameTime = 1f / 30;
		public static TextWriter Out = Console.Out;
		public static RuntimePlatform Platform = RuntimePlatform.LinuxPlayer;
		public static bool Quit;
		public static int Errors;
		internal static int frame;
		internal static bool building, inEndOfFrame;
		static List<GameObject> all = new List<GameObject> ();
		static readonly HashSet<GameObject> kept = new HashSet<GameObject> ();
		static List<Coroutine> coroutines = new List<Coroutine> ();
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action> ();
		static readonly Dictionary<string, int> sceneIndex = new Dictionary<string, int> ();
		static string pendingScene;
		internal static event Action EarlyUpdate, Reset;

		// 注册场景：index 与 name 都可用来加载
		public static void AddScene (int index, string name, Action build)
		{
			scenes [index.ToString ()] = build;
			if (name != null) {
				scenes [name] = build;
				sceneIndex [name] = index;
			}
		}

		// 重新开始：清空所有物体、场景与输入（测试用）
		public static void Restart (RuntimePlatform platform = RuntimePlatform.LinuxPlayer, int width = 1080, int height = 720)
		{
			foreach (var g in all)
				markDestroyed (g);
			all = new List<GameObject> ();
			kept.Clear ();
			coroutines = new List<Coroutine> ();
			doomed.Clear ();
			scenes.Clear ();
			sceneIndex.Clear ();
			pendingScene = null;
			Platform = platform;
			Quit = false;
			Errors = 0;
			frame = 0;
			Time.time = 0;
			Screen.width = width;
			Screen.height = height;
			Input.Clear ();
			Input.mousePosition = Vector3.zero;
			Cursor.visible = true;
			Reset?.Invoke ();
			resetScriptStatics ();
		}

		// 新的一次运行：脚本类的静态字段回到初值（如 HomeController.Instence）；初值在脚本所在的程序集载入时记下
		static readonly Dictionary<FieldInfo, object> initialStatics = new Dictionary<FieldInfo, object> ();
		static Player ()
		{
			AppDomain.CurrentDomain.AssemblyLoad += (s, e) => snapshotStatics (e.LoadedAssembly);
			foreach (var asm in AppDomain.CurrentDomain.GetAssemblies ())
				snapshotStatics (asm);
		}
		static void snapshotStatics (Assembly asm)
		{
			if (!asm.GetReferencedAssemblies ().Any (n => n.Name == typeof (Player).Assembly.GetName ().Name))
				return;
			foreach (var t in asm.GetTypes ())
				if (typeof (MonoBehaviour).IsAssignableFrom (t) && !t.ContainsGenericParameters) {
					System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor (t.TypeHandle);
					foreach (var f in t.GetFields (BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (!f.IsLiteral && !f.IsInitOnly)
							initialStatics [f] = f.GetValue (null);
				}
		}
		static void resetScriptStatics ()
		{
			foreach (var pair in initialStatics)
				pair.Key.SetValue (null, pair.Value);
		}

		public static string ActiveScene { get; private set; }

		public static void LoadScene (string scene)
		{
			if (!scenes.ContainsKey (scene))
				throw new ArgumentException ("Scene '" + scene + "' couldn't be loaded because it has not been added to the build settings");
			Log ("[scene] load " + scene);
			foreach (var g in Roots ().ToList ())
				if (!kept.Contains (g))
					Destroy (g);
			ActiveScene = scene;
			building = true;
			try {
				scenes [scene] ();
			} finally {
				building = false;
			}
			foreach (var root in Roots ().ToList ())
				ActiveChanged (root, new List<MonoBehaviour> ());
		}
		internal static void RequestScene (string scene) => pendingScene = scene;
		internal static int SceneIndex (string name) => sceneIndex.TryGetValue (name, out var i) ? i : int.TryParse (name, out i) ? i : -1;

		public static void Frames (int n)
		{
			for (int i = 0; i < n && !Quit; i++)
				Frame ();
		}
		public static void Wait (float seconds) => Frames (Mathf.CeilToInt (seconds / FrameTime));

		/// <summary>
		/// Each frame calls Start, Update and LateUpdate and runs coroutines, but never calls
		/// FixedUpdate or OnGUI as Unity's player does.
		/// </summary>
		public static void Frame ()
		{
			frame++;
			foreach (var b in Behaviours ())
				if (!b.started && b.isActiveAndEnabled) {
					b.started = true;
					Call (b, "Start");
				}
			EarlyUpdate?.Invoke ();
			foreach (var b in Behaviours ())
				if (b.started && b.isActiveAndEnabled)
					Call (b, "Update");
			resume (false);
			foreach (var b in Behaviours ())
				if (b.started && b.isActiveAndEnabled)
					Call (b, "LateUpdate");
			destroyLater ();
			inEndOfFrame = true;
			resume (true);
			inEndOfFrame = false;
			destroyLater ();
			Time.time += FrameTime;
			Input.Clear ();
			if (pendingScene != null) {
				var s = pendingScene;
				pendingScene = null;
				LoadScene (s);
			}
		}

		internal static IEnumerable<GameObject> AllObjects () => all.Where (g => !g.destroyed).ToList ();
		internal static IEnumerable<GameObject> Roots () => all.Where (g => !g.destroyed && g.transform.parentField == null).ToList ();
		static IEnumerable<MonoBehaviour> Behaviours () => AllObjects ().SelectMany (g => g.components.OfType<MonoBehaviour> ()).ToList ();

		internal static void Register (GameObject g) => all.Add (g);
		internal static void DontDestroyOnLoad (Object o)
		{
			var g = o is Component c ? c.gameObject : o as GameObject;
			if (g != null)
				kept.Add (g.transform.root.gameObject);
		}

		// Object.Destroy：像 Unity 一样在本帧的 Update 之后才真正销毁（DestroyImmediate 立即销毁）
		static readonly List<Object> doomed = new List<Object> ();
		internal static void DestroyLater (Object o) => doomed.Add (o);
		static void destroyLater ()
		{
			var list = doomed.ToList ();
			doomed.Clear ();
			foreach (var o in list)
				Destroy (o);
		}

		internal static void Destroy (Object o)
		{
			if (!o)
				return;
			if (o is GameObject g) {
				if (g.activeInHierarchy)
					foreach (var b in g.Behaviours (true).Where (b => b.isActiveAndEnabled))
						disable (b);
				// OnDestroy is called on every script in the tree, even on objects that were never
				// active and never got Awake, whereas Unity calls it only on objects that were
				// active before.
				foreach (var b in g.Behaviours (true))
					Call (b, "OnDestroy");
				g.transform.parentField?.children.Remove (g.transform);
				markDestroyed (g);
			} else if (o is Component c && !(o is Transform)) {
				if (c is MonoBehaviour mb && mb.isActiveAndEnabled)
					disable (mb);
				c.gameObject.components.Remove (c);
				c.destroyed = true;
			} else
				o.destroyed = true;
		}
		static void markDestroyed (GameObject g)
		{
			g.destroyed = true;
			foreach (var c in g.components)
				c.destroyed = true;
			foreach (var t in g.transform.children)
				markDestroyed (t.gameObject);
		}
		static void disable (MonoBehaviour b)
		{
			foreach (var c in b.coroutines)
				c.done = true;
			Call (b, "OnDisable");
		}

		internal static void Added (Component c)
		{
			if (!building && c is MonoBehaviour mb && c.gameObject.activeInHierarchy) {
				awake (mb);
				if (mb.enabled)
					Call (mb, "OnEnable");
			}
		}
		internal static void Instantiated (GameObject g)
		{
			if (!building && g.activeInHierarchy)
				ActiveChanged (g, new List<MonoBehaviour> ());
		}
		static void awake (MonoBehaviour b)
		{
			if (b.awoken)
				return;
			b.awoken = true;
			Call (b, "Awake");
		}

		// 物体激活状态变化：首次激活调用 Awake，随后按前后差异调用 OnEnable / OnDisable
		internal static void ActiveChanged (GameObject g, List<MonoBehaviour> before)
		{
			if (building)
				return;
			var now = g.Behaviours (true).ToList ();
			foreach (var b in now)
				if (b.gameObject.activeInHierarchy)
					awake (b);
			foreach (var b in now)
				if (b.isActiveAndEnabled && !before.Contains (b))
					Call (b, "OnEnable");
			foreach (var b in before)
				if (!b.isActiveAndEnabled)
					disable (b);
		}
		internal static void EnabledChanged (MonoBehaviour b, bool enabled)
		{
			if (building)
				return;
			if (enabled) {
				awake (b);
				Call (b, "OnEnable");
			} else
				disable (b);
		}

		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo> ();
		internal static void Call (MonoBehaviour b, string name)
		{
			var key = (b.GetType (), name);
			if (!methods.TryGetValue (key, out var m)) {
				for (var t = b.GetType (); m == null && t != typeof (MonoBehaviour); t = t.BaseType)
					m = t.GetMethod (name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
				methods [key] = m;
			}
			if (m == null)
				return;
			Guard (() => {
				var r = m.Invoke (b, null);
				if (r is IEnumerator e)
					b.StartCoroutine (e);
			});
		}

		// 脚本里的异常像 Unity 一样打印出来，帧照常继续
		internal static void Guard (Action a)
		{
			try {
				a ();
			} catch (Exception e) {
				while (e is TargetInvocationException && e.InnerException != null)
					e = e.InnerException;
				Errors++;
				Log ("[exception] " + e.GetType ().Name + ": " + e.Message + "\n" + e.StackTrace);
			}
		}

		internal static void Log (string s) => Out.WriteLine (s);

		internal static Coroutine StartCoroutine (MonoBehaviour owner, IEnumerator routine)
		{
			var c = new Coroutine { owner = owner };
			if (routine == null)
				return c;
			c.stack.Push (routine);
			owner.coroutines.Add (c);
			coroutines.Add (c);
			step (c);
			return c;
		}

		static void step (Coroutine c)
		{
			c.wait = null;
			Guard (() => {
				while (!c.done && c.stack.Count > 0) {
					var top = c.stack.Peek ();
					if (!top.MoveNext ()) {
						c.stack.Pop ();
						continue;
					}
					var y = top.Current;
					if (y is IEnumerator e && !(y is CustomYieldInstruction)) {
						c.stack.Push (e);
						continue;
					}
					c.wait = y;
					c.readyFrame = inEndOfFrame && y is WaitForEndOfFrame ? frame + 1 : frame + (y is WaitForEndOfFrame ? 0 : 1);
					if (y is WaitForSeconds ws)
						c.readyTime = Time.time + ws.seconds;
					return;
				}
			});
			if (c.stack.Count == 0 || c.wait == null && !c.stack.Any ())
				c.done = true;
			if (c.done)
				c.owner.coroutines.Remove (c);
		}

		static bool ready (Coroutine c)
		{
			if (c.owner.destroyed || !c.owner.isActiveAndEnabled)
				c.done = true;
			if (c.done || frame < c.readyFrame)
				return false;
			switch (c.wait) {
			case WaitForSeconds _:
				return Time.time >= c.readyTime;
			case Coroutine other:
				return other.done;
			case CustomYieldInstruction cy:
				return !cy.keepWaiting;
			case AsyncOperation op:
				return op.isDone;
			default:
				return true;
			}
		}

		static void resume (bool endOfFrame)
		{
			foreach (var c in coroutines.ToList ())
				if ((c.wait is WaitForEndOfFrame) == endOfFrame && ready (c))
					step (c);
			coroutines.RemoveAll (c => c.done);
		}
	}

	public static class Time
	{
		public static float time { get; internal set; }
		/// <summary>
		/// deltaTime and unscaledDeltaTime are fixed at FrameTime (1/30 s), and
		/// realtimeSinceStartup equals the game clock, so none of these follows the wall clock as
		/// Unity's do.
		/// </summary>
		public static float deltaTime => Player.FrameTime;
		public static float unscaledDeltaTime => Player.FrameTime;
		public static float realtimeSinceStartup => time;
		public static int frameCount => Player.frame;
	}

	public static class Screen
	{
		public static int width { get; internal set; } = 1080;
		public static int height { get; internal set; } = 720;
		/// <summary>
		/// The fullscreen flag is ignored; only width and height change.
		/// </summary>
		public static void SetResolution (int w, int h, bool fullscreen)
		{
			width = w;
			height = h;
		}
	}

	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17 }

	public static class Application
	{
		public static RuntimePlatform platform => Player.Platform;
		public static string version = "1.0";
		public static string productName = "中医穴位经络";
		public static string dataPath => System.AppContext.BaseDirectory + "Assets";
		public static string streamingAssetsPath => dataPath + "/StreamingAssets";
		public static string persistentDataPath = Environment.GetEnvironmentVariable ("PERSISTENT_DATA_PATH") ?? Path.Combine (Path.GetTempPath (), "meridian-persistent");
		/// <summary>
		/// isPlaying is always true. OpenURL only logs the address instead of opening it. Quit only
		/// logs and sets Player.Quit, which stops Frames, rather than closing the application as
		/// Unity does.
		/// </summary>
		public static bool isPlaying => true;
		public static void OpenURL (string url) => Player.Log ("[OpenURL] " + url);
		public static void Quit ()
		{
			Player.Log ("[Application.Quit]");
			Player.Quit = true;
		}
	}

	public static class Cursor
	{
		public static bool visible = true;
	}

	public static class SystemInfo
	{
		/// <summary>
		/// This returns the machine name, not the per-device identifier Unity gives.
		/// </summary>
		public static string deviceUniqueIdentifier => Environment.MachineName;
		public static string graphicsDeviceVersion => "Stand-in renderer";
	}

	public static class Debug
	{
		public static void Log (object message) => Player.Log (message?.ToString () ?? "Null");
		public static void LogError (object message) => Player.Log ("[error] " + message);
		public static void LogWarning (object message) => Player.Log ("[warning] " + message);
	}

	/// <summary>
	/// These keys are numbered 0 to 5 here, not with Unity's values (Escape is 27 and Return 13 in
	/// Unity), so casting between KeyCode and int gives other results.
	/// </summary>
	public enum KeyCode { None, Escape, Return, Space, Backspace, Tab }
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public int fingerId;
		public Vector2 position;
		public Vector2 deltaPosition;
		public TouchPhase phase;
	}

	public static class Input
	{
		public static Vector3 mousePosition;
		public static Vector2 mouseScrollDelta;
		internal static readonly bool[] held = new bool[3], down = new bool[3], up = new bool[3];
		internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode> ();
		// 手机上指针就是第一根手指：左键按住（及抬起的那一帧）时有一个触点
		public static Touch[] touches => !(Player.Platform == RuntimePlatform.Android || Player.Platform == RuntimePlatform.IPhonePlayer) || !(held [0] || up [0]) ? new Touch[0]
			: new[] { new Touch { position = mousePosition, phase = down [0] ? TouchPhase.Began : up [0] ? TouchPhase.Ended : TouchPhase.Moved } };
		public static int touchCount => touches.Length;
		public static Touch GetTouch (int i) => touches [i];
		public static bool GetMouseButton (int b) => held [b];
		public static bool GetMouseButtonDown (int b) => down [b];
		public static bool GetMouseButtonUp (int b) => up [b];
		public static bool GetKeyDown (KeyCode k) => keysDown.Contains (k);

		// 每帧结束清掉只在一帧内成立的输入
		internal static void Clear ()
		{
			for (int i = 0; i < 3; i++)
				down [i] = up [i] = false;
			keysDown.Clear ();
			mouseScrollDelta = Vector2.zero;
		}
	}
}

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		public string name;
		public int buildIndex;
	}

	public static class SceneManager
	{
		public static void LoadScene (int index) => Player.RequestScene (index.ToString ());
		public static void LoadScene (string name) => Player.RequestScene (name);
		public static Scene GetActiveScene () => new Scene { name = Player.ActiveScene, buildIndex = Player.SceneIndex (Player.ActiveScene) };
	}
}
