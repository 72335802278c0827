using System;
using UnityEngine;

namespace KBN
{
	// One item of a buff's list (BuffMenu's page of a buff, MarchCarmotBuffMenu): its icon, name,
	// description and how many the player owns; "Use" when owned, else "Buy" at its shop price.
	[Serializable]
	public class BuffSubMenuItem : ListItem
	{
		public Label itemIcon;
		public Label itemName;
		public Label itemDesc;
		public Label itemOwned;
		public Button btnAction;

		[NonSerialized] private BuffItem item;

		public BuffItem Item
		{
			get { return item; }
		}

		public override void Init()
		{
			base.Init();
			if (rect.width <= 0f)
				rect = new Rect(0f, 0f, 600f, 120f);
			if (itemIcon.rect.width <= 0f)
				itemIcon.rect = new Rect(10f, 10f, 100f, 100f);
			if (itemName.rect.width <= 0f)
				itemName.rect = new Rect(120f, 5f, 320f, 35f);
			if (itemDesc.rect.width <= 0f)
				itemDesc.rect = new Rect(120f, 40f, 320f, 45f);
			if (itemOwned.rect.width <= 0f)
				itemOwned.rect = new Rect(120f, 85f, 320f, 30f);
			if (btnAction.rect.width <= 0f)
				btnAction.rect = new Rect(450f, 35f, 140f, 50f);
			btnAction.OnClick = new Action(onAction);
		}

		public void setData(BuffItem data)
		{
			item = data;
			if (item == null)
				return;
			itemIcon.useTile = true;
			itemIcon.tile = TextureMgr.instance().LoadTileOfItem(item.id);
			itemName.txt = item.sub_name;
			itemDesc.txt = item.sub_des;
			RefreshOwned();
		}

		private void RefreshOwned()
		{
			long owned = MyItems.instance().countForItem(item.id);
			itemOwned.txt = Datas.getArString("Common.Owned") + ": " + owned;
			if (owned > 0)
				btnAction.txt = Datas.getArString("Common.Use");
			else
				btnAction.txt = Datas.getArString("Common.Buy") + " " + (item.sub_salePrice > 0 ? item.sub_salePrice : item.sub_price);
		}

		private void onAction()
		{
			if (item == null)
				return;
			if (MyItems.instance().countForItem(item.id) > 0)
			{
				// a combat boost keeps the buff page open; any other item is used the way its
				// id says (collect boosts, heal / ration / luck buffs, treaties, ...)
				if (item.type == 3)
					MyItems.instance().UseBoostCombat(item.id, true);
				else
					MyItems.instance().Use(item.id);
			}
			else
			{
				int price = item.sub_salePrice > 0 ? item.sub_salePrice : item.sub_price;
				Shop.instance().BuyInventory(item.id, price, 1, false, new Action(RefreshOwned));
			}
		}

		public override int Draw()
		{
			if (!visible)
				return -1;
			GUI.BeginGroup(rect);
			itemIcon.Draw();
			itemName.Draw();
			itemDesc.Draw();
			itemOwned.Draw();
			btnAction.Draw();
			GUI.EndGroup();
			return 0;
		}
	}
}
