using System;
using UnityEngine;

namespace KBN
{
	// Shakes a rect: the daily login menu's "bang" when the day's reward lands in its cell.
	// Over count periods the rect circles its place at a radius that dies down, and its scale
	// grows back from the start scale to 1. At the end the rect is back in place and onComplete runs.
	public class RectShaker
	{
		private Rect baseRect;
		private float radius;
		private float startScale;
		private float period;
		private int count;
		private Action onComplete;

		private float time;
		private bool isPlaying;
		private Rect currentRect;
		private float currentScaleFactor = 1f;

		public bool IsPlaying
		{
			get
			{
				return isPlaying;
			}
		}

		public Rect CurrentRect
		{
			get
			{
				return currentRect;
			}
		}

		public float CurrentScaleFactor
		{
			get
			{
				return currentScaleFactor;
			}
		}

		public void Init(Rect rect, float radius, float scale, float period, int count, Action onComplete)
		{
			this.baseRect = rect;
			this.radius = radius;
			this.startScale = scale;
			this.period = period;
			this.count = count;
			this.onComplete = onComplete;
			currentRect = rect;
			currentScaleFactor = 1f;
			time = 0;
			isPlaying = false;
		}

		public void Play()
		{
			time = 0;
			currentRect = baseRect;
			currentScaleFactor = startScale;
			isPlaying = true;
		}

		public void Stop()
		{
			isPlaying = false;
			currentRect = baseRect;
			currentScaleFactor = 1f;
		}

		public void Update()
		{
			if (!isPlaying)
				return;
			time += Time.deltaTime;
			float total = period * count;
			if (total <= 0 || time >= total)
			{
				Stop();
				if (onComplete != null)
					onComplete();
				return;
			}
			float left = 1f - time / total;
			float angle = time / period * Mathf.PI * 2f;
			currentRect = new Rect(baseRect.x + Mathf.Cos(angle) * radius * left,
				baseRect.y + Mathf.Sin(angle) * radius * left,
				baseRect.width, baseRect.height);
			currentScaleFactor = Mathf.Lerp(startScale, 1f, time / total);
		}
	}
}
