using System;
using UnityEngine;

namespace KBN
{
	// One piece of gear as the gear screens show it: in the storage list (DEPOT_ITEM), on the knight's
	// panel (KNIGHT_PANEL_ITEM), in the centre of the upgrade screen (MAIN_ITEM), or carried by a drag
	// (TEMP_ITEM, which remembers where it came from in sourceType). Draws the piece's picture (lblIcon),
	// its stars and, when the piece does not fit the knight (arm.Tag.isRed), a red frame; lit while its
	// tip shows. Blank items (TheArm null) draw the background only. Touches go to the screen through
	// the function it gives (ITouchable).
	public class GearScrollViewItem : ListItem, ITouchable
	{
		// DEPOT_ITEM/KNIGHT_PANEL_ITEM/MAIN_ITEM/TEMP_ITEM: the equipment screen; Normal (a listed piece),
		// Current (the piece being upgraded), Placeholder (an empty material slot): the upgrade screen;
		// _Normal: a stone carried on the skill screen.
		public enum ItemType
		{
			DEPOT_ITEM,
			KNIGHT_PANEL_ITEM,
			MAIN_ITEM,
			TEMP_ITEM,
			Normal,
			Current,
			Placeholder,
			_Normal
		}

		[Serializable]
		public class Tag
		{
			public ItemType type = ItemType.DEPOT_ITEM;
			public ItemType sourceType = ItemType.DEPOT_ITEM;
		}

		public Tag tagItem = new Tag();
		public Button backgroundButton;
		public Label lblIcon;
		public StarLevel star;
		public Label redFrame;
		// where a drop counts as on this item (screen coordinates; empty: the item's rect)
		public Rect SensingArea;

		private Arm arm;
		private bool lit;
		// the type of a list's row while it is a placeholder
		private ItemType listedType;

		public override void Init()
		{
			base.Init();
			// an item made from a template gets its own tag, with the template's values
			Tag own = new Tag();
			if (tagItem != null)
			{
				own.type = tagItem.type;
				own.sourceType = tagItem.sourceType;
			}
			tagItem = own;
			if (lblIcon == null)
			{
				lblIcon = new GameObject("lblIcon").AddComponent<Label>();
			}
			if (backgroundButton != null)
			{
				backgroundButton.Init();
			}
			if (star != null)
			{
				star.Init();
			}
			lit = false;
			priv_updateView();
			// the gear screens find the piece under the finger among the touchables
			NeedScreenRect = true;
			// above the screen and the list it lies in, so that it is the first touchable under the finger
			m_zOrder = 10;
			if (GestureManager.singleton != null)
				GestureManager.singleton.RegistTouchable(this);
		}

		public Arm TheArm
		{
			get
			{
				return arm;
			}
			set
			{
				arm = value;
				priv_updateView();
			}
		}

		// A row of a list: a blank row (no piece) is a placeholder, which takes no touch.
		public override void SetRowData(object data)
		{
			if (data == null && tagItem.type != ItemType.Placeholder)
			{
				listedType = tagItem.type;
				tagItem.type = ItemType.Placeholder;
			}
			else if (data != null && tagItem.type == ItemType.Placeholder)
			{
				tagItem.type = listedType;
			}
			TheArm = data as Arm;
		}

		// The own tag (items made from one template must not share theirs).
		public void SetTag(ItemType type)
		{
			tagItem = new Tag();
			tagItem.type = type;
			tagItem.sourceType = type;
		}

		private void priv_updateView()
		{
			if (lblIcon != null)
			{
				if (arm == null)
				{
					GearManager.Instance().SetImageNull(lblIcon);
				}
				else
				{
					GearManager.Instance().SetImage(lblIcon, GearManager.Instance().GetImageName(arm));
				}
			}
			if (star != null)
			{
				star.Level = arm == null ? 0 : arm.StarLevel;
				star.SetVisible(arm != null);
			}
			WithinRect(rect);
		}

		public void SetRect(Rect r)
		{
			WithinRect(r);
		}

		// Puts the item in r; the picture fills r keeping its tile's proportions, centred.
		public void WithinRect(Rect r)
		{
			rect = r;
			if (lblIcon == null)
			{
				return;
			}
			float w = r.width;
			float h = r.height;
			if (lblIcon.tile != null && lblIcon.tile.prop != null)
			{
				Rect t = lblIcon.tile.prop.LogicRect;
				if (t.width > 0 && t.height > 0)
				{
					float scale = Mathf.Min(r.width / t.width, r.height / t.height);
					w = t.width * scale;
					h = t.height * scale;
				}
			}
			lblIcon.rect = new Rect((r.width - w) / 2, (r.height - h) / 2, w, h);
			if (star != null)
			{
				star.rect = new Rect(0, r.height - star.rect.height, r.width, star.rect.height);
			}
			if (backgroundButton != null)
			{
				backgroundButton.rect = new Rect(0, 0, r.width, r.height);
			}
			if (redFrame != null)
			{
				redFrame.rect = new Rect(0, 0, r.width, r.height);
			}
		}

		public override void Hilighten()
		{
			lit = true;
		}

		public override void Darken()
		{
			lit = false;
		}

		public bool IsLit
		{
			get
			{
				return lit;
			}
		}

		public bool Contains(Vector2 screenPoint)
		{
			Rect area = SensingArea.width > 0 && SensingArea.height > 0 ? SensingArea : GetAbsoluteRect();
			return area.Contains(screenPoint);
		}

		public override int Draw()
		{
			if (!visible)
			{
				return -1;
			}
			Color old = GUI.color;
			if (lit)
			{
				GUI.color = new Color(1.0f, 1.0f, 0.6f, old.a);
			}
			GUI.BeginGroup(rect);
			if (backgroundButton != null)
			{
				backgroundButton.Draw();
			}
			if (arm != null)
			{
				lblIcon.Draw();
				if (star != null)
				{
					star.Draw();
				}
				if (arm.Tag.isRed && redFrame != null)
				{
					redFrame.Draw();
				}
			}
			GUI.EndGroup();
			GUI.color = old;
			prot_calcScreenRect();
			if (tagItem.type != ItemType.Placeholder)
			{
				prot_activateTouch();
			}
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
			if (star != null)
			{
				star.OnPopOver();
			}
			// the piece stays: a screen may still take it from an item the list has just dropped
			if (GestureManager.singleton != null)
				GestureManager.singleton.RemoveTouchable(this);
			base.OnPopOver();
		}
	}
}
