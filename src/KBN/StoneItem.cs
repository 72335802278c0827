using System;
using UnityEngine;

namespace KBN
{
	// A gear stone as the skill screen shows it: a stack in the stone list (_Normal; the row datum is
	// an InventoryInfo, id -1 for a blank row), the stone set in a skill slot (_Panel, mountPanel is the
	// slot), a stone of the 3D machine (_Panel3DItem), or the one carried by a drag (sourceType says
	// where it came from). Draws the stone's item picture and the count.
	public class StoneItem : ListItem, ITouchable
	{
		public enum ItemType
		{
			_Normal,
			_Panel,
			_Panel3DItem
		}

		[Serializable]
		public class Tag
		{
			public ItemType type = ItemType._Normal;
			public ItemType sourceType = ItemType._Normal;
			public StonePanel mountPanel;
		}

		public Tag tagItem = new Tag();
		public Button backgroundButton;
		public Label lblIcon;
		public Label lblCount;

		private int id = -1;
		private int count;

		public override void Init()
		{
			base.Init();
			// an item made from a template gets its own tag, with the template's values
			Tag own = new Tag();
			if (tagItem != null)
			{
				own.type = tagItem.type;
				own.sourceType = tagItem.sourceType;
				own.mountPanel = tagItem.mountPanel;
			}
			tagItem = own;
			if (lblIcon == null)
			{
				lblIcon = new GameObject("lblIcon").AddComponent<Label>();
			}
			if (lblCount == null)
			{
				lblCount = new GameObject("lblCount").AddComponent<Label>();
			}
			if (backgroundButton != null)
			{
				backgroundButton.Init();
			}
			priv_updateView();
			// the gear screens find the stone under the finger among the touchables
			NeedScreenRect = true;
			// above the screen and the list it lies in, so that it is the first touchable under the finger
			m_zOrder = 10;
			if (GestureManager.singleton != null)
				GestureManager.singleton.RegistTouchable(this);
		}

		public int Id
		{
			get
			{
				return id;
			}
		}

		public int Count
		{
			get
			{
				return count;
			}
		}

		public void SetStone(int stoneId, int stoneCount)
		{
			id = stoneId;
			count = stoneCount;
			priv_updateView();
		}

		public override void SetRowData(object data)
		{
			InventoryInfo info = data as InventoryInfo;
			if (info == null)
			{
				SetStone(-1, 0);
				return;
			}
			SetStone(info.id, info.quant);
		}

		private void priv_updateView()
		{
			if (lblIcon != null)
			{
				if (id > 0)
				{
					lblIcon.useTile = true;
					lblIcon.tile = TextureMgr.instance().ItemSpt().GetTile("i" + id);
				}
				else
				{
					lblIcon.tile = null;
				}
				lblIcon.rect = new Rect(0, 0, rect.width, rect.height);
			}
			if (lblCount != null)
			{
				lblCount.txt = id > 0 && count > 1 ? count.ToString() : string.Empty;
				lblCount.rect = new Rect(0, rect.height * 0.7f, rect.width, rect.height * 0.3f);
			}
			if (backgroundButton != null)
			{
				backgroundButton.rect = new Rect(0, 0, rect.width, rect.height);
			}
		}

		public override int Draw()
		{
			if (!visible)
			{
				return -1;
			}
			GUI.BeginGroup(rect);
			if (backgroundButton != null)
			{
				backgroundButton.Draw();
			}
			if (id > 0)
			{
				lblIcon.Draw();
				lblCount.Draw();
			}
			GUI.EndGroup();
			prot_calcScreenRect();
			prot_activateTouch();
			return 0;
		}

		// A destroyed item leaves the touchables.
		public override void OnDestroy()
		{
			if (GestureManager.singleton != null)
				GestureManager.singleton.RemoveTouchable(this);
			base.OnDestroy();
		}

		public override void OnPopOver()
		{
			if (lblIcon != null)
			{
				lblIcon.tile = null;
			}
			tagItem.mountPanel = null;
			if (GestureManager.singleton != null)
				GestureManager.singleton.RemoveTouchable(this);
			base.OnPopOver();
		}
	}
}
