// Part of the Unity engine stand-in (no Unity counterpart): the host API through which the
// Player program (stubs/UnityPlayer) and tests drive the engine. No first-commit file uses it.
//
//   Levels
//     EngineHost.RegisterLevel(int index, string name, Action createRoots)
//         The action creates the level's root objects, normally with CreateSceneObject.
//         Application.LoadLevel(index|name) destroys every scene object not kept with
//         DontDestroyOnLoad (at the end of the frame it is called in, as Object.Destroy does),
//         LoadLevelAdditive keeps them; both (and their Async forms) run at the start of the
//         next Frame(). After the action, OnLevelWasLoaded(index) is sent.
//     EngineHost.CreateSceneObject(string name, params Type[] components) -> GameObject
//         A scene root object as Unity would load it: its components' serializable fields are
//         filled as deserialized (see EngineHost.Placeholders.cs); a field of component type
//         takes an object of that type already in the scene, else a blank prefab asset (no
//         messages). The root is a blank placeholder too: it gets the components and children
//         (Transform.Find) it is asked for. Awake/OnEnable run after the level's action has made
//         all its objects.
//   Frames
//     EngineHost.Frame()        one frame: pending level loads, input, Start, FixedUpdate (as
//                               often as fixedDeltaTime fits), Update, Invoke timers,
//                               coroutines, LateUpdate, OnGUI passes (Layout + input events,
//                               Layout + Repaint), WaitForEndOfFrame coroutines, Destroy. A
//                               script whose Destroy waits for the frame's end gets no further
//                               Update, LateUpdate or OnGUI in it.
//     EngineHost.Frames(int n)  n frames.
//     EngineHost.FrameStep      game seconds of the next frame (default 1/30; the Player in
//                               real time sets it to the real time each frame took): Time.time
//                               and Time.deltaTime advance by it (scaled by Time.timeScale).
//     EngineHost.Busy           true while a WWW request or an async level load is pending.
//     EngineHost.RequestsPending  true while a WWW request is pending.
//   Draw list
//     EngineHost.DrawList       List<DrawnControl> of the last Repaint pass (kind, text, image,
//                               rect on screen, visibleRect, enabled, interactive, on).
//     EngineHost.FindControl(string text) -> DrawnControl
//                               the topmost visible control whose text equals text (trimmed,
//                               case-insensitive), preferring clickable ones; null if none.
//   Input (coordinates: GUI screen pixels, origin top-left, 640x960, as in DrawList)
//     EngineHost.Click(x, y)    queues a tap, as a phone gives it: in the next frame Input
//                               reports the press (GetMouseButtonDown, touch Began) and then
//                               the GUI control hit gets MouseDown; in the frame after, Input
//                               reports the release (GetMouseButtonUp, touch Ended) to the
//                               scripts' Update and then the GUI gets MouseUp (a Button returns
//                               true, a Toggle flips).
//     EngineHost.ClickText(string text) -> bool   Click at the centre of FindControl(text).
//     EngineHost.Drag(x1, y1, x2, y2[, holdFrames, moveFrames])
//                               queues a drag (after queued clicks): in its first frame the
//                               GUI gets MouseDown at (x1, y1) and Input reports the press
//                               (GetMouseButtonDown, touch Began); it is held there holdFrames
//                               frames (default DragHold, 18: 0.6 s, past the game's long
//                               press, 0.5 s on Android; touch Stationary), moves in moveFrames
//                               equal steps (default 10) to (x2, y2) (GUI MouseDrag, mousePosition
//                               following, touch Moved) and is released there in the next
//                               frame (GUI MouseUp, GetMouseButtonUp, touch Ended). A Button
//                               pressed at the start is not clicked when the end is elsewhere.
//                               EngineHost.DragFrames(holdFrames, moveFrames): frames it takes.
//     EngineHost.Type(string text)  to the open TouchScreenKeyboard (the phone's keyboard: the
//                               game's native input box and the Android chat bar open it) at
//                               once (a final "\n" closes it as done), else in the next frame to
//                               the text field that has keyboard focus (a clicked TextField/
//                               PasswordField/TextArea); "\b" deletes a character.
//                               Input.inputString too.
//     EngineHost.PressEscape()  the back key: Input.GetKeyDown(KeyCode.Escape) next frame.
//     EngineHost.Scroll(delta)  Input.GetAxis("Mouse ScrollWheel") next frame.
//   Other
//     EngineHost.Platform       Application.platform (default Android: the phone the game
//                               ships on; isEditor is false).
//     EngineHost.DataRoot       folder for PlayerPrefs, persistentDataPath, temporaryCachePath
//                               (default ./UnityPlayerData under the current directory).
//     EngineHost.Errors         messages of Debug.LogError and of exceptions thrown by scripts
//                               (scripts' exceptions are logged and the frame goes on, as Unity).
//     EngineHost.LogToConsole   Debug.Log* print to the console (default true).
//     EngineHost.ResourcesRoot  folder read as Unity's Resources folder for TextAssets and textures
//                               (path + .txt/.bytes/.json/.xml/.csv or .png/.jpg) and prefab
//                               values (Views/, see EngineHost.Views.cs); default: Resources
//                               beside the program if it exists; null: none.
//     EngineHost.OpenedUrls     URLs given to Application.OpenURL.
//     Native views              plug-ins' views over the game's (the Android chat bar) draw
//                               through GUI after every script's OnGUI, in front of them.
//     EngineHost.QuitRequested  set by Application.Quit.
//     EngineHost.Shutdown()     sends OnApplicationQuit to every script.
//     EngineHost.Reset()        a fresh engine for the next test in the same process (the engine
//                               is static: tests that use it must not run in parallel).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static partial class EngineHost
	{
		sealed class DragMove
		{
			public Vector2 from;
			public Vector2 to;
			public int hold;
			public int move;
			public int step;
		}

		sealed class LevelLoad
		{
			public int index;
			public string name;
			public bool additive;
			public AsyncOperation operation;
		}

		static readonly Dictionary<int, Action> levels = new Dictionary<int, Action>();
		static readonly Dictionary<int, string> levelNames = new Dictionary<int, string>();
		static readonly List<LevelLoad> pendingLoads = new List<LevelLoad>();
		static readonly Queue<Vector2> clicks = new Queue<Vector2>();
		static readonly Queue<string> typing = new Queue<string>();
		static bool escapePending;
		static float scrollPending;
		static bool releasePending;
		static Vector2 releaseAt;
		static EventType tapEvent;
		static readonly Queue<DragMove> drags = new Queue<DragMove>();
		static DragMove dragging;
		static EventType dragEvent;
		static Rect dragPressed;
		static List<DrawnControl> drawList = new List<DrawnControl>();
		static string dataRoot;
		static readonly List<Action> nativeViews = new List<Action>();

		internal static int loadedLevel = -1;
		internal static string loadedLevelName = "";
		internal static float levelLoadTime;

		public static float FrameStep = 1f / 30f;
		public static RuntimePlatform Platform = RuntimePlatform.Android;
		public static readonly List<string> Errors = new List<string>();
		public static readonly List<string> OpenedUrls = new List<string>();
		public static bool QuitRequested;
		public static bool LogToConsole = true;
		public static string ResourcesRoot = DefaultResourcesRoot();

		public static string DataRoot
		{
			get
			{
				if (dataRoot == null)
					dataRoot = Path.Combine(Directory.GetCurrentDirectory(), "UnityPlayerData");
				return dataRoot;
			}
			set
			{
				dataRoot = value;
				PlayerPrefs.Reload();
			}
		}

		public static List<DrawnControl> DrawList
		{
			get { return drawList; }
		}

		public static bool Busy
		{
			get { return WWW.Running > 0 || pendingLoads.Count > 0; }
		}

		public static bool RequestsPending
		{
			get { return WWW.Running > 0; }
		}

		internal static bool LevelLoadPending
		{
			get { return pendingLoads.Count > 0; }
		}

		internal static int LevelCount
		{
			get
			{
				int count = 0;
				foreach (int index in levels.Keys)
					count = Math.Max(count, index + 1);
				return count;
			}
		}

		// ---- levels ----

		public static void RegisterLevel(int index, string name, Action createRoots)
		{
			levels[index] = createRoots;
			levelNames[index] = name == null ? "" : name;
		}

		// As Unity's LoadLevel: the scene's objects (not kept with DontDestroyOnLoad) are destroyed
		// at the frame's end, so they get no further Update, LateUpdate or OnGUI in this frame; the
		// new level's objects start in the next frame.
		internal static void LoadLevel(int index, string name, bool additive)
		{
			if (!additive)
			{
				foreach (GameObject go in SceneObjects())
				{
					if (go.transform.parent == null && !go.keepOnLoad)
						QueueDestroy(go, 0f);
				}
			}
			LoadLevelLater(index, name, additive);
		}

		internal static AsyncOperation LoadLevelLater(int index, string name, bool additive)
		{
			LevelLoad load = new LevelLoad();
			load.index = index;
			load.name = name;
			load.additive = additive;
			load.operation = new AsyncOperation();
			pendingLoads.Add(load);
			return load.operation;
		}

		static void RunLevelLoads()
		{
			while (pendingLoads.Count > 0)
			{
				LevelLoad load = pendingLoads[0];
				pendingLoads.RemoveAt(0);
				int index = load.index;
				if (load.name != null)
				{
					index = -1;
					foreach (KeyValuePair<int, string> kv in levelNames)
					{
						if (kv.Value == load.name)
							index = kv.Key;
					}
				}
				Action create;
				if (!levels.TryGetValue(index, out create))
				{
					Debug.LogError("Level '" + (load.name != null ? load.name : index.ToString()) + "' (index " + index + ") couldn't be loaded because it is not in the Player's level table");
					load.operation.done = true;
					continue;
				}
				if (!load.additive)
				{
					foreach (GameObject go in SceneObjects())
					{
						if (go.transform.parent == null && !go.keepOnLoad)
							DestroyNow(go);
					}
					loadedLevel = index;
					loadedLevelName = levelNames[index];
					levelLoadTime = Time.gameTime;
				}
				loadingLevel++;
				try
				{
					create();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
				}
				finally
				{
					loadingLevel--;
				}
				FinishSceneObjects();
				load.operation.done = true;
				foreach (MonoBehaviour mb in Behaviours())
				{
					if (mb.awoken && mb.gameObject.activeInHierarchy)
						Send(mb, "OnLevelWasLoaded", index);
				}
			}
		}

		// ---- input ----

		public static void Click(float x, float y)
		{
			clicks.Enqueue(new Vector2(x, y));
		}

		public static void Drag(float x1, float y1, float x2, float y2)
		{
			Drag(x1, y1, x2, y2, DragHold, 10);
		}

		public static void Drag(float x1, float y1, float x2, float y2, int holdFrames, int moveFrames)
		{
			DragMove d = new DragMove();
			d.from = new Vector2(x1, y1);
			d.to = new Vector2(x2, y2);
			d.hold = Math.Max(0, holdFrames);
			d.move = Math.Max(1, moveFrames);
			drags.Enqueue(d);
		}

		// Frames a drag holds its press by default: 0.6 s, past the game's long press (0.4 s, 0.5 s
		// on Android).
		public const int DragHold = 18;

		// Frames from a drag's press to its release, both included.
		public static int DragFrames(int holdFrames, int moveFrames)
		{
			return 1 + Math.Max(0, holdFrames) + Math.Max(1, moveFrames) + 1;
		}

		public static DrawnControl FindControl(string text)
		{
			string wanted = text.Trim();
			DrawnControl best = null;
			int bestRank = -1;
			foreach (DrawnControl d in drawList)
			{
				if (!d.visible || !string.Equals(d.text.Trim(), wanted, StringComparison.OrdinalIgnoreCase))
					continue;
				int rank = d.interactive && d.enabled ? 1 : 0;
				if (rank > bestRank || (rank == bestRank && d.depth <= best.depth))
				{
					best = d;
					bestRank = rank;
				}
			}
			return best;
		}

		public static bool ClickText(string text)
		{
			DrawnControl d = FindControl(text);
			if (d == null)
				return false;
			Click(d.center.x, d.center.y);
			return true;
		}

		public static void Type(string text)
		{
			if (string.IsNullOrEmpty(text))
				return;
			if (TouchScreenKeyboard.Receive(text))
				return;
			typing.Enqueue(text);
		}

		public static void Scroll(float delta)
		{
			scrollPending += delta;
		}

		public static void PressEscape()
		{
			escapePending = true;
		}

		static Vector2 ToInput(Vector2 guiPoint)
		{
			return new Vector2(guiPoint.x, Screen.height - guiPoint.y);
		}

		// Sets Input for this frame; returns the tap's press or release to hand to the GUI (tapEvent
		// MouseDown or MouseUp), if any.
		static bool BeginInput(out Vector2 click)
		{
			click = Vector2.zero;
			tapEvent = EventType.Ignore;
			Input.buttonDown = false;
			Input.buttonUp = false;
			Input.typed = "";
			Input.escapeDown = escapePending;
			Input.escapeHeld = escapePending;
			escapePending = false;
			Input.scroll = scrollPending;
			scrollPending = 0f;
			Input.lastPointer = Input.pointer;
			if (releasePending)
			{
				releasePending = false;
				Input.buttonHeld = false;
				Input.buttonUp = true;
				Input.phase = TouchPhase.Ended;
				Input.touching = true;
				click = releaseAt;
				tapEvent = EventType.MouseUp;
				return true;
			}
			Input.touching = false;
			dragEvent = EventType.Ignore;
			if (dragging == null && clicks.Count == 0 && drags.Count > 0)
			{
				dragging = drags.Dequeue();
				dragging.step = 0;
			}
			if (dragging != null)
			{
				StepDrag();
				return false;
			}
			if (clicks.Count == 0)
				return false;
			click = clicks.Dequeue();
			Vector2 p = ToInput(click);
			Input.pointer = new Vector3(p.x, p.y, 0f);
			Input.lastPointer = Input.pointer;
			Input.buttonDown = true;
			Input.buttonHeld = true;
			Input.phase = TouchPhase.Began;
			Input.touching = true;
			releasePending = true;
			releaseAt = click;
			tapEvent = EventType.MouseDown;
			return true;
		}

		// One frame of the current drag: press, hold, move steps, release.
		static void StepDrag()
		{
			DragMove d = dragging;
			int step = d.step++;
			Vector2 at;
			Input.touching = true;
			Input.buttonHeld = true;
			if (step == 0)
			{
				at = d.from;
				Input.buttonDown = true;
				Input.phase = TouchPhase.Began;
				dragEvent = EventType.MouseDown;
			}
			else if (step <= d.hold)
			{
				at = d.from;
				Input.phase = TouchPhase.Stationary;
			}
			else if (step <= d.hold + d.move)
			{
				at = Vector2.Lerp(d.from, d.to, (float)(step - d.hold) / d.move);
				Input.phase = TouchPhase.Moved;
				dragEvent = EventType.MouseDrag;
			}
			else
			{
				at = d.to;
				Input.buttonHeld = false;
				Input.buttonUp = true;
				Input.phase = TouchPhase.Ended;
				dragEvent = EventType.MouseUp;
				dragging = null;
			}
			Vector2 p = ToInput(at);
			Input.pointer = new Vector3(p.x, p.y, 0f);
			if (step == 0)
				Input.lastPointer = Input.pointer;
		}

		// ---- the frame ----

		public static void Frames(int n)
		{
			for (int i = 0; i < n; i++)
				Frame();
		}

		public static void Frame()
		{
			Time.frames++;
			Time.frameDelta = FrameStep * Time.timeScale;
			Time.gameTime += Time.frameDelta;
			Time.unscaledGameTime += FrameStep;

			FlushDestroys();
			RunLevelLoads();

			Vector2 click;
			bool clicked = BeginInput(out click);
			string typed = typing.Count > 0 ? typing.Dequeue() : null;
			if (typed != null)
				Input.typed = typed;

			RunStarts();
			while (Time.fixedGameTime + Time.fixedDeltaTime <= Time.gameTime)
			{
				Time.fixedGameTime += Time.fixedDeltaTime;
				CallAll("FixedUpdate");
			}
			CallAll("Update");
			RunInvokes();
			StepCoroutines(false);
			FlushDestroys();
			CallAll("LateUpdate");
			RunGUI(clicked, click, typed);
			StepCoroutines(true);
			FlushDestroys();
		}

		static void RunGUI(bool clicked, Vector2 click, string typed)
		{
			List<MonoBehaviour> scripts = new List<MonoBehaviour>();
			foreach (MonoBehaviour mb in Behaviours())
			{
				if (mb.started && mb.isActiveAndEnabled && FindMessage(mb.GetType(), "OnGUI", 0) != null)
					scripts.Add(mb);
			}
			// Back to front: higher GUI.depth first (a stable sort keeps creation order).
			List<MonoBehaviour> ordered = new List<MonoBehaviour>();
			foreach (MonoBehaviour mb in scripts)
			{
				int at = ordered.Count;
				while (at > 0 && ordered[at - 1].guiDepth < mb.guiDepth)
					at--;
				ordered.Insert(at, mb);
			}
			Vector2 pointer = new Vector2(Input.pointer.x, Screen.height - Input.pointer.y);
			if (clicked && tapEvent == EventType.MouseDown)
			{
				List<DrawnControl> layout = GUIPass(ordered, EventType.Layout, click);
				GUI.SetTarget(layout, click);
				GUIPass(ordered, EventType.MouseDown, click);
			}
			else if (clicked)
			{
				GUIPass(ordered, EventType.Layout, click);
				GUIPass(ordered, EventType.MouseUp, click);
				GUI.ClearTarget();
			}
			if (dragEvent == EventType.MouseDown)
			{
				List<DrawnControl> layout = GUIPass(ordered, EventType.Layout, pointer);
				GUI.SetTarget(layout, pointer);
				dragPressed = Rect.zero;
				int pressedDepth = 0;
				foreach (DrawnControl d in layout)
				{
					if (d.interactive && d.enabled && d.visible && d.visibleRect.Contains(pointer) && (dragPressed.width == 0f || d.depth < pressedDepth))
					{
						dragPressed = d.visibleRect;
						pressedDepth = d.depth;
					}
				}
				GUIPass(ordered, EventType.MouseDown, pointer);
			}
			else if (dragEvent == EventType.MouseDrag)
			{
				GUIPass(ordered, EventType.Layout, pointer);
				GUIPass(ordered, EventType.MouseDrag, pointer);
			}
			else if (dragEvent == EventType.MouseUp)
			{
				GUIPass(ordered, EventType.Layout, pointer);
				if (!dragPressed.Contains(pointer))
					GUI.ClearTarget();
				GUIPass(ordered, EventType.MouseUp, pointer);
				GUI.ClearTarget();
			}
			if (typed != null && GUI.HasFocusedField)
			{
				GUIPass(ordered, EventType.Layout, pointer);
				GUI.typedText = typed;
				GUIPass(ordered, EventType.KeyDown, pointer);
				GUI.typedText = null;
			}
			if (Input.escapeDown)
			{
				GUIPass(ordered, EventType.Layout, pointer);
				Event.Set(EventType.KeyDown, pointer);
				Event.current.keyCode = KeyCode.Escape;
				GUIPass(ordered, EventType.KeyDown, pointer, false);
			}
			GUIPass(ordered, EventType.Layout, pointer);
			drawList = GUIPass(ordered, EventType.Repaint, pointer);
			Event.Set(EventType.Layout, pointer);
		}

		static List<DrawnControl> GUIPass(List<MonoBehaviour> scripts, EventType type, Vector2 point)
		{
			return GUIPass(scripts, type, point, true);
		}

		static List<DrawnControl> GUIPass(List<MonoBehaviour> scripts, EventType type, Vector2 point, bool newEvent)
		{
			List<DrawnControl> list = new List<DrawnControl>();
			GUI.passList = list;
			if (newEvent)
				Event.Set(type, point);
			foreach (MonoBehaviour mb in scripts)
			{
				if (mb.destroyed || !mb.isActiveAndEnabled || DestroyPending(mb))
					continue;
				GUI.BeginOnGUI(mb);
				try
				{
					Send(mb, "OnGUI");
				}
				finally
				{
					GUI.EndOnGUI(mb);
				}
			}
			// the device's native views lie over the game's view
			foreach (Action view in nativeViews.ToArray())
			{
				GUI.BeginOnGUI(null);
				GUI.depth = NativeViewDepth;
				try
				{
					view();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
				}
				finally
				{
					GUI.EndOnGUI(null);
				}
			}
			GUI.passList = new List<DrawnControl>();
			return list;
		}

		// ---- native views (plug-ins' views over the game's, e.g. the Android chat bar) ----

		internal const int NativeViewDepth = -1000000;

		// draw runs in every GUI pass after the scripts' OnGUI, in front of them (GUI.depth
		// NativeViewDepth), until Reset.
		internal static void AddNativeView(Action draw)
		{
			if (!nativeViews.Contains(draw))
				nativeViews.Add(draw);
		}

		internal static bool HasNativeView(Action draw)
		{
			return nativeViews.Contains(draw);
		}

		// Back to a fresh engine (for tests in one process): every object destroyed without
		// messages, queues, levels, time, input, focus, errors and GUI state cleared.
		public static void Reset()
		{
			foreach (GameObject go in SceneObjects())
			{
				foreach (Component c in go.components)
					c.destroyed = true;
				go.destroyed = true;
			}
			sceneObjects.Clear();
			behaviours.Clear();
			startPending.Clear();
			destroyQueue.Clear();
			timedDestroys.Clear();
			unfinishedSceneObjects.Clear();
			coroutines.Clear();
			invokes.Clear();
			levels.Clear();
			levelNames.Clear();
			pendingLoads.Clear();
			nativeViews.Clear();
			clicks.Clear();
			typing.Clear();
			escapePending = false;
			releasePending = false;
			drags.Clear();
			dragging = null;
			dragEvent = EventType.Ignore;
			scrollPending = 0f;
			drawList = new List<DrawnControl>();
			loadedLevel = -1;
			loadedLevelName = "";
			levelLoadTime = 0f;
			FrameStep = 1f / 30f;
			Time.gameTime = 0f;
			Time.unscaledGameTime = 0f;
			Time.fixedGameTime = 0f;
			Time.frameDelta = 0f;
			Time.frames = 0;
			Time.timeScale = 1f;
			Input.buttonHeld = false;
			Input.buttonDown = false;
			Input.buttonUp = false;
			Input.touching = false;
			Input.typed = "";
			Input.escapeDown = false;
			Input.escapeHeld = false;
			Input.scroll = 0f;
			GUI.ClearTarget();
			GUI.ClearFocus();
			TouchScreenKeyboard.current = null;
			Resources.UnloadUnusedAssets();
			Application.logHandler = null;
			Errors.Clear();
			OpenedUrls.Clear();
			QuitRequested = false;
		}

		public static void Shutdown()
		{
			foreach (MonoBehaviour mb in Behaviours())
			{
				if (mb.awoken)
					Send(mb, "OnApplicationQuit");
			}
		}
	}
}
