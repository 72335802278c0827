// Stand-in for UnityEngine.WaitForEndOfFrame (Unity engine): resumes after the frame's OnGUI passes.
namespace UnityEngine
{
	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}
}
