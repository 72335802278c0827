using UnityEngine;

namespace KBN
{
	// The lightning of the rain effect (the rain prefab's "Lighting" object). RainMgr switches the
	// object on when lightning strikes; the flash plays its thunder and then switches itself off.
	public class flickeringLight : MonoBehaviour
	{
		public AudioSource Thunder;
		// How long a flash lasts, in seconds.
		public float flashTime = 0.6f;

		private float timeLeft;

		public void OnEnable()
		{
			timeLeft = flashTime;
			if (Thunder != null && !Thunder.mute)
			{
				Thunder.Play();
			}
		}

		public void Update()
		{
			timeLeft -= Time.deltaTime;
			if (timeLeft <= 0)
			{
				gameObject.SetActiveRecursively(false);
			}
		}
	}
}
