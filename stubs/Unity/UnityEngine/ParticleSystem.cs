// Stand-in for UnityEngine.ParticleSystem (Unity engine): no particles; it keeps its settings
// and whether it is playing.
namespace UnityEngine
{
	public sealed class ParticleSystem : Component
	{
		public float emissionRate = 10f;
		public bool loop = true;
		bool playing = true;

		public bool isPlaying
		{
			get { return playing; }
		}

		public void Play()
		{
			playing = true;
		}

		public void Stop()
		{
			playing = false;
		}
	}
}
