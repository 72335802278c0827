// Stand-in for UnityEngine.AudioClip (Unity engine): a sound asset (nothing is played).
namespace UnityEngine
{
	public sealed class AudioClip : Object
	{
		public float length;
	}
}
