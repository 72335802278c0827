namespace KBN
{
	// One of the player's accounts on a server that is being merged (seed serverMerge.myServers):
	// the player may keep one of them; bSelected marks the one picked in the merge menu.
	public class FromServerDetail
	{
		public int serverId;
		public string serverName = string.Empty;
		public int level;
		public long might;
		public int cityCount;
		public int returnGems;
		public bool bSelected;

		public static FromServerDetail FromHash(HashObject h)
		{
			FromServerDetail d = new FromServerDetail();
			d.serverId = _Global.INT32(h["serverId"]);
			d.serverName = _Global.GetString(h["serverName"]);
			d.level = _Global.INT32(h["level"]);
			d.might = _Global.INT64(h["might"]);
			d.cityCount = _Global.INT32(h["cityCount"]);
			d.returnGems = _Global.INT32(h["returnGems"]);
			return d;
		}
	}
}
