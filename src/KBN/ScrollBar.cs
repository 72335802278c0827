using System;
using UnityEngine;

namespace KBN
{
	// The thin bar at the side of a ScrollView that shows which part of the list is in view:
	// its length is the view's share of the list, its place the scroll offset. It shows while
	// the list moves and fades out when it stops.
	[Serializable]
	public class ScrollBar : UIObject
	{
		protected const float SHOW_TIME = 0.6f;
		protected const float FADE_SPEED = 3.0f;

		public Texture2D image;
		protected float shownTime;
		protected Rect lastRect;

		public float width
		{
			get
			{
				return rect.width > 0 ? rect.width : 6;
			}
		}

		public void SetLength(float length)
		{
			rect.width = width;
			rect.height = length;
		}

		public float GetLength()
		{
			return rect.height;
		}

		public void MoveTo(float x, float y)
		{
			rect.x = x;
			rect.y = y;
		}

		// Called each frame by the list: shows the bar while it moves, fades it out after.
		public void UpdateData()
		{
			float dt = Time.deltaTime > 0 ? Time.deltaTime : 1.0f / 30.0f;
			if (rect.y != lastRect.y || rect.height != lastRect.height)
			{
				lastRect = rect;
				shownTime = 0;
				alpha = 1.0f;
				return;
			}
			shownTime += dt;
			if (shownTime > SHOW_TIME)
			{
				alpha = Mathf.Max(0, alpha - FADE_SPEED * dt);
			}
		}

		public override int Draw()
		{
			if (!visible || alpha <= 0 || rect.height <= 0)
			{
				return -1;
			}
			Color old = GUI.color;
			GUI.color = new Color(old.r, old.g, old.b, old.a * alpha);
			if (image != null)
			{
				GUI.DrawTexture(rect, image);
			}
			else if (mystyle.normal.background != null)
			{
				GUI.DrawTexture(rect, mystyle.normal.background);
			}
			else
			{
				GUI.Box(rect, GUIContent.none, mystyle);
			}
			GUI.color = old;
			return 0;
		}
	}
}
