using System;
using UnityEngine;

namespace KBN
{
	// The parts the gear screens make their gear and stone items from: the screen being shown hands
	// over its prefab parts (item, backgroundButton, weaponImage, star, stoneItem, number, flash) and
	// calls Init(); the screens then ask for items: a piece on the knight's panel, a piece or a stone
	// carried by a drag, the blank slots of the tutorial. OnPopOver() lets the parts go with the screen.
	public class GearItems
	{
		private static GearItems instance;

		public GearScrollViewItem item;
		public Button backgroundButton;
		public Label weaponImage;
		public StoneItem stoneItem;
		public StarLevel star;
		public Label number;
		public FlashLabel flash;

		private GearScrollViewItem[] blankArmItem;
		private StoneItem backStoneItem;

		public static GearItems Instance()
		{
			if (instance == null)
			{
				instance = new GearItems();
			}
			return instance;
		}

		public void Init()
		{
			if (item != null)
			{
				if (item.backgroundButton == null)
				{
					item.backgroundButton = backgroundButton;
				}
				if (item.lblIcon == null)
				{
					item.lblIcon = weaponImage;
				}
				if (item.star == null)
				{
					item.star = star;
				}
			}
			if (stoneItem != null)
			{
				if (stoneItem.lblCount == null)
				{
					stoneItem.lblCount = number;
				}
			}
			blankArmItem = null;
		}

		// The blank slots of the knight's panel (the tutorial draws them before the knight has gear).
		public GearScrollViewItem[] BlankArmItem
		{
			get
			{
				if (blankArmItem == null)
				{
					InitBlankItems();
				}
				return blankArmItem;
			}
		}

		public void InitBlankItems()
		{
			blankArmItem = new GearScrollViewItem[Knight.ARM_SLOTS];
			for (int i = 0; i < blankArmItem.Length; i++)
			{
				blankArmItem[i] = priv_newArmItem(null, GearScrollViewItem.ItemType.KNIGHT_PANEL_ITEM);
			}
		}

		public GearScrollViewItem CreateKnightArmItem(Arm arm)
		{
			return priv_newArmItem(arm, GearScrollViewItem.ItemType.KNIGHT_PANEL_ITEM);
		}

		public GearScrollViewItem CreateMoveArmItem(Arm arm)
		{
			GearScrollViewItem moved = priv_newArmItem(arm, GearScrollViewItem.ItemType.TEMP_ITEM);
			if (item != null)
			{
				moved.WithinRect(new Rect(0, 0, item.rect.width, item.rect.height));
			}
			return moved;
		}

		public StoneItem CreateMoveStoneItem(int id, int count)
		{
			StoneItem moved = null;
			if (stoneItem != null)
			{
				moved = UnityEngine.Object.Instantiate(stoneItem) as StoneItem;
			}
			if (moved == null)
			{
				moved = new GameObject("StoneItem").AddComponent<StoneItem>();
			}
			moved.tagItem = new StoneItem.Tag();
			moved.Init();
			if (stoneItem != null)
			{
				moved.rect = new Rect(0, 0, stoneItem.rect.width, stoneItem.rect.height);
			}
			moved.SetStone(id, count);
			backStoneItem = moved;
			return moved;
		}

		// Lets the last carried stone go (its screen has closed).
		public void DestroyBackStoneItem()
		{
			if (backStoneItem != null)
			{
				backStoneItem.OnPopOver();
				UnityEngine.Object.Destroy(backStoneItem.gameObject);
				backStoneItem = null;
			}
		}

		private GearScrollViewItem priv_newArmItem(Arm arm, GearScrollViewItem.ItemType type)
		{
			GearScrollViewItem created = null;
			if (item != null)
			{
				created = UnityEngine.Object.Instantiate(item) as GearScrollViewItem;
			}
			if (created == null)
			{
				created = new GameObject("GearScrollViewItem").AddComponent<GearScrollViewItem>();
				created.backgroundButton = backgroundButton;
				created.star = star;
			}
			// the template may be a list's row template, which its list hides: a copy, as the list's own
			// rows, is shown
			created.SetVisible(true);
			created.lblIcon = weaponImage == null ? null : UnityEngine.Object.Instantiate(weaponImage) as Label;
			created.SetTag(type);
			created.Init();
			if (item != null)
			{
				created.rect = new Rect(item.rect);
			}
			created.TheArm = arm;
			return created;
		}

		public void OnPopOver()
		{
			if (blankArmItem != null)
			{
				for (int i = 0; i < blankArmItem.Length; i++)
				{
					if (blankArmItem[i] != null)
					{
						blankArmItem[i].OnPopOver();
					}
				}
				blankArmItem = null;
			}
			DestroyBackStoneItem();
			item = null;
			backgroundButton = null;
			weaponImage = null;
			stoneItem = null;
			star = null;
			number = null;
			flash = null;
		}
	}
}
