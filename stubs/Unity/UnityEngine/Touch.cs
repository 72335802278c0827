// Stand-in for UnityEngine.Touch (Unity engine): one finger on the screen (position in pixels,
// origin bottom-left, as Input.mousePosition).
namespace UnityEngine
{
	public struct Touch
	{
		internal int id;
		internal Vector2 pos;
		internal Vector2 delta;
		internal TouchPhase touchPhase;
		internal int taps;

		public int fingerId { get { return id; } }
		public Vector2 position { get { return pos; } }
		public Vector2 deltaPosition { get { return delta; } }
		public float deltaTime { get { return Time.deltaTime; } }
		public int tapCount { get { return taps; } }
		public TouchPhase phase { get { return touchPhase; } }
	}
}
