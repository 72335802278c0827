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

		// For each troop type that a skill of the arms targets: the summed skill values as shares
		// (value / 100) in the columns 0..5 = life, attack, speed, load, delife, deattack (the skill row's
		// "type" 1..6), and in column 6 the arms' summed troop limit.
		public Dictionary<int, double[]> Calculate(Arm[] arms)
		{
			Dictionary<int, double[]> sums = new Dictionary<int, double[]>();
			if (arms == null)
			{
				return sums;
			}
			GDS_GearSkill table = GameMain.GdsManager.GetGds<GDS_GearSkill>();
			int troop = 0;
			for (int i = 0; i < arms.Length; i++)
			{
				Arm arm = arms[i];
				if (arm == null)
				{
					continue;
				}
				troop += GearManager.Instance().GetArmTroop(arm.GDSID, arm.StarLevel);
				List<ArmSkill> skills = GearManager.Instance().GetArmSkill(arm);
				for (int j = 0; j < skills.Count; j++)
				{
					ArmSkill skill = skills[j];
					int column = table.GetColumn(skill.ID) - 1;
					if (column < 0 || column > 5)
					{
						continue;
					}
					double value = table.GetLevelData(skill.ID, Math.Max(1, arm.SkillLevel)) / 100.0;
					int[] targets = table.GetTargets(skill.ID);
					for (int k = 0; k < targets.Length; k++)
					{
						double[] row;
						if (!sums.TryGetValue(targets[k], out row))
						{
							row = new double[7];
							sums[targets[k]] = row;
						}
						row[column] += value;
					}
				}
			}
			foreach (double[] row in sums.Values)
			{
				row[6] = troop;
			}
			return sums;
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
