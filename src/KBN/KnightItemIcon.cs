/*
 * Shows a gear piece's tile from the gear sprite on a full-size button, with a 30-pixel equipped
 * mark in the top-right corner. While the icon label is missing, setting Data only stores the arm;
 * Init builds any missing part and sizes each to the widget's rect. Clicks go, with their
 * parameter, to the delegate from SetOnClickDelegate, and Darken and Hilighten set a flag that
 * each draw reads.
 */
using System;
using UnityEngine;

namespace KBN
{
	// The picture of a piece of gear a knight wears (or of the empty slot), on a button that
	// reports clicks, with a mark when the piece is on a knight.
	[Serializable]
	public class KnightItemIcon : UIObject
	{
		public Button itemBackgroundBtn;
		public Label itemIcon;
		public Label itemIsInKnight;

		protected Arm arm;
		protected Boo.Lang.ICallable onClickDelegate;
		protected bool darkened;

		public new Arm Data
		{
			get
			{
				return arm;
			}
			set
			{
				arm = value;
				if (itemIcon == null)
				{
					return;
				}
				if (value == null)
				{
					itemIcon.tile = null;
					itemIsInKnight.SetVisible(false);
					return;
				}
				itemIcon.useTile = true;
				itemIcon.tile = TextureMgr.instance().GetGearSpt().GetTile(GearManager.Instance().GetImageName(value));
				// The mark shows only for a piece whose KnightID is positive.
				itemIsInKnight.SetVisible(value.KnightID > 0);
			}
		}

		public override void Init()
		{
			if (itemBackgroundBtn == null)
			{
				itemBackgroundBtn = new Button();
			}
			if (itemIcon == null)
			{
				itemIcon = new Label();
			}
			if (itemIsInKnight == null)
			{
				itemIsInKnight = new Label();
				itemIsInKnight.setBackground("icon_equipped", TextureType.DECORATION);
			}
			itemBackgroundBtn.rect = new Rect(0, 0, rect.width, rect.height);
			itemIcon.rect = new Rect(0, 0, rect.width, rect.height);
			// For a 100-wide widget the mark spans x 70 to 100.
			itemIsInKnight.rect = new Rect(rect.width - 30, 0, 30, 30);
			itemIsInKnight.SetVisible(false);
			itemBackgroundBtn.OnClick = new Action<object>(OnBackgroundClick);
			darkened = false;
		}

		public void SetOnClickDelegate(Boo.Lang.ICallable del)
		{
			onClickDelegate = del;
		}

		// The empty slot's picture, by name.
		public void SetNullItemIcon(string tileName)
		{
			itemIcon.useTile = true;
			itemIcon.tile = TextureMgr.instance().GetGearSpt().GetTile(tileName);
		}

		public void Darken()
		{
			darkened = true;
		}

		public void Hilighten()
		{
			darkened = false;
		}

		private void OnBackgroundClick(object param)
		{
			if (onClickDelegate != null)
			{
				onClickDelegate.Call(new object[] { param });
			}
		}

		protected override void prot_drawItems()
		{
			itemBackgroundBtn.Draw();
			Color old = GUI.color;
			if (darkened)
			{
				// Red, green and blue are halved but alpha is kept, so white becomes (0.5, 0.5,
				// 0.5, 1).
				GUI.color = new Color(old.r * 0.5f, old.g * 0.5f, old.b * 0.5f, old.a);
			}
			itemIcon.Draw();
			// Restored before the mark, so only the gear picture is darkened.
			GUI.color = old;
			itemIsInKnight.Draw();
		}

		public override void OnPopOver()
		{
			// Later clicks call nothing until SetOnClickDelegate runs again.
			onClickDelegate = null;
			base.OnPopOver();
		}
	}
}
