namespace KBN
{
	// A tile shared in the tournament's notice pad (the alliance's or the player's shared tiles):
	// what the share list shows of it and whether it is ticked for delete / move up.
	public class SharedTileInfoData
	{
		// Set when a delete met tiles held by alliance members (flag 4 or 5), which stay.
		public static bool isHasAllianceMemberTile;

		public int tileid;
		// 1..5: the tile's state in the tournament (4, 5: held by an alliance member).
		public int flagid;
		public int tileKind;
		public int level;
		public long might;
		public long intergration;
		public int coordinateX;
		public int coordinateY;
		public string s_occupantName = string.Empty;
		public string s_allinaceName = string.Empty;
		public bool isTb_Selected;
	}
}
