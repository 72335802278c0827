using System.Collections.Generic;

namespace KBN
{
	// One merge of the merge schedule (seed serverMerge.allMerge): when it starts, the server
	// the others join, and the servers that join it.
	public class MergerServerUnit
	{
		public class FromServer
		{
			public int ServerId;
			public string ServerName = string.Empty;
		}

		public long StartTime;
		public string TargetServerName = string.Empty;
		public List<FromServer> FromServerList = new List<FromServer>();

		public static MergerServerUnit FromHash(HashObject h)
		{
			MergerServerUnit u = new MergerServerUnit();
			u.StartTime = _Global.INT64(h["startTime"]);
			u.TargetServerName = _Global.GetString(h["targetServerName"]);
			HashObject list = h["fromServers"];
			for (int i = 0; list != null && list["a" + i] != null; i++)
			{
				FromServer s = new FromServer();
				s.ServerId = _Global.INT32(list["a" + i]["serverId"]);
				s.ServerName = _Global.GetString(list["a" + i]["serverName"]);
				u.FromServerList.Add(s);
			}
			return u;
		}
	}
}
