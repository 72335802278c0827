using System;
using UnityEngine;

namespace KBN
{
	// A row of the bookmark menu: a saved map location (Bookmark.BookmarkItemInfo) with its name
	// and coordinates. Clicking the row (bgButton) goes to the location on the map; when the menu
	// was opened to pick a march target (marchMode) it hands the coordinates to the march menu.
	// In edit mode (editMode) the row's toggle marks it for deletion.
	[Serializable]
	public class BookmarkItem : ListItem
	{
		public Button bgButton;
		public ToggleButton toggle;

		[NonSerialized]
		public static bool editMode;
		[NonSerialized]
		public static bool marchMode;

		private Bookmark.BookmarkItemInfo info;

		// Back to browsing: no edit mode, no march target picking.
		public static void reset()
		{
			editMode = false;
			marchMode = false;
		}

		public override void Init()
		{
			base.Init();
			if (bgButton != null)
			{
				bgButton.OnClick = new Action<object>(onRowClick);
			}
			if (toggle != null)
			{
				toggle.valueChangedFunc = new Action<bool>(onToggle);
			}
		}

		public override void SetRowData(object data)
		{
			info = data as Bookmark.BookmarkItemInfo;
			if (info == null)
			{
				return;
			}
			if (title != null)
			{
				title.txt = info.name;
			}
			if (description != null)
			{
				description.txt = "(" + info.x + "," + info.y + ")";
			}
			if (toggle != null)
			{
				toggle.selected = info.selectedFlag;
				toggle.SetDisabled(!info.permitDel);
			}
			if (bgButton != null)
			{
				bgButton.SetDisabled(editMode);
			}
		}

		public override void DrawItem()
		{
			if (bgButton != null)
			{
				bgButton.Draw();
			}
			base.DrawItem();
			if (editMode && toggle != null)
			{
				toggle.Draw();
			}
		}

		private void onToggle(bool selected)
		{
			if (info != null)
			{
				info.selectedFlag = selected;
			}
		}

		private void onRowClick(object param)
		{
			if (info == null || editMode)
			{
				return;
			}
			int x = _Global.INT32(info.x);
			int y = _Global.INT32(info.y);
			MenuMgr menuMgr = MenuMgr.getInstance();
			menuMgr.PopMenu("BookmarkMenu");
			if (marchMode)
			{
				marchMode = false;
				Menu marchMenu = menuMgr.getMenu("MarchMenu");
				if (marchMenu != null)
				{
					marchMenu.setXY(info.x, info.y);
				}
				return;
			}
			GameMain.instance().setSearchedTileToHighlight(x, y);
			GameMain.instance().gotoMap(x, y);
		}
	}
}
