using System;
using System.Collections.Generic;

namespace KBN
{
	// The gear report's table rows (GearTroopItem.GearTroopItemData, the gear menus' type): kept apart
	// from GearReport.cs so that the start does not need GearTroopItem; joins the build with it.
	public partial class GearReport
	{
		// One row of a report table a troop type: the 6 columns (life, attack, speed, load, delife,
		// deattack) and the troop column, from Calculate's sums (index 6 = troop).
		public Dictionary<int, GearTroopItem.GearTroopItemData> Format(Dictionary<int, double[]> sums)
		{
			Dictionary<int, GearTroopItem.GearTroopItemData> rows = new Dictionary<int, GearTroopItem.GearTroopItemData>();
			if (sums == null)
			{
				return rows;
			}
			foreach (KeyValuePair<int, double[]> kv in sums)
			{
				double[] v = kv.Value;
				GearTroopItem.GearTroopItemData d = new GearTroopItem.GearTroopItemData();
				d.id = kv.Key;
				d.life = Column(v, 0);
				d.attack = Column(v, 1);
				d.speed = Column(v, 2);
				d.load = Column(v, 3);
				d.delife = Column(v, 4);
				d.deattack = Column(v, 5);
				d.troop = Column(v, 6);
				rows[kv.Key] = d;
			}
			return rows;
		}

		private static double Column(double[] values, int i)
		{
			return values != null && i < values.Length ? values[i] : 0;
		}

		// Per troop type a - b (a type missing on one side counts as 0).
		public Dictionary<int, GearTroopItem.GearTroopItemData> Minus(Dictionary<int, GearTroopItem.GearTroopItemData> a, Dictionary<int, GearTroopItem.GearTroopItemData> b)
		{
			Dictionary<int, GearTroopItem.GearTroopItemData> result = new Dictionary<int, GearTroopItem.GearTroopItemData>();
			List<int> ids = new List<int>();
			if (a != null)
			{
				ids.AddRange(a.Keys);
			}
			if (b != null)
			{
				foreach (int id in b.Keys)
				{
					if (!ids.Contains(id))
					{
						ids.Add(id);
					}
				}
			}
			foreach (int id in ids)
			{
				GearTroopItem.GearTroopItemData x = null;
				GearTroopItem.GearTroopItemData y = null;
				if (a != null)
				{
					a.TryGetValue(id, out x);
				}
				if (b != null)
				{
					b.TryGetValue(id, out y);
				}
				GearTroopItem.GearTroopItemData d = new GearTroopItem.GearTroopItemData();
				d.id = id;
				d.troop = (x == null ? 0 : x.troop) - (y == null ? 0 : y.troop);
				d.life = (x == null ? 0 : x.life) - (y == null ? 0 : y.life);
				d.attack = (x == null ? 0 : x.attack) - (y == null ? 0 : y.attack);
				d.speed = (x == null ? 0 : x.speed) - (y == null ? 0 : y.speed);
				d.load = (x == null ? 0 : x.load) - (y == null ? 0 : y.load);
				d.delife = (x == null ? 0 : x.delife) - (y == null ? 0 : y.delife);
				d.deattack = (x == null ? 0 : x.deattack) - (y == null ? 0 : y.deattack);
				result[id] = d;
			}
			return result;
		}
	}
}
