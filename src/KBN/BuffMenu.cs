using System;
using System.Collections;
using UnityEngine;

namespace KBN
{
	// The player's buffs (BuffAndAlert): one row a running or available buff (BuffListItem: icon,
	// description, time left, "go to" when it can be extended). A row's "go to" opens the buff's page
	// (pushSubMenu: its description, time left and the items that give it, BuffSubMenuItem rows);
	// Back returns to the list. A row whose time runs out asks for the list again (resetMenuPage).
	[Serializable]
	public class BuffMenu : PopMenu
	{
		public ScrollView buffList;
		public BuffListItem listItem;
		public Label subDesc;
		public Label subTime;
		public ScrollView subItems;
		public BuffSubMenuItem subItem;
		public Button btnBack;

		[NonSerialized] private Hashtable subInfo;
		[NonSerialized] private long subEndTime;
		[NonSerialized] private long lastTick;

		public override void Init()
		{
			base.Init();
			buffList.Init();
			subItems.Init();
			subDesc.Init();
			subTime.Init();
			btnBack.Init();
			btnBack.txt = Datas.getArString("Common.Back");
			btnBack.OnClick = new Action(popSubMenu);
			title.txt = Datas.getArString("BuffDescription.Title");
		}

		public override void OnPush(object param)
		{
			base.OnPush(param);
			subInfo = null;
			resetMenuPage();
		}

		public override void OnPop()
		{
			base.OnPop();
			buffList.clearUIObject();
			subItems.clearUIObject();
		}

		// Lists the buffs again (BuffAndAlert orders the used ones first).
		public void resetMenuPage()
		{
			buffList.clearUIObject();
			UnityScript.Lang.Array rows = BuffAndAlert.instance().getArrayForScrollList();
			for (int i = 0; i < rows.length; i++)
			{
				BuffListItem row = UnityEngine.Object.Instantiate(listItem) as BuffListItem;
				row.Init();
				row.SetRowData(rows[i]);
				buffList.addUIObject(row);
			}
			buffList.AutoLayout();
			buffList.MoveToTop();
		}

		// Opens a buff's page: info is BuffAndAlert.getSubMenuInfor's table (type, id, icon, des,
		// endTime, items: BuffItem). Nothing opens for a buff that has no page.
		public void pushSubMenu(object info)
		{
			Hashtable table = info as Hashtable;
			if (table == null)
			{
				return;
			}
			subInfo = table;
			subDesc.txt = table["des"] as string;
			subEndTime = _Global.INT64(table["endTime"]);
			updateSubTime();
			subItems.clearUIObject();
			UnityScript.Lang.Array items = table["items"] as UnityScript.Lang.Array;
			if (items != null)
			{
				for (int i = 0; i < items.length; i++)
				{
					BuffSubMenuItem row = UnityEngine.Object.Instantiate(subItem) as BuffSubMenuItem;
					row.Init();
					row.setData(items[i] as BuffItem);
					subItems.addUIObject(row);
				}
			}
			subItems.AutoLayout();
			subItems.MoveToTop();
		}

		public void popSubMenu()
		{
			subInfo = null;
			subItems.clearUIObject();
			resetMenuPage();
		}

		private void updateSubTime()
		{
			long left = subEndTime - GameMain.unixtime();
			subTime.txt = left > 0 ? _Global.timeFormatStr(left) : string.Empty;
		}

		public override void Update()
		{
			if (subInfo != null)
			{
				subItems.Update();
				long now = GameMain.unixtime();
				if (now != lastTick)
				{
					lastTick = now;
					updateSubTime();
				}
			}
			else
			{
				buffList.Update();
			}
		}

		public override void handleNotification(string type, object body)
		{
			switch (type)
			{
				case "UpdateSeed":
				case "UpdateItem":
					if (subInfo == null)
					{
						resetMenuPage();
					}
					else
					{
						pushSubMenu(BuffAndAlert.instance().getSubMenuInfor(_Global.INT32(subInfo["type"]), _Global.INT32(subInfo["id"])));
					}
					break;
			}
		}

		public override void DrawItem()
		{
			if (subInfo != null)
			{
				subDesc.Draw();
				subTime.Draw();
				subItems.Draw();
				btnBack.Draw();
			}
			else
			{
				buffList.Draw();
			}
		}
	}
}
