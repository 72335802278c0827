using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace KBN
{
	// The alliance rallies the war hall shows (getRallyList.php, getRallyDetail.php). MenuMgr is told
	// "RallyDataUpdate" (per rally) when the list is in and "RallyDetailedInfo" with a rally's details.
	// The list also brings the state of the player's rally marches (the rally messages of the game's
	// socket server, which is not there): it is asked again when the next of them is due.
	public class RallyController
	{
		private static RallyController singleton;

		private List<PBMsgRallySocket.PBMsgRallySocket> rallies = new List<PBMsgRallySocket.PBMsgRallySocket>();
		// The player's rally marches as the list told them last.
		private List<PBMsgMarchInfo.PBMsgMarchInfo> marches = new List<PBMsgMarchInfo.PBMsgMarchInfo>();
		// Counts the follow-ups asked: only the last one asks the list again.
		private int followSerial;
		// Seconds between the asks while a rally of the player's gathers.
		private const long GATHERING_FOLLOW = 3;

		public static RallyController instance()
		{
			if (singleton == null)
				singleton = new RallyController();
			return singleton;
		}

		// The game (re)starts: no rally is known.
		public void Init()
		{
			rallies.Clear();
			marches.Clear();
			followSerial++;
		}

		public List<PBMsgRallySocket.PBMsgRallySocket> GetRallyList()
		{
			return rallies;
		}

		private static PBMsgRallySocket.PBMsgRallySocket readRally(HashObject h)
		{
			PBMsgRallySocket.PBMsgRallySocket r = new PBMsgRallySocket.PBMsgRallySocket();
			r.rallyId = _Global.INT32(h["rallyId"]);
			r.rallyStatus = _Global.INT32(h["rallyStatus"]);
			r.fromUserId = _Global.INT32(h["fromUserId"]);
			r.fromName = _Global.GetString(h["fromName"]);
			r.fromUserPhoto = _Global.GetString(h["fromUserPhoto"]);
			r.fromX = _Global.INT32(h["fromX"]);
			r.fromY = _Global.INT32(h["fromY"]);
			r.toName = _Global.GetString(h["toName"]);
			r.toX = _Global.INT32(h["toX"]);
			r.toY = _Global.INT32(h["toY"]);
			r.curCount = _Global.INT32(h["curCount"]);
			r.maxCount = _Global.INT32(h["maxCount"]);
			r.curSize = _Global.INT64(h["curSize"]);
			r.maxSize = _Global.INT64(h["maxSize"]);
			r.startTimeStamp = _Global.INT64(h["startTimeStamp"]);
			r.endTimeStamp = _Global.INT64(h["endTimeStamp"]);
			return r;
		}

		public void getRallList()
		{
			askRallyList(false);
		}

		// The list as asked by the game tells every rally; asked again to follow the player's rally
		// marches (in place of the socket, which tells a rally when it changes) it tells the rallies
		// that are new or changed, and those gone (a rally's details shown are asked again on each).
		private void askRallyList(bool changedOnly)
		{
			WWWForm form = new WWWForm();
			form.AddField("cid", GameMain.instance().getCurCityId());
			UnityNet.shortRequest("getRallyList.php", form, new Action<HashObject>(delegate(HashObject result)
			{
				List<PBMsgRallySocket.PBMsgRallySocket> before = new List<PBMsgRallySocket.PBMsgRallySocket>(rallies);
				rallies.Clear();
				object[] list = _Global.GetObjectValues(result["rallies"]);
				for (int i = 0; i < list.Length; i++)
				{
					HashObject h = list[i] as HashObject;
					if (h != null)
						rallies.Add(readRally(h));
				}
				List<PBMsgRallySocket.PBMsgRallySocket> told = new List<PBMsgRallySocket.PBMsgRallySocket>();
				for (int i = 0; i < rallies.Count; i++)
				{
					if (!changedOnly || !sameRally(findRally(before, rallies[i].rallyId), rallies[i]))
						told.Add(rallies[i]);
				}
				for (int i = 0; i < before.Count; i++)
				{
					if (findRally(rallies, before[i].rallyId) == null)
						MenuMgr.getInstance().sendNotification("RallyDataRemove", before[i].rallyId);
				}
				if (told.Count > 0 && GameMain.singleton != null)
					GameMain.singleton.StartCoroutine(tellRallies(told));
				updateRallyMarches(result["marches"]);
			}), null);
		}

		// One rally a frame, as the socket's messages come: the war hall rebuilds its list on each,
		// and the rows it leaves go at the frame's end.
		private IEnumerator tellRallies(List<PBMsgRallySocket.PBMsgRallySocket> told)
		{
			for (int i = 0; i < told.Count; i++)
			{
				if (i > 0)
					yield return null;
				MenuMgr.getInstance().sendNotification("RallyDataUpdate", told[i]);
			}
		}

		private static PBMsgRallySocket.PBMsgRallySocket findRally(List<PBMsgRallySocket.PBMsgRallySocket> list, int rallyId)
		{
			for (int i = 0; i < list.Count; i++)
			{
				if (list[i].rallyId == rallyId)
					return list[i];
			}
			return null;
		}

		private static bool sameRally(PBMsgRallySocket.PBMsgRallySocket a, PBMsgRallySocket.PBMsgRallySocket b)
		{
			return a != null && a.rallyStatus == b.rallyStatus && a.curCount == b.curCount && a.maxCount == b.maxCount
				&& a.curSize == b.curSize && a.maxSize == b.maxSize && a.startTimeStamp == b.startTimeStamp && a.endTimeStamp == b.endTimeStamp;
		}

		// The player's rally marches as the server has them (the rally messages): the state of each one
		// new or changed goes to its march (March.changeRallyMarchItem, which sets the row's time as
		// the whole way: told again unchanged, the row would read it until the next second); a rally
		// march no longer listed is over.
		private void updateRallyMarches(HashObject rallyMarches)
		{
			if (rallyMarches == null)
				return;
			List<PBMsgMarchInfo.PBMsgMarchInfo> list = new List<PBMsgMarchInfo.PBMsgMarchInfo>();
			object[] all = _Global.GetObjectValues(rallyMarches);
			for (int i = 0; i < all.Length; i++)
			{
				HashObject h = all[i] as HashObject;
				if (h == null)
					continue;
				PBMsgMarchInfo.PBMsgMarchInfo m = new PBMsgMarchInfo.PBMsgMarchInfo();
				m.marchId = _Global.INT32(h["marchId"]);
				m.marchType = _Global.INT32(h["marchType"]);
				m.marchStatus = _Global.INT32(h["marchStatus"]);
				m.fromX = _Global.INT32(h["fromX"]);
				m.fromY = _Global.INT32(h["fromY"]);
				m.toX = _Global.INT32(h["toX"]);
				m.toY = _Global.INT32(h["toY"]);
				m.startTimeStamp = _Global.INT64(h["startTimeStamp"]);
				m.endTimeStamp = _Global.INT64(h["endTimeStamp"]);
				m.rallyId = _Global.INT32(h["rallyId"]);
				list.Add(m);
				PBMsgMarchInfo.PBMsgMarchInfo before = findMarch(marches, m.marchId);
				if (before == null || before.marchStatus != m.marchStatus || before.startTimeStamp != m.startTimeStamp || before.endTimeStamp != m.endTimeStamp)
					GameMain.instance().changeRallyMarchItem(m);
			}
			GameMain.instance().checkMySelfRallyMarchIsReturn(list);
			// a march no longer listed is over on the server: the socket's job_completed has the game
			// update its seed, which brings the troops home (a march ended so leaves March without them)
			bool over = false;
			for (int i = 0; i < marches.Count; i++)
				over = over || findMarch(list, marches[i].marchId) == null;
			marches = list;
			if (over)
				GameMain.instance().seedUpdateSocket(true);
			followRallyMarches(list);
		}

		private static PBMsgMarchInfo.PBMsgMarchInfo findMarch(List<PBMsgMarchInfo.PBMsgMarchInfo> list, int marchId)
		{
			for (int i = 0; i < list.Count; i++)
			{
				if (list[i].marchId == marchId)
					return list[i];
			}
			return null;
		}

		// The list is asked again when the game's clock reaches the earliest change of the player's
		// rally marches, as the socket tells a change when the server makes it: a march home is then
		// no longer listed while it is still in the game's queue (which drops a march the second after
		// its end), so checkMySelfRallyMarchIsReturn ends it and it leaves the marches. A
		// gathering rally may also be stopped (its row's Stop) at any time, which the socket tells at
		// once: while one gathers, the list is asked again every few seconds.
		private void followRallyMarches(List<PBMsgMarchInfo.PBMsgMarchInfo> list)
		{
			long next = 0;
			for (int i = 0; i < list.Count; i++)
			{
				if (list[i].endTimeStamp > 0 && (next == 0 || list[i].endTimeStamp < next))
					next = list[i].endTimeStamp;
				if (list[i].marchStatus == MarchStatus.Rallying && (next == 0 || GameMain.unixtime() + GATHERING_FOLLOW < next))
					next = GameMain.unixtime() + GATHERING_FOLLOW;
			}
			followSerial++;
			if (next == 0 || GameMain.singleton == null)
				return;
			GameMain.singleton.StartCoroutine(askAgain(followSerial, Math.Max(next, GameMain.unixtime() + 1)));
		}

		private IEnumerator askAgain(int serial, long at)
		{
			while (serial == followSerial && GameMain.unixtime() < at)
				yield return null;
			if (serial == followSerial)
				askRallyList(true);
		}

		public void getRallyDetailedInfo(int rallyId)
		{
			WWWForm form = new WWWForm();
			form.AddField("rallyId", rallyId);
			UnityNet.shortRequest("getRallyDetail.php", form, new Action<HashObject>(delegate(HashObject result)
			{
				RallyDetailedData data = new RallyDetailedData();
				data.pBMsgRallySocket = result["rally"] != null ? readRally(result["rally"]) : null;
				if (data.pBMsgRallySocket == null)
				{
					for (int i = 0; i < rallies.Count; i++)
					{
						if (rallies[i].rallyId == rallyId)
							data.pBMsgRallySocket = rallies[i];
					}
				}
				HashObject target = result["target"];
				if (target != null)
				{
					data.toUserName = _Global.GetString(target["userName"]);
					data.toUserPhoto = _Global.GetString(target["userPhoto"]);
					data.toAllianceName = _Global.GetString(target["allianceName"]);
				}
				else if (data.pBMsgRallySocket != null)
				{
					data.toUserName = data.pBMsgRallySocket.toName;
				}
				object[] partners = _Global.GetObjectValues(result["partners"]);
				for (int i = 0; i < partners.Length; i++)
				{
					HashObject p = partners[i] as HashObject;
					if (p == null)
						continue;
					RallyPartnerInfo info = new RallyPartnerInfo();
					info.rallyId = rallyId;
					info.fromUserId = _Global.INT32(p["fromUserId"]);
					info.fromName = _Global.GetString(p["fromName"]);
					info.fromUserPhoto = _Global.GetString(p["fromUserPhoto"]);
					info.rallyMarchStatus = _Global.INT32(p["marchStatus"]);
					info.endTime = _Global.INT64(p["endTime"]);
					HashObject units = p["units"];
					if (units != null && units.Table != null)
					{
						foreach (System.Collections.DictionaryEntry e in units.Table)
						{
							string key = e.Key.ToString();
							int unitId = _Global.INT32(key.StartsWith("u") ? key.Substring(1) : key);
							int count = _Global.INT32(e.Value);
							info.units[unitId] = count;
							info.troopTotal += count;
						}
					}
					data.partnerInfos[info.fromUserId] = info;
				}
				MenuMgr.getInstance().sendNotification("RallyDetailedInfo", data);
			}), null);
		}
	}
}
