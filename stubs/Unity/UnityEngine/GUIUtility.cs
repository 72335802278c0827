// Stand-in for UnityEngine.GUIUtility (Unity engine): converting between GUI coordinates (inside
// the current groups, before GUI.matrix) and screen coordinates, and changing GUI.matrix.
namespace UnityEngine
{
	public class GUIUtility
	{
		public static Vector2 GUIToScreenPoint(Vector2 guiPoint)
		{
			return GUI.LocalToScreen(guiPoint);
		}

		public static Vector2 ScreenToGUIPoint(Vector2 screenPoint)
		{
			return GUI.ScreenToLocal(screenPoint);
		}

		public static void ScaleAroundPivot(Vector2 scale, Vector2 pivotPoint)
		{
			Vector2 p = GUIToScreenPoint(pivotPoint);
			GUI.matrix = Matrix4x4.TRS(p, Quaternion.identity, new Vector3(scale.x, scale.y, 1f)) * Matrix4x4.TRS(-p, Quaternion.identity, Vector3.one) * GUI.matrix;
		}

		public static void RotateAroundPivot(float angle, Vector2 pivotPoint)
		{
			Vector2 p = GUIToScreenPoint(pivotPoint);
			GUI.matrix = Matrix4x4.TRS(p, Quaternion.Euler(0f, 0f, angle), Vector3.one) * Matrix4x4.TRS(-p, Quaternion.identity, Vector3.one) * GUI.matrix;
		}
	}
}
