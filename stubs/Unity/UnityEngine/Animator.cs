// Stand-in for UnityEngine.Animator (Unity engine): no animation runs; it records the state
// that was played.
namespace UnityEngine
{
	public sealed class Animator : Behaviour
	{
		string current = "";
		public float speed = 1f;

		public string playingState
		{
			get { return current; }
		}

		public void Play(string stateName)
		{
			current = stateName;
		}

		public void Play(string stateName, int layer)
		{
			current = stateName;
		}

		public void Play(string stateName, int layer, float normalizedTime)
		{
			current = stateName;
		}
	}
}
