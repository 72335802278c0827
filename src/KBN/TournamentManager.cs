using System.Collections.Generic;
using UnityEngine;

namespace KBN
{
	// The alliance tournament: which of an alliance member's city marches the player has
	// answered with help, and the time format of its counters.
	public class TournamentManager
	{
		private static TournamentManager singleton;

		private Dictionary<int, List<int>> helpedMarches = new Dictionary<int, List<int>>();

		// When the running tournament ends (seed tournament.endTime; 0 when none runs).
		public long theNewEndTime
		{
			get
			{
				HashObject seed = GameMain.instance().getSeed();
				HashObject t = seed == null ? null : seed["tournament"];
				return t == null ? 0 : _Global.INT64(t["endTime"]);
			}
		}

		private long startTime
		{
			get
			{
				HashObject seed = GameMain.instance().getSeed();
				HashObject t = seed == null ? null : seed["tournament"];
				return t == null ? 0 : _Global.INT64(t["startTime"]);
			}
		}

		public bool isTournamentTurnedOn()
		{
			long now = GameMain.unixtime();
			return theNewEndTime > now && startTime <= now;
		}

		// "starts in ..." before the tournament, "ends in ..." while it runs.
		public string getTournamentTimeNotice()
		{
			long now = GameMain.unixtime();
			if (startTime > now)
				return string.Format(Datas.getArString("Tournament.StartIn"), _Global.timeFormatStr(startTime - now));
			if (theNewEndTime > now)
				return string.Format(Datas.getArString("Tournament.EndIn"), _Global.timeFormatStr(theNewEndTime - now));
			return Datas.getArString("Tournament.Ended");
		}

		public static TournamentManager getInstance()
		{
			if (singleton == null)
				singleton = new TournamentManager();
			return singleton;
		}

		// The member's march the player is helping now (the last one set), for
		// requestAllianceHelpItemUsing.
		private int helpCityId;
		private int helpMarchId;

		public void setAllianceHelpCityMarch(int cityId, int marchId)
		{
			helpCityId = cityId;
			helpMarchId = marchId;
			List<int> list;
			if (!helpedMarches.TryGetValue(cityId, out list))
			{
				list = new List<int>();
				helpedMarches[cityId] = list;
			}
			if (!list.Contains(marchId))
				list.Add(marchId);
		}

		// Uses a march speed-up item on the alliance member's march being helped (speedupMarch.php
		// for that city and march); okFunc hears an accepted answer, errorFunc a refusal.
		public void requestAllianceHelpItemUsing(int itemId, System.Action<HashObject> okFunc, System.Action<HashObject> errorFunc)
		{
			WWWForm form = new WWWForm();
			form.AddField("cid", helpCityId);
			form.AddField("iid", itemId);
			form.AddField("mid", helpMarchId);
			form.AddField("allianceHelp", 1);
			UnityNet.shortRequest("speedupMarch.php", form, new System.Action<HashObject>(delegate(HashObject result)
			{
				if (_Global.GetBoolean(result["ok"]))
				{
					MyItems.instance().subtractItem(itemId);
					if (okFunc != null)
						okFunc(result);
				}
				else if (errorFunc != null)
				{
					errorFunc(result);
				}
			}), new System.Action<string, string>(delegate(string msg, string errorCode)
			{
				if (errorFunc != null)
					errorFunc(null);
			}));
		}

		// The troops lost in the tournament that can be restored: the answer's "troops"
		// ("troop_<id>_<count>_...") goes to the restore menu ("WorldMapTroopRestoreOK").
		public void requestTroopRestoreCheck()
		{
			WWWForm form = new WWWForm();
			form.AddField("act", "check");
			UnityNet.shortRequest("tournamentTroopRestore.php", form, new System.Action<HashObject>(delegate(HashObject result)
			{
				MenuMgr.getInstance().sendNotification("WorldMapTroopRestoreOK", _Global.GetString(result["troops"]));
			}), null);
		}

		// Takes the restored troops back (the seed update carries them).
		public void requestTroopRestoreAcquirement()
		{
			WWWForm form = new WWWForm();
			form.AddField("act", "acquire");
			UnityNet.shortRequest("tournamentTroopRestore.php", form, new System.Action<HashObject>(delegate(HashObject result)
			{
				if (result["updateSeed"] != null)
					UpdateSeed.instance().update_seed(result["updateSeed"]);
				MenuMgr.getInstance().sendNotification("WorldMapTroopRestoreOK", string.Empty);
			}), null);
		}

		// "hh:mm:ss" of a number of seconds (0 when negative).
		public string getTimeFormat2Digits(long seconds)
		{
			if (seconds < 0)
				seconds = 0;
			long h = seconds / 3600;
			long m = (seconds % 3600) / 60;
			long s = seconds % 60;
			return string.Format("{0:00}:{1:00}:{2:00}", h, m, s);
		}
	}
}
