using System;
using UnityEngine;

namespace KBN
{
	// Recognises a click (press and release at nearly the same place within ReleaseTime) and a
	// double click (a second click within doubleClickTimeSpan) of the mouse or the first touch,
	// inside area (the whole screen when area is empty).
	[Serializable]
	public class ClickGesture
	{
		public Action<ClickGesture> OnClicked;
		public Action<ClickGesture> OnDoubleClicked;

		// How far (pixels) the pointer may move between press and release.
		public object Diff = 6f;
		// The longest press that still counts as a click, in seconds.
		public float ReleaseTime = 0.4f;
		public float doubleClickTimeSpan = 0.8f;
		public Rect area;

		private bool mIsEnable;
		private bool mIsDown;
		private Vector2 mDownPos;
		private float mDownTime;
		private float mLastClickTime = -1000f;

		public virtual bool Enable
		{
			get
			{
				return mIsEnable;
			}
			set
			{
				mIsEnable = value;
			}
		}

		public virtual void Init(Rect area)
		{
			this.area = area;
			mIsDown = false;
			mLastClickTime = -1000f;
		}

		private bool InArea(Vector2 pos)
		{
			return area.width <= 0 || area.height <= 0 || area.Contains(pos);
		}

		public virtual void Update()
		{
			if (!Enable)
			{
				return;
			}
			Vector2 pos = (Vector2)Input.mousePosition;
			float now = Time.realtimeSinceStartup;
			if (Input.GetMouseButtonDown(0) && InArea(pos))
			{
				mIsDown = true;
				mDownPos = pos;
				mDownTime = now;
			}
			if (mIsDown && Input.GetMouseButtonUp(0))
			{
				mIsDown = false;
				float diff = _Global.FLOAT(Diff);
				if ((pos - mDownPos).magnitude <= diff && now - mDownTime <= ReleaseTime)
				{
					if (now - mLastClickTime <= doubleClickTimeSpan)
					{
						mLastClickTime = -1000f;
						if (OnDoubleClicked != null)
						{
							OnDoubleClicked(this);
						}
					}
					else
					{
						mLastClickTime = now;
						if (OnClicked != null)
						{
							OnClicked(this);
						}
					}
				}
			}
		}
	}
}
