/*
 * Plays a one-off rise-and-fade on a label. Begin puts it at BackRect, and each Update moves and
 * fades it until it hides and ends itself.
 */
using System;
using UnityEngine;

namespace KBN
{
	// A text that rises from BackRect and fades out when begun (the "might +N" over an item).
	[Serializable]
	public class FloatingLabel : Label
	{
		public Rect BackRect;
		public float riseHeight = 40.0f;
		public float duration = 1.0f;

		protected float elapsed;
		protected bool floating;

		public override void Init()
		{
			base.Init();
			alphaEnable = true;
			floating = false;
			visible = false;
		}

		public override void Begin()
		{
			rect = BackRect;
			elapsed = 0;
			alpha = 1.0f;
			floating = true;
			visible = true;
		}

		public override void Update()
		{
			if (!floating)
			{
				return;
			}
			elapsed += Time.deltaTime;
			// With duration 1 and riseHeight 40, after 0.5 s the label is 20 pixels up at alpha
			// 0.5. A duration of 0 or less finishes on the first Update.
			float p = duration > 0 ? Mathf.Clamp01(elapsed / duration) : 1.0f;
			rect = new Rect(BackRect.x, BackRect.y - riseHeight * p, BackRect.width, BackRect.height);
			alpha = 1.0f - p;
			if (p >= 1.0f)
			{
				floating = false;
				visible = false;
				End();
			}
		}
	}
}
