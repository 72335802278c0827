using System;
using System.Collections.Generic;
using UnityEngine;

namespace KBN
{
	// The world-map marches of the player's alliance (worldMapMarch.php), which the alliance
	// help list shows; MenuMgr is told "WorldMapMarchOK" when they are in.
	// The tournament's notice pad (NoticePadMenu): the tournament's rewards and times
	// (tournamentInfo.php), the tiles the alliance shares (tournamentShared.php: a page of them, delete,
	// move up) and the rankings (tournamentRank.php); each answer is told to the menus by notification.
	public class PvPToumamentInfoData
	{
		// One shared tile: where it is, what it is, who holds it and the points it gives.
		public class SharedTileItem
		{
			public int tileId;
			public int status;
			public int tileKind;
			public int level;
			public long might;
			public long integration;
			public int xcoord;
			public int ycoord;
			public int userId;
			public string userName = string.Empty;
			public string allianceName = string.Empty;
		}

		// A page of shared tiles, the number there are in all, and whether the player leads the alliance
		// (may edit them).
		public class SharedData
		{
			public int total;
			public bool isLeader;
			public List<SharedTileItem> items = new List<SharedTileItem>();
		}

		public const int SHARE_ALLIANCE = 3;
		public const int SHARE_PLAYER = 2;
		public const int RANK_ALLIANCE = 1;
		public const int RANK_PLAYER = 2;

		public int sharePageSize = 10;
		public int rankPageSize = 10;
		public SharedData shareData = new SharedData();
		public PBMsgLeaderboard.PBMsgLeaderboard rankData = new PBMsgLeaderboard.PBMsgLeaderboard();
		public long actionStartTime;
		public long actionEndTime;
		// The running tournament's rewards by place, and the last finished one's (shown before the next starts).
		public PBMsgWorldMapEvent.PBMsgWorldMapEvent m_tournamentInfo;
		public PBMsgWorldMapEvent.PBMsgWorldMapEvent m_tournamentFinishInfo;

		public class MarchItem
		{
			public int marchId;
			public int cityId;
			public int marchType;
			public int status;
			public int xcoord;
			public int ycoord;
			public long startTime;
			public long endTime;
		}

		public class MarchData
		{
			public List<MarchItem> marchList = new List<MarchItem>();
		}

		private static PvPToumamentInfoData singleton;

		public MarchData marchData = new MarchData();

		// The notice pad's tab to open, the tournament tab shown, and the tournament's rewards and text
		// (tournamentInfo.php).
		public int noticeIndexOfSelectTab;
		public int indexOfSelectTabForToumament;
		public List<object> itemDataList = new List<object>();
		public string labelIntroduction = string.Empty;

		public void PopUpNoticePad(int tab)
		{
			noticeIndexOfSelectTab = tab;
			MenuMgr.getInstance().PushMenu("NoticePadMenu", null, "trans_zoomComp");
			// the details tab shows the tournament's rewards and text (the other tabs ask for theirs)
			if (tab == 0)
				RequestToumamentInfo();
		}

		public void RequestToumamentInfo()
		{
			WWWForm form = new WWWForm();
			form.AddField("tab", indexOfSelectTabForToumament);
			UnityNet.shortRequest("tournamentInfo.php", form, new Action<HashObject>(delegate(HashObject result)
			{
				itemDataList.Clear();
				object[] list = _Global.GetObjectValues(result["items"]);
				for (int i = 0; i < list.Length; i++)
					itemDataList.Add(ToumamentInfoItemData.FromHash(list[i] as HashObject, i + 1));
				labelIntroduction = _Global.GetString(result["introduction"]);
				actionStartTime = _Global.INT64(result["startTime"]);
				actionEndTime = _Global.INT64(result["endTime"]);
				m_tournamentInfo = readEvent(result["event"]);
				m_tournamentFinishInfo = readEvent(result["finishedEvent"]);
				MenuMgr.getInstance().sendNotification("ToumamentInfoOK", null);
			}), null);
		}

