using System;
using UnityEngine;

namespace KBN
{
	// The bridge to the device's Game Center (achievements, leaderboards, challenges). The
	// player is signed in when the native side has handed over a player id (Datas); progress and
	// scores are kept per player and the Game Center screens open through its URL scheme.
	public static class GameCenter
	{
		private const string ACHIEVEMENT_KEY = "GC_ACHIEVEMENT_";
		private const string SCORE_KEY = "GC_SCORE_";

		private static bool authenticated;

		public static void Authenticate()
		{
			string playerId = Datas.instance().GetGameCenterPlayerId();
			authenticated = !string.IsNullOrEmpty(playerId);
		}

		private static string PlayerKey(string key, string id)
		{
			return key + Datas.instance().GetGameCenterPlayerId() + "_" + id;
		}

		public static void ReportAchievementProgress(string id, double progress)
		{
			if (!authenticated)
			{
				return;
			}
			string key = PlayerKey(ACHIEVEMENT_KEY, id);
			if (progress > PlayerPrefs.GetFloat(key, 0f))
			{
				PlayerPrefs.SetFloat(key, (float)progress);
			}
		}

		public static void ShowAchievementsUI()
		{
			Application.OpenURL("gamecenter:/me/achievements");
		}

		public static void ShowLeaderboardUI(Datas.DeviceInfo deviceInfo)
		{
			Application.OpenURL("gamecenter:/me/leaderboards");
		}

		public static void ShowGameCenterChallengesUI(Datas.DeviceInfo deviceInfo)
		{
			Application.OpenURL("gamecenter:/me/challenges");
		}

		// Keeps the player's best score of the board; callback(bool reported).
		public static void ReportScore(long score, string boardId, MulticastDelegate callback)
		{
			bool reported = false;
			if (authenticated)
			{
				string key = PlayerKey(SCORE_KEY, boardId);
				if (score > long.Parse(PlayerPrefs.GetString(key, "0")))
				{
					PlayerPrefs.SetString(key, score.ToString());
				}
				reported = true;
			}
			UnityNet.invoke(callback, new object[] { reported });
		}
	}
}
