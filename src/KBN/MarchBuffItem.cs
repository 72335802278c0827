namespace KBN
{
	// A buff a march carries: an item used on the march (MarchVO.buffs holds the item ids).
	public class MarchBuffItem
	{
		// The icon of the buff: the item's tile in the item sprite.
		public static Tile GetBuffTileByItemId(int itemId)
		{
			return TextureMgr.instance().LoadTileOfItem(itemId);
		}
	}
}
