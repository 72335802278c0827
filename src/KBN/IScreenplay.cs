using System;
using System.Collections;
using UnityEngine;

namespace KBN
{
	// A timed piece of an animation: Begin starts it (telling OnBegin), Update plays it on and
	// at its end it tells OnPlayFinish; it carries named values for its listeners.
	public class IScreenplay
	{
		public object myObject;
		public ScreenplayData data = new ScreenplayData();
		public MulticastDelegate OnBegin;
		public MulticastDelegate OnPlayFinish;
		public float Duration = 1.0f;

		protected Hashtable values = new Hashtable();
		protected bool playing;
		protected float delay;
		protected float from;
		protected float to = 1.0f;

		public IScreenplay()
		{
		}

		public IScreenplay(object obj)
		{
			myObject = obj;
		}

		public virtual void Init()
		{
			playing = false;
			data = new ScreenplayData();
		}

		public void SetValue(string key, object value)
		{
			values[key] = value;
		}

		public object GetValue(string key)
		{
			return values[key];
		}

		public bool IsPlaying()
		{
			return playing;
		}

		public void Begin()
		{
			Begin(0, from, to);
		}

		// Starts after delay seconds, its value running from fromValue to toValue.
		public virtual void Begin(float delay, float fromValue, float toValue)
		{
			this.delay = delay;
			from = fromValue;
			to = toValue;
			data = new ScreenplayData();
			data.V = from;
			playing = true;
			if (OnBegin != null)
			{
				UIObject.InvokeClick(OnBegin, this);
			}
		}

		public virtual void Stop()
		{
			playing = false;
		}

		public virtual void Update()
		{
			if (!playing)
			{
				return;
			}
			float dt = Time.deltaTime;
			if (delay > 0)
			{
				delay -= dt;
				return;
			}
			data.T += dt;
			data.S = Duration > 0 ? Mathf.Clamp01(data.T / Duration) : 1.0f;
			data.V = from + (to - from) * data.S;
			if (Step(dt))
			{
				Finish();
			}
		}

		// One frame of the piece; true when it has come to its end.
		protected virtual bool Step(float dt)
		{
			return data.S >= 1.0f;
		}

		protected void Finish()
		{
			playing = false;
			if (OnPlayFinish != null)
			{
				UIObject.InvokeClick(OnPlayFinish, this);
			}
		}
	}
}
