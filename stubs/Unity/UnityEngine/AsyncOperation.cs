// Stand-in for UnityEngine.AsyncOperation (Unity engine): a level load in progress; it is done
// in the frame after it was asked for (see Application.LoadLevelAsync).
namespace UnityEngine
{
	public class AsyncOperation : YieldInstruction
	{
		internal bool done;
		internal float progressValue;

		public bool isDone
		{
			get { return done; }
		}

		public float progress
		{
			get { return done ? 1f : progressValue; }
		}

		public int priority;
		public bool allowSceneActivation = true;
	}
}
