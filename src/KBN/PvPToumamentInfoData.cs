using System;
using System.Collections.Generic;
using UnityEngine;

namespace KBN
{
	// The world-map marches of the player's alliance (worldMapMarch.php), which the alliance
	// help list shows; MenuMgr is told "WorldMapMarchOK" when they are in.
	public class PvPToumamentInfoData
	{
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
				MenuMgr.getInstance().sendNotification("ToumamentInfoOK", null);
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
