// Stand-in for UnityEngine.TextClipping (Unity engine).
namespace UnityEngine
{
	public enum TextClipping
	{
		Overflow = 0,
		Clip = 1
	}
}
