// Stand-in for UnityEngine.Graphics (Unity engine): DrawTexture from OnGUI adds a Texture entry
// to the GUI draw list like GUI.DrawTexture.
namespace UnityEngine
{
	public sealed class Graphics
	{
		public static void DrawTexture(Rect screenRect, Texture texture)
		{
			DrawTexture(screenRect, texture, new Rect(0f, 0f, 1f, 1f), 0, 0, 0, 0, null);
		}

		public static void DrawTexture(Rect screenRect, Texture texture, Material mat)
		{
			DrawTexture(screenRect, texture, new Rect(0f, 0f, 1f, 1f), 0, 0, 0, 0, mat);
		}

		public static void DrawTexture(Rect screenRect, Texture texture, Rect sourceRect, int leftBorder, int rightBorder, int topBorder, int bottomBorder)
		{
			DrawTexture(screenRect, texture, sourceRect, leftBorder, rightBorder, topBorder, bottomBorder, null);
		}

		/// <summary>
		/// The source rectangle, the borders and the material are ignored here, whereas Unity draws
		/// with all of them.
		/// </summary>
		public static void DrawTexture(Rect screenRect, Texture texture, Rect sourceRect, int leftBorder, int rightBorder, int topBorder, int bottomBorder, Material mat)
		{
			if (texture == null)
				return;
			GUI.Record("Texture", screenRect, new GUIContent(texture), null, false);
		}
	}
}