		// {name, rewards: [{itemId, num, min, max}], playerRewards: [...]} (alliance and player places)
		private static PBMsgWorldMapEvent.PBMsgWorldMapEvent readEvent(HashObject e)
		{
			if (e == null)
				return null;
			PBMsgWorldMapEvent.PBMsgWorldMapEvent ev = new PBMsgWorldMapEvent.PBMsgWorldMapEvent();
			ev.name = _Global.GetString(e["name"]);
			readRewards(e["rewards"], ev.rewards);
			readRewards(e["playerRewards"], ev.playerRewards);
			return ev;
		}

		private static void readRewards(HashObject list, List<PBMsgWorldMapEvent.PBMsgWorldMapEvent.Reward> into)
		{
			object[] values = _Global.GetObjectValues(list);
			for (int i = 0; i < values.Length; i++)
			{
				HashObject r = values[i] as HashObject;
				if (r == null)
					continue;
				PBMsgWorldMapEvent.PBMsgWorldMapEvent.Reward reward = new PBMsgWorldMapEvent.PBMsgWorldMapEvent.Reward();
				reward.itemId = _Global.INT32(r["itemId"]);
				reward.num = _Global.INT32(r["num"]);
				reward.min = _Global.INT32(r["min"]);
				reward.max = _Global.INT32(r["max"]);
				into.Add(reward);
			}
		}

		// A page of the shared tiles: type SHARE_ALLIANCE (the alliance's) or SHARE_PLAYER (the player's own).
		public void RequestSharedInfo(int type, int page, int pageSize)
		{
			WWWForm form = new WWWForm();
			form.AddField("act", "list");
			form.AddField("type", type);
			form.AddField("page", page);
			form.AddField("pageSize", pageSize);
			UnityNet.shortRequest("tournamentShared.php", form, new Action<HashObject>(delegate(HashObject result)
			{
				SharedData data = new SharedData();
				data.total = _Global.INT32(result["total"]);
				data.isLeader = _Global.INT32(result["isLeader"]) != 0;
				object[] list = _Global.GetObjectValues(result["tiles"]);
				for (int i = 0; i < list.Length; i++)
				{
					HashObject t = list[i] as HashObject;
					if (t == null)
						continue;
					SharedTileItem item = new SharedTileItem();
					item.tileId = _Global.INT32(t["tileId"]);
					item.status = _Global.INT32(t["status"]);
					item.tileKind = _Global.INT32(t["tileKind"]);
					item.level = _Global.INT32(t["level"]);
					item.might = _Global.INT64(t["might"]);
					item.integration = _Global.INT64(t["integration"]);
					item.xcoord = _Global.INT32(t["xCoord"]);
					item.ycoord = _Global.INT32(t["yCoord"]);
					item.userId = _Global.INT32(t["userId"]);
					item.userName = _Global.GetString(t["userName"]);
					item.allianceName = _Global.GetString(t["allianceName"]);
					data.items.Add(item);
				}
				shareData = data;
				MenuMgr.getInstance().sendNotification(type == SHARE_ALLIANCE ? "SharedPageAllOK" : "SharedPageMyLotOK", null);
			}), null);
		}

		private void sharedTileAction(string act, int type, System.Collections.ArrayList tileIds, string notification)
		{
			WWWForm form = new WWWForm();
			form.AddField("act", act);
			form.AddField("type", type);
			System.Text.StringBuilder ids = new System.Text.StringBuilder();
			for (int i = 0; i < tileIds.Count; i++)
			{
				if (i > 0)
					ids.Append(',');
				ids.Append(tileIds[i]);
			}
			form.AddField("tileIds", ids.ToString());
			UnityNet.shortRequest("tournamentShared.php", form, new Action<HashObject>(delegate(HashObject result)
			{
				MenuMgr.getInstance().sendNotification(notification, null);
			}), null);
		}

