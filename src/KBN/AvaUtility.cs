namespace KBN
{
	// Names of the tiles of the AVA map.
	public static class AvaUtility
	{
		public static string GetTileNameKey(int tileType)
		{
			return "AVA.TileName_" + tileType;
		}

		public static string GetTileDescKey(int tileType)
		{
			return "AVA.TileDesc_" + tileType;
		}

		// The display name of a special world tile (types 60-69) of level tileLevel and kind tileKind.
		public static string ParseTileType(int tileType, int tileLevel, int tileKind)
		{
			string name = Datas.getArString("tileName.tr" + tileType + "_" + tileKind);
			return string.Format("{0} Lv{1}", name, tileLevel);
		}
	}
}
