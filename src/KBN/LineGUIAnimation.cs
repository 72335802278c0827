using System;
using UnityEngine;

namespace KBN
{
	// Moves a widget along a line from one rect to another: the part of the way covered starts at
	// s, with speed v (ways a second) and acceleration a; it ends on arriving (or when it would stop short).
	public class LineGUIAnimation
	{
		public Rect From;
		public Rect To;
		public UIObject TheObject;
		public Action OnFinish;

		protected float start;
		protected float speed;
		protected float acceleration;
		protected float time;
		protected float position;
		protected bool placeAtFrom;
		protected bool running;

		// Back to the beginning; placeAtFrom: the object is put on From when the animation starts.
		public void SetDefault(bool placeAtFrom)
		{
			this.placeAtFrom = placeAtFrom;
			time = 0;
			position = 0;
			running = false;
		}

		public bool IsRunning()
		{
			return running;
		}

		public void Start(float s, float v, float a)
		{
			start = s;
			speed = v;
			acceleration = a;
			time = 0;
			position = Mathf.Clamp01(s);
			running = true;
			if (placeAtFrom)
			{
				Apply();
			}
		}

		// Moves on by dt seconds; true when the object has arrived.
		public bool Update(float dt)
		{
			if (!running)
			{
				return true;
			}
			time += dt;
			float v = speed + acceleration * time;
			position = start + speed * time + 0.5f * acceleration * time * time;
			if (position >= 1.0f || v <= 0)
			{
				position = 1.0f;
				running = false;
			}
			Apply();
			return !running;
		}

		protected void Apply()
		{
			if (TheObject == null)
			{
				return;
			}
			float p = Mathf.Clamp01(position);
			TheObject.rect = new Rect(Mathf.Lerp(From.x, To.x, p), Mathf.Lerp(From.y, To.y, p), Mathf.Lerp(From.width, To.width, p), Mathf.Lerp(From.height, To.height, p));
		}
	}
}
