using System;
using UnityEngine;

namespace KBN
{
	// Paints a progress ring: the part of the ring texture that Percent (0..1) covers, filled from the bottom up.
	public class RingPercentPainter
	{
		private float percent;

		public Texture2D Tex;

		public float Percent
		{
			get { return percent; }
			set { percent = Mathf.Clamp01(value); }
		}

		public void DrawTexture(Rect rect)
		{
			if (Tex == null || percent <= 0f)
				return;
			float shown = rect.height * percent;
			Rect part = new Rect(rect.x, rect.y + rect.height - shown, rect.width, shown);
			GUI.DrawTextureWithTexCoords(part, Tex, new Rect(0f, 0f, 1f, percent));
		}
	}
}
