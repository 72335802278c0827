using System;
using System.Collections.Generic;
using UnityEngine;

namespace KBN
{
	// The event center's talks with the server: an event's details (with the first page of its
	// ranking), further ranking pages and claiming event rewards. It keeps the event and page last loaded for the menus
	// that open after the answer.
	public class EventCenter
	{
		private static EventCenter singleton;

		private HashObject curEventDetailInfo;
		private HashObject[] curBossEventCurPageList = new HashObject[0];

		public static EventCenter getInstance()
		{
			if (singleton == null)
				singleton = new EventCenter();
			return singleton;
		}

		// The details of the event last loaded (null before any).
		public HashObject getCurEventDetailInfo()
		{
			return curEventDetailInfo;
		}

		// The ranking page of the world boss event last loaded.
		public HashObject[] getCurBossEventCurPageList()
		{
			return curBossEventCurPageList;
		}

		// worldBossEventDetail.php {eventId} -> {event: {..., ranking: {page, totalPages, list}}}
		public void reqGetBossEventDetailInfo(int eventId, Action<HashObject, HashObject[]> okFunc)
		{
			WWWForm form = new WWWForm();
			form.AddField("eventId", eventId);
			UnityNet.shortRequest("worldBossEventDetail.php", form, new Action<HashObject>(delegate(HashObject result)
			{
				HashObject detail = result["event"];
				if (detail == null)
					return;
				curEventDetailInfo = detail;
				curBossEventCurPageList = priv_list(detail["ranking"] == null ? null : detail["ranking"]["list"]);
				if (okFunc != null)
					okFunc(detail, curBossEventCurPageList);
			}), null);
		}

		// worldBossEventRanking.php {eventId, page} -> {page, totalPages, list}
		public void reqGetBossPageOfRanking(int page, string eventId, Action<int, int, HashObject[]> okFunc)
		{
			WWWForm form = new WWWForm();
			form.AddField("eventId", eventId);
			form.AddField("page", page);
			UnityNet.shortRequest("worldBossEventRanking.php", form, new Action<HashObject>(delegate(HashObject result)
			{
				curBossEventCurPageList = priv_list(result["list"]);
				int cur = result["page"] != null ? _Global.INT32(result["page"]) : page;
				int total = Math.Max(1, _Global.INT32(result["totalPages"]));
				if (okFunc != null)
					okFunc(cur, total, curBossEventCurPageList);
			}), null);
		}

		// Claims the rewards of a milestone of a spend-and-get event (claimSpendNGetReward.php);
		// okFunc gets the answer ({reward: [{itemId, quantity}]}).
		public void ReqClaimSpendNGetReward(int eventId, int milestoneIndex, Action<HashObject> okFunc)
		{
			WWWForm form = new WWWForm();
			form.AddField("eventId", eventId);
			form.AddField("milestone", milestoneIndex);
			UnityNet.shortRequest("claimSpendNGetReward.php", form, new Action<HashObject>(delegate(HashObject result)
			{
				if (okFunc != null)
					okFunc(result);
			}), null);
		}

		private static HashObject[] priv_list(HashObject list)
		{
			List<HashObject> items = new List<HashObject>();
			for (int i = 0; list != null && list["a" + i] != null; i++)
				items.Add(list["a" + i]);
			return items.ToArray();
		}
	}
}
