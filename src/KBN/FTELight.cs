/*
 * Draws a light texture over a target rect grown by margin on every side, its alpha pulsing;
 * aroundRect sets the target and an optional rect generator, which Update then reads each frame so
 * the light follows a moving control.
 */
using System;
using UnityEngine;

namespace KBN
{
	// A pulsing light drawn around the control that a tutorial step points at.
	[Serializable]
	public class FTELight : SimpleUIElement
	{
		public Func<Rect> RectGen;
		protected Rect target;
		protected Texture2D texture;
		protected float margin = 20.0f;

		public override void Sys_Constructor()
		{
			base.Sys_Constructor();
			texture = TextureMgr.instance().LoadTexture("light", TextureType.FTE);
		}

		public void aroundRect(Rect r, Func<Rect> gen)
		{
			target = r;
			RectGen = gen;
			// With margin 20, r = (100, 50, 40, 30) gives (80, 30, 80, 70).
			rect = new Rect(r.x - margin, r.y - margin, r.width + 2 * margin, r.height + 2 * margin);
		}

		public override void Update()
		{
			if (RectGen != null)
			{
				Rect r = RectGen();
				target = r;
				rect = new Rect(r.x - margin, r.y - margin, r.width + 2 * margin, r.height + 2 * margin);
			}
		}

		public override int Draw()
		{
			if (!visible || texture == null)
			{
				return -1;
			}
			Color old = GUI.color;
			// The factor swings between 0.6 and 1.0 of the base alpha, about once a second.
			GUI.color = new Color(old.r, old.g, old.b, old.a * alpha * (0.6f + 0.4f * Mathf.Abs(Mathf.Sin(Time.time * 3.0f))));
			GUI.DrawTexture(rect, texture);
			// Restores the colour so later GUI drawing is not tinted.
			GUI.color = old;
			return 0;
		}
	}
}
