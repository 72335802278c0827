/*
 * StartTracking resets the flags and records the start time. OnStartConnectingServer moves the
 * connect mark, and OnInterrupt and OnAppPause set flags. EndTracking reports once through the
 * delegate.
 */
using UnityEngine;

namespace KBN
{
	// Measures how long the start takes (from the loading scene to the city) and reports it once.
	public class LoadingTimeTracker
	{
		/// <summary>
		/// COLD and ColdStart share value 0, and WARM and WarmStart share value 1, so each pair is
		/// interchangeable.
		/// </summary>
		public enum StartMode
		{
			COLD = 0,
			ColdStart = 0,
			WARM = 1,
			WarmStart = 1
		}

		public delegate void SendBIDelegate(StartMode startMode, float fullTime, float afterConnectTime, bool interrupted, bool hasPaused);

		private static LoadingTimeTracker instance;

		private bool tracking;
		private StartMode mode;
		private SendBIDelegate sendBI;
		private float startTime;
		private float connectTime;
		private bool interrupted;
		private bool paused;

		public static LoadingTimeTracker Instance
		{
			get
			{
				if (instance == null)
				{
					instance = new LoadingTimeTracker();
				}
				return instance;
			}
		}

		public bool IsTracking
		{
			get
			{
				return tracking;
			}
		}

		public void StartTracking(StartMode startMode, SendBIDelegate send)
		{
			tracking = true;
			mode = startMode;
			sendBI = send;
			startTime = Time.realtimeSinceStartup;
			// If the connect step is never reported, the after-connect time equals the full time.
			connectTime = startTime;
			interrupted = false;
			paused = false;
		}

		public void OnStartConnectingServer()
		{
			connectTime = Time.realtimeSinceStartup;
		}

		public void OnInterrupt()
		{
			interrupted = true;
		}

		public void OnAppPause()
		{
			paused = true;
		}

		public void EndTracking()
		{
			// Only the first EndTracking after each StartTracking reports anything.
			if (!tracking)
			{
				return;
			}
			tracking = false;
			float now = Time.realtimeSinceStartup;
			if (sendBI != null)
			{
				// For example, a start at 10 s, a connect at 14 s and an end at 20 s sends a full
				// time of 10 and an after-connect time of 6.
				sendBI(mode, now - startTime, now - connectTime, interrupted, paused);
			}
		}
	}
}
