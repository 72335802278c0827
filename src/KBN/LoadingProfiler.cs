/*
 * A single shared object that keeps start times by name. EndTimer turns a start time into a stored
 * duration and logs it only when Active is set.
 */
using System.Collections.Generic;
using UnityEngine;

namespace KBN
{
	// Named timers around the start's steps; when Active, each finished step is logged.
	public class LoadingProfiler
	{
		private static LoadingProfiler instance;

		private Dictionary<string, float> started = new Dictionary<string, float>();
		private Dictionary<string, float> durations = new Dictionary<string, float>();

		public bool Active;

		public static LoadingProfiler Instance
		{
			get
			{
				if (instance == null)
				{
					instance = new LoadingProfiler();
				}
				return instance;
			}
		}

		public void StartTimer(string name)
		{
			// Starting the same name again overwrites its earlier start time.
			started[name] = Time.realtimeSinceStartup;
		}

		public void EndTimer(string name)
		{
			float begin;
			// Ending a name that was never started, or was already ended, does nothing.
			if (!started.TryGetValue(name, out begin))
			{
				return;
			}
			started.Remove(name);
			float duration = Time.realtimeSinceStartup - begin;
			durations[name] = duration;
			if (Active)
			{
				// The duration is logged in whole milliseconds, so 0.2534 s is logged as "253 ms".
				_Global.Log("[LoadingProfiler] " + name + " : " + (duration * 1000f).ToString("0") + " ms");
			}
		}
	}
}
