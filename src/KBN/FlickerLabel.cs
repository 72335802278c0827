using System;
using UnityEngine;

namespace KBN
{
	// A label whose alpha keeps pulsing between minAlpha and 1, period seconds a pulse, while visible.
	[Serializable]
	public class FlickerLabel : Label
	{
		public float period = 1.0f;
		public float minAlpha = 0.2f;

		protected float startTime;

		public override void Init()
		{
			base.Init();
			alphaEnable = true;
			startTime = Time.time;
		}

		public override int Draw()
		{
			if (!visible)
			{
				return -1;
			}
			float phase = period > 0 ? (Time.time - startTime) / period * 2 * Mathf.PI : 0;
			alpha = minAlpha + (1.0f - minAlpha) * (0.5f + 0.5f * Mathf.Cos(phase));
			return base.Draw();
		}
	}
}
