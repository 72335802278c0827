using System.Collections.Generic;

namespace KBN
{
	// What a chest's detail view shows: its name and text, the note of a mystery or level chest,
	// and the items inside (an offer's subItems, else the game data's chestlist "i<id>", both
	// {itemId: count}).
	public class ChestDetailDisplayData
	{
		public int Id;
		public int Category;
		public string Name = string.Empty;
		public string Desc = string.Empty;
		public string DescMyst = string.Empty;
		public string DescMyst2 = string.Empty;
		public bool ShouldShowDescMyst;
		public bool ShouldShowDescMyst2;
		public InventoryInfo[] Items = new InventoryInfo[0];

		public bool ShouldShowItemList
		{
			get { return Items.Length > 0; }
		}

		// h: {ID, Category, subItems (optional)}
		public static ChestDetailDisplayData CreateWithHashObject(HashObject h)
		{
			ChestDetailDisplayData d = new ChestDetailDisplayData();
			if (h == null)
				return d;
			d.Id = _Global.INT32(h["ID"]);
			d.Category = _Global.INT32(h["Category"]);
			bool mystery = MystryChest.instance().IsMystryChest(d.Id);
			bool level = MystryChest.instance().IsLevelChest(d.Id);
			d.Name = mystery || level ? MystryChest.instance().GetChestName(d.Id) : Datas.getArString("itemName.i" + d.Id);
			d.Desc = Datas.getArString("itemDesc.i" + d.Id);
			d.ShouldShowDescMyst = mystery;
			d.DescMyst = mystery ? Datas.getArString("itemDesc.MysteryChest") : string.Empty;
			d.ShouldShowDescMyst2 = level;
			d.DescMyst2 = level ? Datas.getArString("itemDesc.LevelChest") : string.Empty;
			if (h["subItems"] != null)
			{
				d.Items = GetOfferItems(h["subItems"]);
			}
			else
			{
				HashObject list = Datas.instance().chestlist();
				d.Items = GetOfferItems(list == null ? null : list["i" + d.Id]);
			}
			return d;
		}

		// {itemId: count} -> the items, in the order the data lists them.
		public static InventoryInfo[] GetOfferItems(HashObject subItems)
		{
			List<InventoryInfo> items = new List<InventoryInfo>();
			if (subItems == null)
				return items.ToArray();
			string[] keys = _Global.GetObjectKeys(subItems);
			for (int i = 0; i < keys.Length; i++)
			{
				InventoryInfo info = new InventoryInfo();
				info.id = _Global.INT32(keys[i].StartsWith("i") ? keys[i].Substring(1) : keys[i]);
				info.quant = _Global.INT32(subItems[keys[i]]);
				info.category = (int)MyItems.GetItemCategoryByItemId(info.id);
				items.Add(info);
			}
			return items.ToArray();
		}
	}
}
