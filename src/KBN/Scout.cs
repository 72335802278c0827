using System;
using UnityEngine;

namespace KBN
{
	// The scouting of a map tile: one scout on the way per city. The seed gives it
	// (seed["scout"]["c<cityId>"] = { id, startTime, endTime, x, y }); scout.php sends one
	// (fields cid, x, y, instant; answer { ok, scout: { id, startTime, endTime, x, y } }).
	public class Scout
	{
		public class ScoutItem : QueueItem
		{
			public int x;
			public int y;

			public override void Init()
			{
				base.Init();
				classType = QueueType.SCOUT;
			}

			public override void mergeDataFrom(HashObject src)
			{
				base.mergeDataFrom(src);
				if (src != null)
				{
					x = _Global.INT32(src["x"]);
					y = _Global.INT32(src["y"]);
				}
			}
		}

		// seconds per tile, the base time, and the gems a minute of an instant scout costs
		private const float SecondsPerTile = 6f;
		private const int BaseSeconds = 30;
		private const int GemsPerMinute = 1;

		private static Scout singleton;

		private System.Collections.Generic.Dictionary<int, ScoutItem> scouts = new System.Collections.Generic.Dictionary<int, ScoutItem>();

		public static Scout instance()
		{
			if (singleton == null)
			{
				singleton = new Scout();
			}
			return singleton;
		}

		public void init(HashObject seed)
		{
			scouts.Clear();
			HashObject all = seed == null ? null : seed["scout"];
			if (all == null)
			{
				return;
			}
			foreach (string key in all.Keys)
			{
				ScoutItem item = new ScoutItem();
				item.mergeDataFrom(all[key]);
				item.cityId = _Global.INT32(key.Substring(1));
				scouts[item.cityId] = item;
			}
		}

		// The scout of the current city, or null.
		public ScoutItem getScout()
		{
			ScoutItem item;
			return scouts.TryGetValue(GameMain.instance().getCurCityId(), out item) ? item : null;
		}

		// Scouts whose time is up are done: the report comes with the next seed update.
		public void updateQueue()
		{
			System.Collections.Generic.List<int> done = new System.Collections.Generic.List<int>();
			foreach (ScoutItem item in scouts.Values)
			{
				item.calcRemainingTime();
				if (item.timeRemaining <= 0)
				{
					done.Add(item.cityId);
				}
			}
			for (int i = 0; i < done.Count; i++)
			{
				scouts.Remove(done[i]);
				MenuMgr.getInstance().sendNotification("scout_done", done[i]);
			}
			if (done.Count > 0)
			{
				GameMain.instance().seedUpdate(false);
			}
		}

		// The server ended the current city's scout (socket event).
		public void closeScoutProgress()
		{
			int cityId = GameMain.instance().getCurCityId();
			if (scouts.Remove(cityId))
			{
				MenuMgr.getInstance().sendNotification("scout_done", cityId);
			}
		}

		private float distanceTo(int x, int y)
		{
			Vector2 from = GameMain.instance().getCurCityCoor(GameMain.instance().getCurCityId());
			float dx = Mathf.Abs(from.x - x);
			float dy = Mathf.Abs(from.y - y);
			return Mathf.Sqrt(dx * dx + dy * dy);
		}

		public long getScoutTime(int x, int y)
		{
			return BaseSeconds + (long)Mathf.Ceil(distanceTo(x, y) * SecondsPerTile);
		}

		public int getScoutInstantlyGems(int x, int y)
		{
			return Mathf.Max(1, Mathf.CeilToInt(getScoutTime(x, y) / 60f) * GemsPerMinute);
		}

		public void scout(string x, string y, bool instant, Action<bool> okFunc)
		{
			int cityId = GameMain.instance().getCurCityId();
			WWWForm form = new WWWForm();
			form.AddField("cid", cityId);
			form.AddField("x", x);
			form.AddField("y", y);
			form.AddField("instant", instant ? 1 : 0);
			UnityNet.shortRequest("scout.php", form, new Action<HashObject>(delegate(HashObject result)
			{
				if (!instant && result["scout"] != null)
				{
					ScoutItem item = new ScoutItem();
					item.mergeDataFrom(result["scout"]);
					item.cityId = cityId;
					scouts[cityId] = item;
				}
				if (result["updateSeed"] != null)
				{
					UpdateSeed.instance().update_seed(result["updateSeed"]);
				}
				if (okFunc != null)
				{
					okFunc(true);
				}
			}), new Action<string, string>(delegate(string msg, string errorCode)
			{
				ErrorMgr.instance().PushError(string.Empty, UnityNet.localError(errorCode, msg, null));
				if (okFunc != null)
				{
					okFunc(false);
				}
			}));
		}
	}
}
