// Stand-in for UnityEngine.ImagePosition (Unity engine).
namespace UnityEngine
{
	public enum ImagePosition
	{
		ImageLeft = 0,
		ImageAbove = 1,
		ImageOnly = 2,
		TextOnly = 3
	}
}
