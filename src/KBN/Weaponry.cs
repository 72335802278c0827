using System;
using System.Collections;
using System.Collections.Generic;

namespace KBN
{
	// All gear pieces the player owns, by unique id. Filled from the gear list answer
	// (arms: { <uniqId>: arm record }, see Arm) and from the inventory's gear items.
	public class Weaponry : IParser
	{
		private Dictionary<int, Arm> arms = new Dictionary<int, Arm>();
		private HashObject lastSource;

		public void Clear()
		{
			arms.Clear();
		}

		public void Parse(HashObject result)
		{
			lastSource = result;
			Parse();
		}

		// Reads the last gear list again (drops local changes the server refused).
		public void Parse()
		{
			if (lastSource == null)
			{
				return;
			}
			HashObject list = lastSource["arms"] != null ? lastSource["arms"] : lastSource;
			arms.Clear();
			foreach (DictionaryEntry e in list.Table)
			{
				HashObject src = e.Value as HashObject;
				if (src == null)
				{
					continue;
				}
				Arm arm = new Arm();
				arm.Parse(src);
				if (arm.IsParseValid())
				{
					AddArm(arm);
				}
			}
			LinkToKnights();
		}

		// Puts every piece that a knight wears (Arm.KnightID) on that knight.
		private void LinkToKnights()
		{
			Knights knights = GearManager.Instance().GearKnights;
			knights.ClearArms();
			foreach (Arm arm in arms.Values)
			{
				Knight knight = arm.KnightID == 0 ? null : knights.GetKnight(arm.KnightID);
				if (knight != null)
				{
					knight.SetArm(arm.Category, arm);
				}
			}
		}

		public bool IsParseValid()
		{
			return lastSource != null;
		}

		public void SynSeed()
		{
			foreach (Arm arm in arms.Values)
			{
				arm.SynSeed();
			}
		}

		public void AddArm(Arm arm)
		{
			if (arm != null)
			{
				arms[arm.PlayerID] = arm;
			}
		}

		public void RemoveArm(Arm arm)
		{
			if (arm != null)
			{
				arms.Remove(arm.PlayerID);
			}
		}

		public Arm GetArm(int uniqId)
		{
			Arm arm = null;
			arms.TryGetValue(uniqId, out arm);
			return arm;
		}

		public List<Arm> GetArms()
		{
			return new List<Arm>(arms.Values);
		}

		public List<Arm> GetSortArmsByType(int category)
		{
			List<Arm> list = new List<Arm>();
			foreach (Arm arm in arms.Values)
			{
				if (arm.Category == category)
				{
					list.Add(arm);
				}
			}
			list.Sort(CompareByRareAndLevel);
			return list;
		}

		private static int CompareByRareAndLevel(Arm a, Arm b)
		{
			if (a.Rare != b.Rare)
			{
				return b.Rare.CompareTo(a.Rare);
			}
			if (a.StarLevel != b.StarLevel)
			{
				return b.StarLevel.CompareTo(a.StarLevel);
			}
			return a.PlayerID.CompareTo(b.PlayerID);
		}
	}
}
