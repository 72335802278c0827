using System;
using UnityEngine;

namespace KBN
{
	// The button a tutorial step asks the player to press; it follows its tracked rect and shakes to draw the eye.
	[Serializable]
	public class FTEActionButton : SimpleButton
	{
		public Func<Rect> RectGen;
		protected float shakeLeft;

		public virtual void setshakeTime(float time)
		{
			shakeLeft = time;
		}

		public override void Update()
		{
			if (RectGen != null)
			{
				rect = RectGen();
			}
			if (shakeLeft > 0)
			{
				shakeLeft -= Time.deltaTime;
			}
		}

		public override int Draw()
		{
			if (!visible)
			{
				return -1;
			}
			if (shakeLeft > 0)
			{
				Rect keep = rect;
				rect.x += Mathf.Sin(Time.time * 40.0f) * 4.0f;
				int ret = base.Draw();
				rect = keep;
				return ret;
			}
			return base.Draw();
		}
	}
}
