namespace KBN
{
	// What the world map shows of its tiles: the names of the tile types, and whether the next
	// repaint must redraw every tile.
	public class MapView
	{
		// The display name of a tile type ("tileName.tr<type>" in the strings).
		public class TileTypeNameTable
		{
			public string this[string tileType]
			{
				get { return Datas.getArString("tileName.tr" + tileType); }
			}
		}

		private static MapView singleton;

		public bool AllForceUpdate;
		public TileTypeNameTable TileTypeNames = new TileTypeNameTable();

		public static MapView instance()
		{
			if (singleton == null)
				singleton = new MapView();
			return singleton;
		}
	}
}
