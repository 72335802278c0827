using System;
using UnityEngine;

namespace KBN
{
	// Turns a swipe (a finger or the mouse moved further than the threshold while pressed)
	// into a call: left, right, up or down.
	public class Toucher
	{
		protected Action onLeft;
		protected Action onRight;
		protected Action onUp;
		protected Action onDown;
		protected float threshold = 30.0f;
		protected bool pressed;
		protected Vector2 pressPos;

		public void Init(Action left, Action right, Action up, Action down, float threshold)
		{
			onLeft = left;
			onRight = right;
			onUp = up;
			onDown = down;
			this.threshold = threshold;
			pressed = false;
		}

		public void Update()
		{
			bool down;
			Vector2 pos;
			if (Input.touchCount > 0)
			{
				Touch t = Input.GetTouch(0);
				pos = t.position;
				down = t.phase != TouchPhase.Ended && t.phase != TouchPhase.Canceled;
			}
			else
			{
				pos = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
				down = Input.GetMouseButton(0);
			}
			if (down && !pressed)
			{
				pressed = true;
				pressPos = pos;
				return;
			}
			if (!pressed)
			{
				return;
			}
			Vector2 d = pos - pressPos;
			if (Mathf.Abs(d.x) >= threshold && Mathf.Abs(d.x) >= Mathf.Abs(d.y))
			{
				pressed = false;
				Action a = d.x < 0 ? onLeft : onRight;
				if (a != null)
				{
					a();
				}
			}
			else if (Mathf.Abs(d.y) >= threshold)
			{
				pressed = false;
				// Screen y grows upwards (Input coordinates).
				Action a = d.y > 0 ? onUp : onDown;
				if (a != null)
				{
					a();
				}
			}
			else if (!down)
			{
				pressed = false;
			}
		}
	}
}
