/*
 * Shows the row of explore items when this state is entered. Enter fills each slot's count label,
 * icon tile and box icon from the hero manager by slot index, and places the labels at
 * argument.itemStart before starting the move animations. Update keeps each icon pinned 5 pixels
 * below its moving count frame. Draw paints the panel, then the tiles, then the frames. When the
 * first frame's animation completes, the state machine switches to ShowNext.
 */
using System;

[Serializable]
public class HeroExploreStatusShowFirst : HeroExploreStatus
{
	private HeroExplore main;

	private HeroExplore.HeroExploreControl control;

	private HeroExplore.HeroExploreArgument argument;

	public HeroExploreStatusShowFirst(HeroExplore main, HeroExplore.HeroExploreControl control, HeroExplore.HeroExploreArgument argument)
	{
		this.main = main;
		this.control = control;
		this.argument = argument;
	}

	public override HeroExploreStatusType GetStatusType()
	{
		return HeroExploreStatusType.ShowFirst;
	}

	public override void Init()
	{
	}

	public override void Enter()
	{
		control.number.txt = string.Format("x {0}", KBN.HeroManager.Instance.GetCurrentExploreStrength().ToString());
		int num = 0;
		KBN.HeroExploreItem heroExploreItem = null;
		foreach (Label item in control.itemFrame)
		{
			heroExploreItem = KBN.HeroManager.Instance.GetHeroExploreItem(num);
			// A slot with no explore item shows "x0" instead of failing on a null item.
			item.txt = string.Format("x{0}", (heroExploreItem == null) ? "0" : heroExploreItem.Count.ToString());
			item.rect.x = argument.itemStart[num].x;
			item.rect.y = argument.itemStart[num].y;
			num++;
		}
		num = 0;
		foreach (Label item2 in control.itemTile)
		{
			item2.tile = TextureMgr.instance().ItemSpt().GetTile(null);
			heroExploreItem = KBN.HeroManager.Instance.GetHeroExploreItem(num);
			// A slot without an item falls back to the tile for item type 1001.
			item2.tile.name = TextureMgr.instance().LoadTileNameOfItem((heroExploreItem == null) ? 1001 : heroExploreItem.Type);
			item2.rect.x = argument.itemStart[num].x;
			item2.rect.y = argument.itemStart[num].y + 5;
			num++;
		}
		num = 0;
		foreach (Label item3 in control.boxIcon)
		{
			item3.tile = TextureMgr.instance().ItemSpt().GetTile(null);
			heroExploreItem = KBN.HeroManager.Instance.GetHeroExploreItem(num);
			item3.tile.name = TextureMgr.instance().LoadTileNameOfItem((heroExploreItem == null) ? 1001 : heroExploreItem.Type);
			num++;
		}
		PlayItemAnimation(null);
	}

	public override void Update()
	{
		// The loop indexes itemTile by itemFrame's length, so itemTile must have at least as many
		// entries as itemFrame.
		for (int i = 0; i < control.itemFrame.Length; i++)
		{
			control.itemTile[i].rect.x = control.itemFrame[i].rect.x;
			control.itemTile[i].rect.y = control.itemFrame[i].rect.y + 5;
		}
	}

	public override void Leave()
	{
	}

	public override void Draw()
	{
		control.blankPanel.Draw();
		foreach (Label item in control.itemTile)
		{
			item.Draw();
		}
		// Frames are drawn after the tiles, so the count text appears on top of the icons.
		foreach (Label item2 in control.itemFrame)
		{
			item2.Draw();
		}
	}

	private void PlayItemAnimation(object userData)
	{
		// All moves share the 0.2 duration, so only the first frame carries the NextStatus
		// callback. This triggers a single change to ShowNext, not one change per slot.
		main.Animation.AddMoveAnimation(control.itemFrame[0], 0.2f, NextStatus, null, argument.itemStart[0], argument.itemNext[0]);
		for (int i = 1; i < control.itemFrame.Length; i++)
		{
			main.Animation.AddMoveAnimation(control.itemFrame[i], 0.2f, null, null, argument.itemStart[i], argument.itemNext[i]);
		}
	}

	private void NextStatus(object userData)
	{
		main.ChangeStatus(HeroExploreStatusType.ShowNext);
	}
}
