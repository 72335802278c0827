using System;
using System.Collections;
using UnityEngine;

namespace KBN
{
	// One item of a reward or chest list: the item's icon, its name and how many. Row data: an
	// InventoryInfo, or a table { "InventoryInfo": info, "ShouldCover": bool } whose cover greys
	// the item out (a reward not claimed yet).
	[Serializable]
	public class NewSubItem : ListItem
	{
		protected InventoryInfo info;
		protected bool cover;

		public override void Init()
		{
			base.Init();
			if (icon == null)
			{
				icon = new Label();
			}
			if (title == null)
			{
				title = new Label();
			}
			if (rect.width <= 0)
			{
				rect = new Rect(rect.x, rect.y, 280, 80);
			}
			icon.rect = new Rect(5, 5, rect.height - 10, rect.height - 10);
			title.rect = new Rect(rect.height + 5, 5, rect.width - rect.height - 10, rect.height - 10);
		}

		public override void SetRowData(object data)
		{
			Hashtable table = data as Hashtable;
			if (table != null)
			{
				info = table["InventoryInfo"] as InventoryInfo;
				cover = table["ShouldCover"] != null && _Global.GetBoolean(table["ShouldCover"]);
			}
			else
			{
				info = data as InventoryInfo;
				cover = false;
			}
			if (info == null)
			{
				title.txt = string.Empty;
				return;
			}
			icon.useTile = true;
			icon.tile = TextureMgr.instance().LoadTileOfItem(info.id);
			string name = MystryChest.IsMystryChest_Temp(info.id) ? MystryChest.instance().GetChestName(info.id) : KBN.Datas.getArString("itemName.i" + info.id);
			title.txt = name + " x" + info.quant;
		}

		public override void DrawItem()
		{
			base.DrawItem();
			if (cover)
			{
				Color old = GUI.color;
				GUI.color = new Color(0, 0, 0, 0.4f);
				GUI.Box(new Rect(0, 0, rect.width, rect.height), string.Empty);
				GUI.color = old;
			}
		}
	}
}
