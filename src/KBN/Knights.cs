using System;
using System.Collections;
using System.Collections.Generic;

namespace KBN
{
	// All of the player's knights, by id, from seed knights.city<id>.knt<kid>.
	public class Knights : IParser
	{
		private Dictionary<int, Knight> knights = new Dictionary<int, Knight>();

		public void Clear()
		{
			knights.Clear();
		}

		// Reads the knights of every city of the seed; the gear they wear stays as it was.
		public void Parse(HashObject seed)
		{
			if (seed == null || seed["knights"] == null)
			{
				return;
			}
			foreach (DictionaryEntry city in seed["knights"].Table)
			{
				string cityKey = city.Key as string;
				HashObject cityKnights = city.Value as HashObject;
				if (cityKey == null || cityKnights == null || !cityKey.StartsWith("city"))
				{
					continue;
				}
				int cityId = _Global.INT32(cityKey.Substring(4));
				foreach (DictionaryEntry k in cityKnights.Table)
				{
					HashObject src = k.Value as HashObject;
					if (src == null || src["knightId"] == null)
					{
						continue;
					}
					int id = _Global.INT32(src["knightId"]);
					Knight knight = null;
					bool isNew = !knights.TryGetValue(id, out knight);
					if (isNew)
					{
						knight = new Knight();
						knights[id] = knight;
					}
					knight.Parse(src, cityId);
					if (isNew)
					{
						PutOnWornArms(knight);
					}
				}
			}
		}

		// A knight read for the first time after the gear list: it wears the pieces of the list that name it.
		private void PutOnWornArms(Knight knight)
		{
			List<Arm> arms = GearManager.Instance().GearWeaponry.GetArms();
			for (int i = 0; i < arms.Count; i++)
			{
				if (arms[i].KnightID == knight.KnightID)
				{
					knight.SetArm(arms[i].Category, arms[i]);
				}
			}
		}

		public bool IsParseValid()
		{
			return true;
		}

		// Takes every piece of gear off (before the gear list is read again).
		public void ClearArms()
		{
			foreach (Knight knight in knights.Values)
			{
				for (int i = 0; i < knight.Arms.Length; i++)
				{
					knight.Arms[i] = null;
				}
			}
		}

		public Knight GetKnight(int knightId)
		{
			Knight knight = null;
			knights.TryGetValue(knightId, out knight);
			return knight;
		}
	}
}
