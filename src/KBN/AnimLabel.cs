using System;
using UnityEngine;

namespace KBN
{
	// A label of the loading screen that shows its frames in turn (or its image when it has
	// none); the loading menu draws them by layer.
	[Serializable]
	public class AnimLabel : Label
	{
		public int layer;
		public Texture2D[] frames;
		public float frameTime = 0.1f;

		[NonSerialized] private float startTime;

		public override void Init()
		{
			base.Init();
			startTime = Time.realtimeSinceStartup;
		}

		public override int Draw()
		{
			if (frames != null && frames.Length > 0 && frameTime > 0)
			{
				int frame = (int)((Time.realtimeSinceStartup - startTime) / frameTime) % frames.Length;
				image = frames[frame];
			}
			return base.Draw();
		}
	}
}
