namespace KBN
{
	// One row of the tournament's reward list (tournamentInfo.php "items"): its title, the rank
	// badge it shows, its place in the list and the rewards (bonus) that the chest detail lists.
	public class ToumamentInfoItemData
	{
		public string itemDataTitle = string.Empty;
		public string itemDataRankTexName = string.Empty;
		public int index;
		public HashObject m_bonus;

		public static ToumamentInfoItemData FromHash(HashObject h, int index)
		{
			ToumamentInfoItemData d = new ToumamentInfoItemData();
			d.index = index;
			if (h == null)
				return d;
			d.itemDataTitle = _Global.GetString(h["title"]);
			d.itemDataRankTexName = _Global.GetString(h["rankIcon"]);
			d.m_bonus = h["bonus"];
			return d;
		}
	}
}
