// Stand-in for UnityEngine.Event (Unity engine): the GUI event being handled by OnGUI (Layout,
// Repaint, or the Player's MouseDown/MouseUp/KeyDown). mousePosition is in the coordinates of the
// current group, through the inverse of GUI.matrix, as in Unity.
namespace UnityEngine
{
	public sealed class Event
	{
		static Event currentEvent = new Event();

		EventType eventType = EventType.Layout;
		internal Vector2 screenPosition;

		public int button;
		public int clickCount;
		public char character;
		public KeyCode keyCode;
		public Vector2 delta;

		public static Event current
		{
			get { return currentEvent; }
			set { currentEvent = value == null ? new Event() : value; }
		}

		public EventType type
		{
			get { return eventType; }
			set { eventType = value; }
		}

		public EventType rawType
		{
			get { return eventType; }
		}

		public Vector2 mousePosition
		{
			get { return GUI.ScreenToLocal(screenPosition); }
			set { screenPosition = GUI.LocalToScreen(value); }
		}

		public bool isMouse
		{
			get { return eventType == EventType.MouseDown || eventType == EventType.MouseUp || eventType == EventType.MouseMove || eventType == EventType.MouseDrag; }
		}

		public bool isKey
		{
			get { return eventType == EventType.KeyDown || eventType == EventType.KeyUp; }
		}

		public void Use()
		{
			eventType = EventType.Used;
		}

		internal static void Set(EventType type, Vector2 screenPoint)
		{
			Event e = new Event();
			e.eventType = type;
			e.screenPosition = screenPoint;
			e.clickCount = type == EventType.MouseDown || type == EventType.MouseUp ? 1 : 0;
			currentEvent = e;
		}
	}
}
