using System;
using UnityEngine;

namespace KBN
{
	// A row offering an item (the watchtower's anti-scout item, ...): its icon, name, description,
	// the button to buy or use it, and its price.
	[Serializable]
	public class InventoryObj : ListItem
	{
		public Label price;

		public override void DrawItem()
		{
			base.DrawItem();
			if (price != null)
			{
				price.Draw();
			}
		}
	}
}
