using UnityEngine;

namespace KBN
{
	// The time the player spent waiting on loading in a session (sent with the session time).
	public class RecorderWaitingTime
	{
		private static double loadingTime;
		private static float waitStart = -1f;

		public static void beginWaiting()
		{
			waitStart = Time.realtimeSinceStartup;
		}

		public static void endWaiting()
		{
			if (waitStart >= 0f)
			{
				loadingTime += Time.realtimeSinceStartup - waitStart;
				waitStart = -1f;
			}
		}

		// The app came back: a new session starts counting.
		public static void onRestart()
		{
			loadingTime = 0;
			waitStart = -1f;
		}

		public static double getLoadingTimeAndClear()
		{
			endWaiting();
			double t = loadingTime;
			loadingTime = 0;
			return t;
		}
	}
}
