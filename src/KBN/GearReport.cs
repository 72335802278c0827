using System;
using System.Collections;
using System.Collections.Generic;

namespace KBN
{
	// What the battle reports show about gear: the two knights of a report and the items a report's
	// chest dropped (report dropItems: { i<itemId>: count }).
	public partial class GearReport
	{
		private static GearReport instance;

		private Knight self;
		private Knight enemy;
		private List<int> itemIds = new List<int>();
		private List<int> itemCounts = new List<int>();

		public static GearReport Instance()
		{
			if (instance == null)
			{
				instance = new GearReport();
			}
			return instance;
		}

		// A new gear list came: what was read from earlier reports no longer holds.
		public void Init()
		{
			self = null;
			enemy = null;
			itemIds.Clear();
			itemCounts.Clear();
		}

		public Knight Self
		{
			get
			{
				return self;
			}
		}

		public Knight Enemy
		{
			get
			{
				return enemy;
			}
		}

		public List<int> ItemIds
		{
			get
			{
				return itemIds;
			}
		}

		public List<int> ItemCounts
		{
			get
			{
				return itemCounts;
			}
		}

		// A report's gear part: boxContent.gear.side<0|1> = { knightId, knightName, knightLevel, cityId,
		// arms { a<i>: arm record (see Arm) } }.
		public void ParseSelf(HashObject boxContent, int side)
		{
			self = ParseKnight(boxContent, side);
			if (self != null)
			{
				self.isMyKnight = true;
			}
		}

		public void ParseEnemy(HashObject boxContent, int side)
		{
			enemy = ParseKnight(boxContent, side);
			if (enemy != null)
			{
				enemy.isMyKnight = false;
			}
		}

		private static Knight ParseKnight(HashObject boxContent, int side)
		{
			HashObject gear = boxContent == null ? null : boxContent["gear"];
			HashObject src = gear == null ? null : gear["side" + side];
			if (src == null)
			{
				return null;
			}
			Knight knight = new Knight();
			knight.Parse(src, _Global.INT32(src["cityId"]));
			HashObject arms = src["arms"];
			for (int i = 0; arms != null && arms["a" + i] != null; i++)
			{
				Arm arm = new Arm();
				arm.Parse(arms["a" + i]);
				if (arm.IsParseValid())
				{
					knight.SetArm(arm.Category, arm);
				}
			}
			return knight;
		}

		public void ParseChest(HashObject report)
		{
			itemIds.Clear();
			itemCounts.Clear();
			HashObject drops = report == null ? null : report["dropItems"];
			if (drops == null)
			{
				return;
			}
			object[] keys = _Global.GetObjectKeys(drops);
			for (int i = 0; i < keys.Length; i++)
			{
				string key = keys[i].ToString();
				int count = _Global.INT32(drops[key]);
				if (count <= 0)
				{
					continue;
				}
				itemIds.Add(_Global.INT32(key.Replace("i", string.Empty)));
				itemCounts.Add(count);
			}
		}
	}
}
