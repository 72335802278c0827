// Stand-in for UnityEngine.RenderSettings (Unity engine): scene lighting values (nothing renders).
namespace UnityEngine
{
	public sealed class RenderSettings
	{
		public static Color ambientLight = new Color(0.2f, 0.2f, 0.2f, 1f);
	}
}
