// Stand-in for UnityEngine.Coroutine (Unity engine): a running coroutine; yielding it waits
// until it has finished. Its IEnumerator stack is stepped by EngineHost.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal string methodName;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal object waitingOn;
		internal float resumeTime;
		internal int lastStepFrame = -1;
		internal bool finished;
	}
}
