// Stand-in for the Unity engine, written from the game's callers: the frame loop, scenes, time and input, and the
// small stand-in-only API through which the host (and the tests) play Unity's part:
//
//   Engine.AddSceneRoot(scene, rootName, scripts...)  a scene is its root objects: registers one root (a GameObject
//                                                     named rootName carrying those MonoBehaviour types)
//   Engine.LoadScene(scene)                           loads a scene now (the first scene); the game itself loads with
//                                                     Application.LoadLevel/LoadLevelAsync/LoadLevelAdditiveAsync
//   Engine.Tick(deltaTime)                            runs one frame; Engine.Run(frames, deltaTime) runs several
//   Engine.SetMouse(position) / SetMouseButton(button, down) / SetKey(key, down) / SetTouches(touches...) / SetAxis(name, v)
//                                                     input as Input reports it from the next frame on
//   Engine.ClickGUI(point)                            a click at a point of the OnGUI screen (pixels from the top left),
//                                                     answered by the GUI.Button there in the next frame's OnGUI pass
//   Engine.GUIText / GUIRects                         the texts the last OnGUI pass drew (labels, boxes, buttons), and
//                                                     where (in the same order)
//   Engine.Roots()                                    the root objects of the loaded scenes (to walk what is on screen)
//   Engine.Reset()                                    forgets the whole world (objects, scenes, coroutines, time, input)
//   Engine.QuitRequested                              true once the game called Application.Quit
//   Engine.Errors                                     every Debug.LogError / exception logged since the last Reset
//   Engine.SceneLoaded                                called with a scene's name once its roots are made (the host
//                                                     gives them the content the scene holds)
//   Engine.ExecutionOrder                             the project's script execution order: a script type's order
//                                                     (default 0); each frame's scripts start and update lowest first
//
// A frame: Start (for scripts not yet started), Update, Invokes, coroutines, LateUpdate, OnGUI, scene loads, destruction.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public static class Engine
	{
		static readonly Dictionary<string, List<KeyValuePair<string, Type[]>>> s_Scenes = new Dictionary<string, List<KeyValuePair<string, Type[]>>>();
		static readonly List<AsyncOperation> s_PendingLoads = new List<AsyncOperation>();

		public static bool QuitRequested { get; internal set; }
		public static readonly List<string> Errors = new List<string>();
		public static Action<string> SceneLoaded;
		public static readonly Dictionary<Type, int> ExecutionOrder = new Dictionary<Type, int>();

		public static void AddSceneRoot(string scene, string rootName, params Type[] scripts)
		{
			List<KeyValuePair<string, Type[]>> roots;
			if (!s_Scenes.TryGetValue(scene, out roots))
				s_Scenes[scene] = roots = new List<KeyValuePair<string, Type[]>>();
			roots.Add(new KeyValuePair<string, Type[]>(rootName, scripts));
		}

		public static void LoadScene(string scene) { Load(scene, false); }

		public static void Tick(float deltaTime)
		{
			Time.BeginFrame(deltaTime);
			Input.BeginFrame();
			MonoBehaviour[] all = World.Behaviours.ToArray();
			if (ExecutionOrder.Count > 0)
				all = all.OrderBy(Order).ToArray();
			foreach (MonoBehaviour b in all)
				if (!b.m_Started && Live(b))
				{
					b.m_Started = true;
					World.Call(b, "Start");
				}
			foreach (MonoBehaviour b in all)
				if (b.m_Started && Live(b))
					World.Call(b, "Update");
			Scheduler.RunInvokes();
			Scheduler.RunCoroutines();
			foreach (MonoBehaviour b in all)
				if (b.m_Started && Live(b))
					World.Call(b, "LateUpdate");
			GUI.s_Drawn = new List<string>();
			GUI.s_Rects = new List<Rect>();
			foreach (MonoBehaviour b in all)
				if (b.m_Started && Live(b))
					World.Call(b, "OnGUI");
			GUI.s_Click = null;
			foreach (AsyncOperation op in s_PendingLoads.ToArray())
			{
				s_PendingLoads.Remove(op);
				Load(op.m_Scene, op.m_Additive);
				op.m_Progress = 1f;
				op.m_Done = true;
			}
			World.ProcessDestroyQueue();
		}

		// a script's order (stable: scripts of one order keep the order they came in)
		static int Order(MonoBehaviour b)
		{
			int order;
			ExecutionOrder.TryGetValue(b.GetType(), out order);
			return order;
		}

		public static void Run(int frames, float deltaTime)
		{
			for (int i = 0; i < frames; i++)
				Tick(deltaTime);
		}

		public static void SetMouse(Vector3 position) { Input.s_MousePosition = position; }
		public static void SetMouseButton(int button, bool down) { Input.Set(Input.s_Buttons, button, down); }
		public static void SetKey(KeyCode key, bool down) { Input.Set(Input.s_Keys, (int)key, down); }
		public static void SetTouches(params Touch[] touches) { Input.s_Touches = touches ?? new Touch[0]; }
		public static void SetAxis(string name, float value) { Input.s_Axes[name] = value; }

		public static void ClickGUI(Vector2 point) { GUI.s_Click = point; }
		public static string[] GUIText { get { return GUI.s_Drawn.ToArray(); } }
		public static Rect[] GUIRects { get { return GUI.s_Rects.ToArray(); } }

		public static GameObject[] Roots() { return World.Roots.ToArray(); }
		// how many elements a placeholder's serialized array gets (a real prefab holds its own count)
		public static int PlaceholderArrayLength
		{
			get { return Placeholders.ArrayLength; }
			set { Placeholders.ArrayLength = value; }
		}
		// the same for one field, "Type.field" (e.g. "GUIHero.m_ToInterface": its 6 tabs)
		public static System.Collections.Generic.Dictionary<string, int> PlaceholderArrayLengths { get { return Placeholders.FieldArrayLengths; } }

		public static void Reset()
		{
			World.Reset();
			Scheduler.Reset();
			s_Scenes.Clear();
			s_PendingLoads.Clear();
			Time.Reset();
			Input.Reset();
			GUI.s_Click = null;
			GUI.s_Drawn.Clear();
			GUI.s_Rects.Clear();
			Resources.Reset();
			Application.s_LoadedLevelName = "";
			QualitySettings.SetQualityLevel(3);
			RenderSettings.skybox = null;
			QuitRequested = false;
			SceneLoaded = null;
			ExecutionOrder.Clear();
			Placeholders.ArrayLength = Placeholders.DefaultArrayLength;
			Placeholders.FieldArrayLengths.Clear();
			lock (Errors)
				Errors.Clear();
		}

		static bool Live(MonoBehaviour b)
		{
			return !b.m_Destroyed && b.enabled && b.m_Awoken && b.m_GameObject.activeInHierarchy;
		}

		internal static AsyncOperation QueueLoad(string scene, bool additive)
		{
			AsyncOperation op = new AsyncOperation();
			op.m_Scene = scene;
			op.m_Additive = additive;
			s_PendingLoads.Add(op);
			return op;
		}

		// Destroys the old roots (unless additive or kept with DontDestroyOnLoad), then makes the scene's roots.
		static void Load(string scene, bool additive)
		{
			List<KeyValuePair<string, Type[]>> roots;
			if (!s_Scenes.TryGetValue(scene, out roots))
			{
				Debug.LogWarning("Scene '" + scene + "' has no registered roots; it loads empty.");
				roots = new List<KeyValuePair<string, Type[]>>();
			}
			if (!additive)
			{
				foreach (GameObject go in World.Roots.ToArray())
					if (!go.m_DontDestroyOnLoad)
						World.DestroyNow(go);
				Application.s_LoadedLevelName = scene;
			}
			foreach (KeyValuePair<string, Type[]> r in roots)
				Placeholders.MakeRoot(r.Key, r.Value);
			if (SceneLoaded != null)
				SceneLoaded(scene);
		}
	}

	public static class Time
	{
		static float s_DeltaTime;
		static float s_Time;
		static float s_Realtime;
		static int s_FrameCount;
		static float s_TimeScale = 1f;

		// Scaled by timeScale.
		public static float deltaTime { get { return s_DeltaTime; } }
		internal static float time { get { return s_Time; } }
		// Seconds of all ticked frames, unscaled, since the process started (a new world goes on counting, as the game's
		// statics remember times of it: GDLogin's last sign-in or sign-out)
		public static float realtimeSinceStartup { get { return s_Realtime; } }
		internal static int frameCount { get { return s_FrameCount; } }
		public static float timeScale
		{
			get { return s_TimeScale; }
			set { s_TimeScale = value < 0f ? 0f : value; }
		}

		internal static void BeginFrame(float dt)
		{
			s_FrameCount++;
			s_Realtime += dt;
			s_DeltaTime = dt * s_TimeScale;
			s_Time += s_DeltaTime;
		}

		internal static void Reset()
		{
			s_DeltaTime = 0f;
			s_Time = 0f;
			s_FrameCount = 0;
			s_TimeScale = 1f;
		}
	}

	public enum TouchPhase
	{
		Began = 0,
		Moved = 1,
		Stationary = 2,
		Ended = 3,
	}

	public struct Touch
	{
		public Vector2 position;
		public TouchPhase phase;
	}

	public enum KeyCode
	{
		Escape = 27,
		Home = 278,
	}

	// As the host sets it (Engine.Set*); "Down"/"Up" are the changes since the previous frame.
	public static class Input
	{
		internal static Vector3 s_MousePosition;
		internal static readonly HashSet<int> s_Buttons = new HashSet<int>();
		internal static readonly HashSet<int> s_Keys = new HashSet<int>();
		internal static Touch[] s_Touches = new Touch[0];
		internal static readonly Dictionary<string, float> s_Axes = new Dictionary<string, float>();
		static readonly HashSet<int> s_ButtonsBefore = new HashSet<int>();
		static readonly HashSet<int> s_KeysBefore = new HashSet<int>();
		static readonly HashSet<int> s_ButtonsFrame = new HashSet<int>();
		static readonly HashSet<int> s_KeysFrame = new HashSet<int>();

		public static Vector3 mousePosition { get { return s_MousePosition; } }
		public static bool GetMouseButton(int button) { return s_ButtonsFrame.Contains(button); }
		public static bool GetMouseButtonDown(int button) { return s_ButtonsFrame.Contains(button) && !s_ButtonsBefore.Contains(button); }
		public static bool GetMouseButtonUp(int button) { return !s_ButtonsFrame.Contains(button) && s_ButtonsBefore.Contains(button); }
		public static bool GetKeyDown(KeyCode key) { return s_KeysFrame.Contains((int)key) && !s_KeysBefore.Contains((int)key); }
		public static int touchCount { get { return s_Touches.Length; } }
		public static Touch GetTouch(int index) { return s_Touches[index]; }
		public static float GetAxis(string axisName)
		{
			float v;
			return s_Axes.TryGetValue(axisName, out v) ? v : 0f;
		}

		internal static void Set(HashSet<int> set, int id, bool down)
		{
			if (down)
				set.Add(id);
			else
				set.Remove(id);
		}

		internal static void BeginFrame()
		{
			Copy(s_ButtonsFrame, s_ButtonsBefore);
			Copy(s_Buttons, s_ButtonsFrame);
			Copy(s_KeysFrame, s_KeysBefore);
			Copy(s_Keys, s_KeysFrame);
		}

		static void Copy(HashSet<int> from, HashSet<int> to)
		{
			to.Clear();
			to.UnionWith(from);
		}

		internal static void Reset()
		{
			s_MousePosition = Vector3.zero;
			s_Buttons.Clear();
			s_Keys.Clear();
			s_ButtonsBefore.Clear();
			s_KeysBefore.Clear();
			s_ButtonsFrame.Clear();
			s_KeysFrame.Clear();
			s_Touches = new Touch[0];
			s_Axes.Clear();
		}
	}
}
