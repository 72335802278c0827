// Stand-in for UnityEngine.Input (Unity engine): answers from the Player's queued input
// (EngineHost.Click/Press/Release/Type). A click presses in one frame (GetMouseButtonDown,
// touch phase Began) and releases in the next (GetMouseButtonUp, touch phase Ended). Positions
// are in pixels with the origin at the bottom left, as in Unity.
namespace UnityEngine
{
	public sealed class Input
	{
		internal static bool buttonHeld;
		internal static bool buttonDown;
		internal static bool buttonUp;
		internal static Vector3 pointer;
		internal static Vector3 lastPointer;
		internal static TouchPhase phase;
		internal static bool touching;
		internal static string typed = "";
		internal static bool escapeDown;
		internal static bool escapeHeld;
		internal static float scroll;

		public static bool multiTouchEnabled = true;

		public static Vector3 mousePosition
		{
			get { return pointer; }
		}

		public static bool GetMouseButton(int button)
		{
			return button == 0 && buttonHeld;
		}

		public static bool GetMouseButtonDown(int button)
		{
			return button == 0 && buttonDown;
		}

		public static bool GetMouseButtonUp(int button)
		{
			return button == 0 && buttonUp;
		}

		public static int touchCount
		{
			get { return touching ? 1 : 0; }
		}

		public static Touch[] touches
		{
			get
			{
				if (!touching)
					return new Touch[0];
				return new Touch[] { GetTouch(0) };
			}
		}

		public static Touch GetTouch(int index)
		{
			if (!touching || index != 0)
				throw new System.IndexOutOfRangeException("Index out of bounds.");
			Touch t = new Touch();
			t.id = 0;
			t.pos = pointer;
			t.delta = pointer - lastPointer;
			t.touchPhase = phase;
			t.taps = 1;
			return t;
		}

		public static string inputString
		{
			get { return typed; }
		}

		public static bool anyKeyDown
		{
			get { return buttonDown || escapeDown || typed.Length > 0; }
		}

		// "Mouse ScrollWheel" from EngineHost.Scroll; "Mouse X" / "Mouse Y" from the pointer's move.
		public static float GetAxis(string axisName)
		{
			if (axisName == "Mouse ScrollWheel")
				return scroll;
			if (axisName == "Mouse X")
				return (pointer.x - lastPointer.x) * 0.1f;
			if (axisName == "Mouse Y")
				return (pointer.y - lastPointer.y) * 0.1f;
			return 0f;
		}

		public static bool GetKey(KeyCode key)
		{
			return key == KeyCode.Escape && escapeHeld;
		}

		public static bool GetKeyDown(KeyCode key)
		{
			return key == KeyCode.Escape && escapeDown;
		}

		public static bool GetKeyUp(KeyCode key)
		{
			return false;
		}
	}
}