		public void RequestDeleteAllianceSharedTile(System.Collections.ArrayList tileIds)
		{
			sharedTileAction("delete", SHARE_ALLIANCE, tileIds, "DeleteSharedOK");
		}

		public void RequestDeletePlayerSharedTile(System.Collections.ArrayList tileIds)
		{
			sharedTileAction("delete", SHARE_PLAYER, tileIds, "DeleteSharedOK");
		}

		// Moves the tiles to the top of the list.
		public void RequestSetAllianceOrderSharedTile(System.Collections.ArrayList tileIds)
		{
			sharedTileAction("top", SHARE_ALLIANCE, tileIds, "SetOrderOK");
		}

		public void RequestSetPlayerOrderSharedTile(System.Collections.ArrayList tileIds)
		{
			sharedTileAction("top", SHARE_PLAYER, tileIds, "SetOrderOK");
		}

		// A page of the ranking: type RANK_ALLIANCE or RANK_PLAYER, with the player's (alliance's) own place.
		public void RequestRankInfo(int type, int page, int pageSize)
		{
			WWWForm form = new WWWForm();
			form.AddField("type", type);
			form.AddField("page", page);
			form.AddField("pageSize", pageSize);
			UnityNet.shortRequest("tournamentRank.php", form, new Action<HashObject>(delegate(HashObject result)
			{
				PBMsgLeaderboard.PBMsgLeaderboard board = new PBMsgLeaderboard.PBMsgLeaderboard();
				board.status = _Global.INT32(result["status"]);
				board.total = _Global.INT32(result["total"]);
				board.position = _Global.INT32(result["position"]);
				board.score = _Global.INT64(result["score"]);
				object[] list = _Global.GetObjectValues(result["list"]);
				for (int i = 0; i < list.Length; i++)
				{
					HashObject r = list[i] as HashObject;
					if (r == null)
						continue;
					PBMsgLeaderboard.LeaderboardData d = new PBMsgLeaderboard.LeaderboardData();
					d.userId = _Global.INT32(r["userId"]);
					d.displayName = _Global.GetString(r["displayName"]);
					d.allianceId = _Global.INT32(r["allianceId"]);
					d.allianceName = _Global.GetString(r["allianceName"]);
					d.score = _Global.INT64(r["score"]);
					d.rank = _Global.INT32(r["rank"]);
					board.data.Add(d);
				}
				rankData = board;
				MenuMgr.getInstance().sendNotification(type == RANK_ALLIANCE ? "RankPageAllianOK" : "RankPageIndiOK", null);
			}), null);
		}

		public static PvPToumamentInfoData instance()
		{
			if (singleton == null)
				singleton = new PvPToumamentInfoData();
			return singleton;
		}

		public void RequestWorldMapMarch(int cityId)
		{
			WWWForm form = new WWWForm();
			form.AddField("cid", cityId);
			UnityNet.shortRequest("worldMapMarch.php", form, new Action<HashObject>(delegate(HashObject result)
			{
				marchData.marchList.Clear();
				object[] list = _Global.GetObjectValues(result["marches"]);
				for (int i = 0; i < list.Length; i++)
				{
					HashObject m = list[i] as HashObject;
					if (m == null)
						continue;
					MarchItem item = new MarchItem();
					item.marchId = _Global.INT32(m["marchId"]);
					item.cityId = _Global.INT32(m["cityId"]);
					item.marchType = _Global.INT32(m["marchType"]);
					item.status = _Global.INT32(m["marchStatus"]);
					item.xcoord = _Global.INT32(m["xCoord"]);
					item.ycoord = _Global.INT32(m["yCoord"]);
					item.startTime = _Global.INT64(m["startTime"]);
					item.endTime = _Global.INT64(m["endTime"]);
					marchData.marchList.Add(item);
				}
				MenuMgr.getInstance().sendNotification("WorldMapMarchOK", null);
			}), null);
		}
	}
}
