using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace KBN
{
	// A short highlight on scene objects (a tapped building, a raised prestige): it fades in for
	// fadeInTime frames, then out for fadeOutTime frames, telling its delegate when the fade-out
	// starts and when it is over. Update() advances it one frame.
	public class FadeInAndOut
	{
		public string tag = string.Empty;
		public int fadeInTime = 4;
		public int fadeOutTime = 8;
		public FadeInAndOutDelegate myDelegate;
		public Hashtable userData;

		private List<GameObject> objects = new List<GameObject>();
		private List<GameObject> targets = new List<GameObject>();
		private int frame = -1;
		private bool fadeOutStarted;

		// Adds obj to the effect (target is the object that the highlight shows on) and starts it again.
		public void addGameObject(GameObject obj, GameObject target)
		{
			if (obj != null && !objects.Contains(obj))
			{
				objects.Add(obj);
				targets.Add(target != null ? target : obj);
			}
			frame = 0;
			fadeOutStarted = false;
		}

		public bool finished()
		{
			return frame < 0;
		}

		// 0 .. 1: how strong the highlight is in this frame.
		public float Strength
		{
			get
			{
				if (frame < 0)
					return 0f;
				if (frame < fadeInTime)
					return fadeInTime <= 0 ? 1f : (float)frame / fadeInTime;
				int outFrame = frame - fadeInTime;
				return fadeOutTime <= 0 ? 0f : 1f - (float)outFrame / fadeOutTime;
			}
		}

		public void Update()
		{
			if (frame < 0)
				return;
			frame++;
			if (!fadeOutStarted && frame >= fadeInTime)
			{
				fadeOutStarted = true;
				if (myDelegate != null)
					myDelegate.OnFadeOutStart(this, userData);
			}
			if (frame >= fadeInTime + fadeOutTime)
			{
				frame = -1;
				objects.Clear();
				targets.Clear();
				if (myDelegate != null)
					myDelegate.OnFadeOutFinish(this, userData);
			}
		}
	}
}
