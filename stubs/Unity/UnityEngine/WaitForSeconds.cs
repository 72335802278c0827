// Stand-in for UnityEngine.WaitForSeconds (Unity engine): a coroutine yielding it resumes once
// Time.time has moved on by the given seconds.
namespace UnityEngine
{
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}
}
