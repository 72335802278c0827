/*
 * Shows one item's icon, name and owned count, and passes help clicks to OnHelpButtonDelegate.
 * SetItemId fills the labels once. Draw then rewrites the count every frame from the player's
 * items, so the number follows items gained or used.
 */
using System;
using UnityEngine;

namespace KBN
{
	// The item that helps defend the castle, shown in the castle's hide-troops panel
	// (NewCastleDefenseContent): its icon, its name, how many the player holds, and a help button
	// that calls OnHelpButtonDelegate.
	[Serializable]
	public class Item2Defend : UIObject
	{
		public Label icon;
		public Label itemName;
		public Label itemCount;
		public Button btnHelp;

		/// <summary>
		/// Assigned from code rather than serialized. With none set, a help click does nothing.
		/// </summary>
		[NonSerialized]
		public Action OnHelpButtonDelegate;

		private int itemId;

		public override void Init()
		{
			base.Init();
			if (btnHelp != null)
			{
				btnHelp.OnClick = new Action(onHelp);
			}
		}

		public int ItemId
		{
			get
			{
				return itemId;
			}
		}

		public void SetItemId(int id)
		{
			itemId = id;
			if (icon != null)
			{
				icon.useTile = true;
				icon.tile = TextureMgr.instance().LoadTileOfItem(id);
			}
			if (itemName != null)
			{
				itemName.txt = MyItems.GetItemName(id);
			}
			if (itemCount != null)
			{
				itemCount.txt = Datas.getArString("Common.youOwn") + ": " + _Global.NumFormat(MyItems.instance().countForItem(id));
			}
		}

		private void onHelp()
		{
			if (OnHelpButtonDelegate != null)
			{
				OnHelpButtonDelegate();
			}
		}

		public override int Draw()
		{
			if (!visible)
			{
				return -1;
			}
			// The group makes the child labels' rects relative to this object's rect.
			GUI.BeginGroup(rect);
			if (icon != null)
			{
				icon.Draw();
			}
			if (itemName != null)
			{
				itemName.Draw();
			}
			if (itemCount != null)
			{
				// Until SetItemId gives a positive id, the count label keeps whatever text it
				// already has.
				if (itemId > 0)
				{
					itemCount.txt = Datas.getArString("Common.youOwn") + ": " + _Global.NumFormat(MyItems.instance().countForItem(itemId));
				}
				itemCount.Draw();
			}
			if (btnHelp != null)
			{
				btnHelp.Draw();
			}
			GUI.EndGroup();
			return 0;
		}
	}
}
