// Stand-in for UnityEngine.AudioSource (Unity engine): no sound is made; it keeps its clip and
// whether it is playing (a clip that does not loop stops after its length in game time).
namespace UnityEngine
{
	public sealed class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		public float volume = 1f;
		public bool mute;
		float startedAt = -1f;

		public bool isPlaying
		{
			get
			{
				if (startedAt < 0f || clip == null)
					return false;
				return loop || Time.gameTime - startedAt < clip.length;
			}
		}

		public void Play()
		{
			startedAt = Time.gameTime;
		}

		public void Stop()
		{
			startedAt = -1f;
		}

		public static void PlayClipAtPoint(AudioClip clip, Vector3 position)
		{
			// No sound output: a one-shot clip leaves no state behind.
		}
	}
}
