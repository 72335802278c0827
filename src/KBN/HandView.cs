/*
 * Draws a pointing-hand texture that sways diagonally. The texture loads once at construction, and
 * Init sizes the element to it when no width was given. Update turns elapsed time into an offset,
 * and Draw adds that offset to the rect and fades by the element's alpha.
 */
using System;
using UnityEngine;

namespace KBN
{
	// The pointing hand of a tutorial step: drawn at its rect, moving back and forth toward the point.
	[Serializable]
	public class HandView : UIElement
	{
		protected Texture2D texture;
		protected float dtime;
		protected Vector2 offset;

		public override void Sys_Constructor()
		{
			base.Sys_Constructor();
			texture = TextureMgr.instance().LoadTexture("hand", TextureType.FTE);
		}

		public override void Init(ElementVO evo)
		{
			base.Init(evo);
			if (texture != null && rect.width <= 0)
			{
				rect.width = texture.width;
				rect.height = texture.height;
			}
		}

		public override void Update()
		{
			dtime += Time.deltaTime;
			// The offset climbs from 0 to 15 pixels and back, 0.5 s each way; at dtime 0.6,
			// PingPong(18, 15) gives 12.
			float d = Mathf.PingPong(dtime * 30.0f, 15.0f);
			offset = new Vector2(d, d);
		}

		public override int Draw()
		{
			if (!visible || texture == null)
			{
				return -1;
			}
			Color old = GUI.color;
			GUI.color = new Color(old.r, old.g, old.b, old.a * alpha);
			GUI.DrawTexture(new Rect(rect.x + offset.x, rect.y + offset.y, rect.width, rect.height), texture);
			// Restoring the saved color keeps the alpha change from tinting whatever is drawn
			// after the hand.
			GUI.color = old;
			return 0;
		}
	}
}
