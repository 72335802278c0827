using System.Collections.Generic;

namespace KBN
{
	// The merge the player's server takes part in (seed serverMerge): when it starts, the server
	// it merges into, the player's accounts on the merging servers and the one already chosen
	// (LastChoiceServerId, 0 while none is).
	public class ServerMergeDetail
	{
		public long StartTime;
		public string TargetServerName = string.Empty;
		public int LastChoiceServerId;
		public List<FromServerDetail> MyDetailServerList = new List<FromServerDetail>();

		public static ServerMergeDetail FromHash(HashObject h)
		{
			ServerMergeDetail d = new ServerMergeDetail();
			d.StartTime = _Global.INT64(h["startTime"]);
			d.TargetServerName = _Global.GetString(h["targetServerName"]);
			d.LastChoiceServerId = _Global.INT32(h["lastChoiceServerId"]);
			HashObject list = h["myServers"];
			for (int i = 0; list != null && list["a" + i] != null; i++)
				d.MyDetailServerList.Add(FromServerDetail.FromHash(list["a" + i]));
			return d;
		}

		// The account picked in the menu, 0 while none is.
		public int GetSelectServerId()
		{
			for (int i = 0; i < MyDetailServerList.Count; i++)
			{
				if (MyDetailServerList[i].bSelected)
					return MyDetailServerList[i].serverId;
			}
			return 0;
		}

		// The gems given back for all the accounts of the merge.
		public int GetTotalReturnGems()
		{
			int total = 0;
			for (int i = 0; i < MyDetailServerList.Count; i++)
				total += MyDetailServerList[i].returnGems;
			return total;
		}
	}
}
