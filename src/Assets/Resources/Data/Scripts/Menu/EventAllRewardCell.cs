/*
 * Draws one reward item as a default background tile, the item's icon, its localized name and an
 * "X qty" count. Given null, Init hides every part and Draw then outputs nothing. This is how a
 * row with no second item leaves its right slot blank.
 */
#pragma warning disable 109
[System.Serializable]
public class EventAllRewardCell : UIObject 
{
	[UnityEngine.SerializeField]
	private Label iconDefaultBg;

	[UnityEngine.SerializeField]
	private Label icon;

	[UnityEngine.SerializeField]
	private Label nameLabel;

	[UnityEngine.SerializeField]
	private Label qtyLabel;

	public override void Init(EventCenterGroupRewardItem cellData)
	{
		if (cellData == null)
        {
			SetAllComponentsVisible(false);
        }
        else
        {
			SetAllComponentsVisible(true);
			iconDefaultBg.useTile = true;
			iconDefaultBg.tile = TextureMgr.instance().BackgroundSpt().GetTile("icon_default_bg"); 
			icon.useTile = true;
			icon.tile = TextureMgr.instance().ItemSpt().GetTile(null);
			// The icon tile comes from the item sprite, then gets the tile name that is looked up
			// for this item's Id.
			icon.tile.name = TextureMgr.instance().LoadTileNameOfItem(cellData.Id);
			nameLabel.txt = KBN.Datas.getArString(string.Format("itemName.i{0}", cellData.Id));
			qtyLabel.txt = string.Format("X {0}", cellData.Qty);
		}
	}

	private void SetAllComponentsVisible(bool visible)
	{
		this.visible = visible;
		iconDefaultBg.SetVisible(visible);
		icon.SetVisible(visible);
		nameLabel.SetVisible(visible);
		qtyLabel.SetVisible(visible);
	}

	public override int Draw()
	{
		if (!visible) return 0;
			
		// The parts are drawn inside a GUI group at the cell's rect, so their own rects are
		// relative to the cell.
		UnityEngine.GUI.BeginGroup(rect);
		{
			iconDefaultBg.Draw();
			icon.Draw();
			nameLabel.Draw();
			qtyLabel.Draw();
		}
		UnityEngine.GUI.EndGroup();
		return 0;
	}
}
