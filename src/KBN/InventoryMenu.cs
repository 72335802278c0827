using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace KBN
{
	// The inventory ("Items"): tab 0 the shop, the items for sale with their prices and a buy
	// button (Shop, from showShop.php); tab 1 the player's own items (MyItems, from the seed) with
	// their counts and a use button (MyItems.Use, which asks the server). A second row of tabs picks
	// the item category of the game data's item list: general, speed-ups, combat, production,
	// chests (with the items the game data does not list), heroes. Param: null (my items, at the first category the player holds items of) or a table
	// { "selectedTab": 0 shop / 1 my items, "selectedList": the category tab }.
	[Serializable]
	public class InventoryMenu : Menu
	{
		public const int TAB_SHOP = 0;
		public const int TAB_MYITEMS = 1;

		// the category of each list tab (MyItems.Category / Shop.ItemType) and the string naming it
		[NonSerialized]
		public static readonly int[] LIST_CATEGORIES = new int[] { 1, 2, 3, 4, 5, 24 };
		[NonSerialized]
		public static readonly string[] LIST_NAMES = new string[] { "Common.General", "Common.Speedup", "Common.Attack", "Common.Production", "Common.Chest", "Common.Hero" };

		public ToolBar mainTab;
		public ToolBar listTab;
		public Label emptyLabel;
		public Label pageLabel;
		public Button btnPrev;
		public Button btnNext;

		// one row of the list, drawn once per item: positions relative to the row's top
		public Label rowName;
		public Label rowCount;
		public Label rowDesc;
		public Button rowAction;
		// a chest's row: its contents (the game's ChestDetail)
		public Button rowDetail;
		public float listTop = 230;
		public float rowHeight = 110;
		public int rowsPerPage = 6;

		protected int page;
		protected bool shopLoaded;
		protected List<int> rowIds = new List<int>();
		protected List<int> rowNumbers = new List<int>();

		public override void Init()
		{
			base.Init();
			mainTab.Init();
			listTab.Init();
			mainTab.toolbarStrings = new string[] { Datas.getArString("Common.Shop"), Datas.getArString("Common.MyItems") };
			string[] names = new string[LIST_NAMES.Length];
			for (int i = 0; i < names.Length; i++)
			{
				names[i] = Datas.getArString(LIST_NAMES[i]);
			}
			listTab.toolbarStrings = names;
			mainTab.indexChangedFunc = new Action<int>(priv_onTabChanged);
			listTab.indexChangedFunc = new Action<int>(priv_onTabChanged);
			title.txt = Datas.getArString("Common.Inventory");
			emptyLabel.txt = Datas.getArString("Common.NoItems");
			btnPrev.txt = "<";
			btnNext.txt = ">";
			btnPrev.OnClick = new Action(delegate { priv_turnPage(-1); });
			btnNext.OnClick = new Action(delegate { priv_turnPage(1); });
			rowAction.OnClick = new Action<object>(priv_onRowAction);
			rowDetail.txt = Datas.getArString("Common.Details");
			rowDetail.OnClick = new Action<object>(priv_onRowDetail);
		}

		public override void OnPush(object param)
		{
			base.OnPush(param);
			int tab = TAB_MYITEMS;
			int list = priv_firstListWithItems();
			Hashtable table = param as Hashtable;
			if (table != null)
			{
				if (table["selectedTab"] != null)
				{
					tab = _Global.INT32(table["selectedTab"]);
				}
				if (table["selectedList"] != null)
				{
					list = _Global.INT32(table["selectedList"]);
				}
			}
			mainTab.selectedIndex = Mathf.Clamp(tab, TAB_SHOP, TAB_MYITEMS);
			listTab.selectedIndex = Mathf.Clamp(list, 0, LIST_CATEGORIES.Length - 1);
			page = 0;
			shopLoaded = false;
			Shop.instance().getShopData(new CallableAction(new Action(priv_onShopLoaded)));
		}

		// The first category tab the player holds items of.
		private int priv_firstListWithItems()
		{
			MyItems items = MyItems.instance();
			for (int i = 0; i < LIST_CATEGORIES.Length; i++)
			{
				List<InventoryInfo> list = items.GetList((MyItems.Category)LIST_CATEGORIES[i]);
				for (int j = 0; j < list.Count; j++)
				{
					if (items.GetItemCount(list[j].id) > 0)
					{
						return i;
					}
				}
			}
			return 0;
		}

		private void priv_onShopLoaded()
		{
			shopLoaded = true;
		}

		private void priv_onTabChanged(int index)
		{
			page = 0;
		}

		private void priv_turnPage(int delta)
		{
			int pages = Mathf.Max(1, (rowIds.Count + rowsPerPage - 1) / rowsPerPage);
			page = Mathf.Clamp(page + delta, 0, pages - 1);
		}

		// The rows of the chosen tab and category: item ids with their counts (my items) or prices (shop).
		protected void prot_fillRows()
		{
			rowIds.Clear();
			rowNumbers.Clear();
			int category = LIST_CATEGORIES[listTab.selectedIndex];
			if (mainTab.selectedIndex == TAB_MYITEMS)
			{
				MyItems items = MyItems.instance();
				List<InventoryInfo> list = new List<InventoryInfo>(items.GetList((MyItems.Category)category));
				if (category == (int)MyItems.Category.Chest)
				{
					// the chests of the chest configuration are filed apart: mystery, level, exchange;
					// and the treasure chests
					list.AddRange(items.GetList(MyItems.Category.Item_Chest));
					list.AddRange(items.GetList(MyItems.Category.Item_MysticalChest));
					list.AddRange(items.GetList(MyItems.Category.Item_LevelChest));
					list.AddRange(items.GetList(MyItems.Category.Item_ExchangeChest));
				}
				for (int i = 0; i < list.Count; i++)
				{
					int count = items.GetItemCount(list[i].id);
					if (count > 0 && !rowIds.Contains(list[i].id))
					{
						rowIds.Add(list[i].id);
						rowNumbers.Add(count);
					}
				}
			}
			else if (shopLoaded)
			{
				Shop shop = Shop.instance();
				UnityScript.Lang.Array list = shop.getArrayByType(category);
				for (int i = 0; list != null && i < list.length; i++)
				{
					Hashtable item = list[i] as Hashtable;
					if (item == null)
					{
						continue;
					}
					int id = _Global.INT32(item["ID"]);
					rowIds.Add(id);
					rowNumbers.Add(shop.getCurPriceOfItem(category, id));
				}
			}
		}

		// Buys one (shop) or uses one (my items) of the row's item.
		private void priv_onRowAction(object param)
		{
			int itemId = _Global.INT32(param);
			int category = LIST_CATEGORIES[listTab.selectedIndex];
			if (mainTab.selectedIndex == TAB_MYITEMS)
			{
				// a chest that may hold gear is one of the seed's gearItems (MyItems' mayDropGear)
				HashObject gearItems = GameMain.singleton.getSeed()["gearItems"];
				if (gearItems != null && gearItems["i" + itemId] != null)
				{
					// a chest that may hold gear: open it or sell it
					MenuMgr.getInstance().PushMenu("ChestSellAndUseDialog", itemId, "trans_zoomComp");
					return;
				}
				MyItems.instance().Use(itemId);
			}
			else
			{
				Shop.instance().BuyInventory(itemId, Shop.instance().getCurPriceOfItem(category, itemId), 1, false);
			}
		}

		// A chest's detail: what it holds (the game data's chestlist), or for a mystery chest what it may hold.
		private void priv_onRowDetail(object param)
		{
			int itemId = _Global.INT32(param);
			Hashtable data = new Hashtable();
			data["ID"] = itemId;
			data["Category"] = (int)MyItems.GetItemCategoryByItemId(itemId);
			data["inShop"] = mainTab.selectedIndex == TAB_SHOP;
			MenuMgr.getInstance().PushMenu("ChestDetail", new HashObject(data), "trans_zoomComp");
		}

		// Speed-ups are used on a running timer (the speed-up menu) and hero items on a hero (the hero
		// house), not from the list; other items where MyItems.Use has a use for them (a Knight's
		// Lesson is used from a knight, a Wheel Token by the wheel game).
		protected bool prot_canUse(int itemId)
		{
			int category = LIST_CATEGORIES[listTab.selectedIndex];
			return category != (int)MyItems.Category.Speed && category != (int)MyItems.Category.Hero && MyItems.GetItemCategoryByItemId(itemId) != MyItems.Category.Item_Unknown && MyItems.instance().HasUse(itemId);
		}

		public override void Update()
		{
			mainTab.Update();
			listTab.Update();
		}

		public override void DrawTitle()
		{
			base.DrawTitle();
			title.Draw();
			btnClose.Draw();
		}

		public override void DrawItem()
		{
			mainTab.Draw();
			listTab.Draw();
			prot_fillRows();
			int pages = Mathf.Max(1, (rowIds.Count + rowsPerPage - 1) / rowsPerPage);
			page = Mathf.Clamp(page, 0, pages - 1);
			if (rowIds.Count == 0)
			{
				emptyLabel.Draw();
			}
			bool myItems = mainTab.selectedIndex == TAB_MYITEMS;
			Rect nameRect = rowName.rect;
			Rect countRect = rowCount.rect;
			Rect descRect = rowDesc.rect;
			Rect actionRect = rowAction.rect;
			Rect detailRect = rowDetail.rect;
			for (int i = page * rowsPerPage; i < rowIds.Count && i < (page + 1) * rowsPerPage; i++)
			{
				int itemId = rowIds[i];
				float y = listTop + (i - page * rowsPerPage) * rowHeight;
				rowName.rect = new Rect(nameRect.x, y + nameRect.y, nameRect.width, nameRect.height);
				rowCount.rect = new Rect(countRect.x, y + countRect.y, countRect.width, countRect.height);
				rowDesc.rect = new Rect(descRect.x, y + descRect.y, descRect.width, descRect.height);
				rowAction.rect = new Rect(actionRect.x, y + actionRect.y, actionRect.width, actionRect.height);
				rowName.txt = MyItems.GetItemName(itemId);
				// as MyItems.generateItemDesc: an item's list text ("_1") where the game has one
				rowDesc.txt = Datas.getArString(Datas.IsExistString("itemDesc.i" + itemId + "_1") ? "itemDesc.i" + itemId + "_1" : "itemDesc.i" + itemId);
				if (myItems)
				{
					rowCount.txt = Datas.getArString("Common.Owned") + ": " + rowNumbers[i];
					rowAction.txt = Datas.getArString("Common.Use_button");
					rowAction.SetVisible(prot_canUse(itemId));
				}
				else
				{
					rowCount.txt = Datas.getArString("Common.Price") + ": " + rowNumbers[i] + "  " + Datas.getArString("Common.Owned") + ": " + MyItems.instance().GetItemCount(itemId);
					rowAction.txt = Datas.getArString("Common.Buy");
					rowAction.SetVisible(true);
				}
				rowAction.clickParam = itemId;
				rowName.Draw();
				rowCount.Draw();
				rowDesc.Draw();
				rowAction.Draw();
				if (LIST_CATEGORIES[listTab.selectedIndex] == (int)MyItems.Category.Chest)
				{
					rowDetail.rect = new Rect(detailRect.x, y + detailRect.y, detailRect.width, detailRect.height);
					rowDetail.clickParam = itemId;
					rowDetail.Draw();
				}
			}
			rowName.rect = nameRect;
			rowCount.rect = countRect;
			rowDesc.rect = descRect;
			rowAction.rect = actionRect;
			rowDetail.rect = detailRect;
			if (pages > 1)
			{
				pageLabel.txt = (page + 1) + "/" + pages;
				btnPrev.SetDisabled(page == 0);
				btnNext.SetDisabled(page == pages - 1);
				btnPrev.Draw();
				pageLabel.Draw();
				btnNext.Draw();
			}
		}
	}
}
