// Stand-in for UnityEngine.TextMesh (Unity engine): 3D text; it keeps what the game sets.
namespace UnityEngine
{
	public sealed class TextMesh : Component
	{
		public string text = "";
		public Color color = Color.white;
		public int fontSize;
		public float characterSize = 1f;
		public TextAnchor anchor;
		public Font font;
	}
}
