using System;
using UnityEngine;

namespace KBN
{
	// A frame-driven timer of the gear screens: Begin(interval, param) starts it, Update() (called
	// each frame by its owner) counts Time.deltaTime and, each time the interval has passed, calls
	// OnTime with the number of times it has fired and the param, until Stop().
	public class Timer
	{
		public Action<int, object> OnTime;

		private double interval;
		private double elapsed;
		private object param;
		private int count;
		private bool running;

		public void Init()
		{
			interval = 0;
			elapsed = 0;
			param = null;
			count = 0;
			running = false;
		}

		public void Begin(double seconds, object p)
		{
			interval = seconds;
			param = p;
			elapsed = 0;
			count = 0;
			running = true;
		}

		public void Stop()
		{
			running = false;
			elapsed = 0;
			count = 0;
		}

		public bool IsRunning
		{
			get
			{
				return running;
			}
		}

		public void Update()
		{
			if (!running)
			{
				return;
			}
			elapsed += Time.deltaTime;
			if (elapsed < interval)
			{
				return;
			}
			elapsed -= interval;
			if (interval <= 0)
			{
				elapsed = 0;
			}
			count++;
			Fire();
		}

		private void Fire()
		{
			if (OnTime == null)
			{
				return;
			}
			OnTime(count, param);
		}
	}
}
