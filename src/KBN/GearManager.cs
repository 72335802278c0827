using System;
using System.Collections;
using System.Collections.Generic;

namespace KBN
{
	// The gear system: the pieces the player owns (GearWeaponry), the knights that wear them
	// (GearKnights), and putting on / taking off.
	public class GearManager
	{
		private static GearManager instance;

		private Weaponry weaponry = new Weaponry();
		private Knights knights = new Knights();

		public static GearManager Instance()
		{
			if (instance == null)
			{
				instance = new GearManager();
			}
			return instance;
		}

		public Weaponry GearWeaponry
		{
			get
			{
				return weaponry;
			}
		}

		public Knights GearKnights
		{
			get
			{
				return knights;
			}
		}

		// A new seed: the knights are read again, each keeps the gear it wears.
		public void UpdateBySeed(HashObject seed)
		{
			knights.Parse(seed);
		}

		public bool CanPutArm(Arm arm, Knight knight)
		{
			return arm != null && knight != null && arm.Category >= 1 && arm.Category <= Knight.ARM_SLOTS && knight.Level >= GetArmReqLevel(arm);
		}

		// Puts the piece on the knight; what the knight wore in that slot goes back to the depot,
		// and the piece leaves the knight that wore it before.
		public void PutArm(Arm arm, Knight knight)
		{
			if (!CanPutArm(arm, knight))
			{
				return;
			}
			if (arm.KnightID != 0 && arm.KnightID != knight.KnightID)
			{
				RemoveArm(arm, arm.KnightID);
			}
			Arm old = knight.GetArm(arm.Category);
			if (old != null && old != arm)
			{
				old.KnightID = 0;
			}
			knight.SetArm(arm.Category, arm);
			arm.KnightID = knight.KnightID;
		}

		public void PutArm(Arm arm, int knightId)
		{
			PutArm(arm, knights.GetKnight(knightId));
		}

		public void RemoveArm(Arm arm, int knightId)
		{
			if (arm == null)
			{
				return;
			}
			Knight knight = knights.GetKnight(knightId);
			if (knight != null && knight.GetArm(arm.Category) == arm)
			{
				knight.SetArm(arm.Category, null);
			}
			arm.KnightID = 0;
		}

		// How many more troops the knight leads with the gear it wears (GeneralItem.SetRowData shows 0
		// for a knight without a gear record: the level adds none).
		public int GetKnightTroop(Knight knight)
		{
			int total = 0;
			if (knight == null)
			{
				return 0;
			}
			for (int i = 0; i < knight.Arms.Length; i++)
			{
				if (knight.Arms[i] != null)
				{
					total += knight.Arms[i].TroopLimit;
				}
			}
			return total;
		}

		// The knight's attack as the knight panels show it: its level (GeneralItem.SetRowData shows the
		// level as attack for a knight without a gear record) and what its gear adds.
		public double GetShowKnightAttack(Knight knight)
		{
			if (knight == null)
			{
				return 0;
			}
			double total = knight.Level;
			for (int i = 0; i < knight.Arms.Length; i++)
			{
				if (knight.Arms[i] != null)
				{
					total += knight.Arms[i].Attack;
				}
			}
			return total;
		}

		// The knight's health as the knight panels show it: its level (GeneralItem.SetRowData shows the
		// level as health for a knight without a gear record) and what its gear adds.
		public double GetShowKnightLife(Knight knight)
		{
			if (knight == null)
			{
				return 0;
			}
			double total = knight.Level;
			for (int i = 0; i < knight.Arms.Length; i++)
			{
				if (knight.Arms[i] != null)
				{
					total += knight.Arms[i].HP;
				}
			}
			return total;
		}

		// Gem stones are items in ranges of 100 ids, one range per kind (42000, 42100, 42200, 42300).
		private static int StoneKind(int itemId)
		{
			return itemId / 100 * 100;
		}

		public bool IsStoneIDLegal(int stoneId)
		{
			int kind = StoneKind(stoneId);
			return kind == 42000 || kind == 42100 || kind == 42200 || kind == 42300;
		}

		// The stones the player has of a kind (0: all kinds).
		public List<InventoryInfo> GetStonesByType(int kind)
		{
			List<InventoryInfo> result = new List<InventoryInfo>();
			List<InventoryInfo> stones = MyItems.instance().GetList(MyItems.Category.Stone);
			for (int i = 0; i < stones.Count; i++)
			{
				if (IsStoneIDLegal(stones[i].id) && (kind == 0 || StoneKind(stones[i].id) == kind))
				{
					result.Add(stones[i]);
				}
			}
			return result;
		}

		// Whether the depot has room for one more piece (seed serverSetting.gearStorageMax; no limit when unset).
		public bool HasEnoughGearStorage()
		{
			HashObject seed = GameMain.instance().getSeed();
			HashObject limit = seed == null || seed["serverSetting"] == null ? null : seed["serverSetting"]["gearStorageMax"];
			if (limit == null)
			{
				return true;
			}
			int inDepot = 0;
			List<Arm> arms = weaponry.GetArms();
			for (int i = 0; i < arms.Count; i++)
			{
				if (!arms[i].IsArmed)
				{
					inDepot++;
				}
			}
			return inDepot < _Global.INT32(limit);
		}

		// The tile of a piece in the gear sprite: its picture at its tier (game data "gear").
		public string GetImageName(Arm arm)
		{
			return arm == null ? "" : arm.Picture;
		}

		// A skill's text on a piece: its name and its value at the piece's skill level.
		public string GetSkillData(Arm arm, ArmSkill skill)
		{
			if (arm == null || skill == null)
			{
				return "";
			}
			int value = GameMain.GdsManager.GetGds<GDS_GearSkill>().GetLevelData(skill.ID, Math.Max(1, arm.SkillLevel));
			return Datas.getArString("GearSkill.Name_" + skill.ID) + " +" + value;
		}

		// The troop types a gear skill works on.
		public int[] GetTargets(ArmSkill skill)
		{
			if (skill == null)
			{
				return null;
			}
			return GameMain.GdsManager.GetGds<GDS_GearSkill>().GetTargets(skill.ID);
		}

		public Knight GetKnight(int knightId)
		{
			return knights.GetKnight(knightId);
		}

		// Shows a picture of the gear sprite on a label.
		public Label SetImage(Label label, string tileName)
		{
			if (label == null)
			{
				return null;
			}
			label.useTile = true;
			label.tile = TextureMgr.instance().GetGearSpt().GetTile(tileName);
			return label;
		}

		public Label SetImageNull(Label label)
		{
			if (label != null)
			{
				label.tile = null;
			}
			return label;
		}

		private static GDS_Gear GearTable
		{
			get
			{
				return GameMain.GdsManager.GetGds<GDS_Gear>();
			}
		}

		public int GetArmAttack(int gearTypeId, int starLevel, int tierLevel)
		{
			return GearTable.GetAttack(gearTypeId, starLevel, tierLevel);
		}

		public int GetArmLife(int gearTypeId, int starLevel, int tierLevel)
		{
			return GearTable.GetLife(gearTypeId, starLevel, tierLevel);
		}

		public int GetArmTroop(int gearTypeId, int starLevel)
		{
			return GearTable.GetTroop(gearTypeId, starLevel);
		}

		public int GetArmExperence(int gearTypeId, int starLevel)
		{
			return GearTable.GetExperence(gearTypeId, starLevel);
		}

		public int GetArmType(Arm arm)
		{
			return arm == null ? 0 : GearTable.GetType(arm.GDSID);
		}

		public int GetPureArmRare(int gearTypeId)
		{
			return GearTable.GetRare(gearTypeId);
		}

		// Rarity of a piece with its skills.
		public int GetTotalArmRare(Arm arm)
		{
			return arm == null ? 0 : arm.Rare + arm.SkillsRare;
		}

		// A stat as the gear screens print it.
		public double GetShowData(double value)
		{
			return value;
		}

		// The piece's name as shown: the player's remark when set, else the gear type's name.
		public string GetArmName(Arm arm)
		{
			if (arm == null)
			{
				return "";
			}
			if (!string.IsNullOrEmpty(arm.RemarkName))
			{
				return arm.RemarkName;
			}
			return Datas.getArString("gearName.g" + arm.GDSID);
		}

		// The gear type's description (a format whose {0} is the experience to the next level).
		public string GetArmDescription(Arm arm)
		{
			return arm == null ? "" : Datas.getArString("gearDesc.g" + arm.GDSID);
		}

		// [attack, life, troop] of other minus worn, as the gear tips show them; null when nothing is worn.
		public double[] CompareArm(Arm worn, Arm other)
		{
			if (worn == null || other == null)
			{
				return null;
			}
			return new double[] { GetShowData(other.Attack - worn.Attack), GetShowData(other.HP - worn.HP), other.TroopLimit - worn.TroopLimit };
		}

		private static int SkillValue(Arm arm, ArmSkill skill)
		{
			if (arm == null || skill == null)
			{
				return 0;
			}
			return GameMain.GdsManager.GetGds<GDS_GearSkill>().GetLevelData(skill.ID, Math.Max(1, arm.SkillLevel));
		}

		// Per skill slot, other's skill value minus worn's.
		public double[] CompareSkill(Arm worn, Arm other)
		{
			List<ArmSkill> a = GetArmSkill(worn);
			List<ArmSkill> b = GetArmSkill(other);
			int n = Math.Max(a.Count, b.Count);
			double[] diff = new double[n];
			for (int i = 0; i < n; i++)
			{
				int wornValue = i < a.Count ? SkillValue(worn, a[i]) : 0;
				int otherValue = i < b.Count ? SkillValue(other, b[i]) : 0;
				diff[i] = otherValue - wornValue;
			}
			return diff;
		}

		private static HashObject ServerSetting
		{
			get
			{
				HashObject seed = GameMain.instance().getSeed();
				return seed == null ? null : seed["serverSetting"];
			}
		}

		// Feeding a piece of this star level or more to another one asks the player first
		// (seed serverSetting.gearLevelTip).
		public int LevelTip
		{
			get
			{
				HashObject setting = ServerSetting;
				return setting == null ? 0 : _Global.INT32(setting["gearLevelTip"]);
			}
		}

		// Feeding a piece of this rarity (with its skills) or more asks the player first
		// (seed serverSetting.gearRareTip).
		public int RareTotal
		{
			get
			{
				HashObject setting = ServerSetting;
				return setting == null ? 0 : _Global.INT32(setting["gearRareTip"]);
			}
		}

		// The might a piece of the gear type adds on reaching the star level.
		public long GetArmLvMight(int gearTypeId, int starLevel)
		{
			return GearTable.GetMight(gearTypeId, starLevel);
		}

		// The gear set of a gear type ("0": none) and the set's bonus of 3 and of 5 pieces.
		public string getSetid(int gdsId)
		{
			return GearTable.GetSetId(gdsId);
		}

		public object GetThreesetattribute(int gdsId)
		{
			return GearTable.GetSetAttribute(gdsId, "threesetattribute");
		}

		public object GetFivesetattribute(int gdsId)
		{
			return GearTable.GetSetAttribute(gdsId, "fivesetattribute");
		}

		// Whether the skill's value is a percent.
		public bool IsPercent(int skillId)
		{
			return GameMain.GdsManager.GetGds<GDS_GearSkill>().IsPercent(skillId);
		}

		// A gem stone's level: the place of its id in its kind's range of 100 (42003: level 3).
		public int GetStoneLevel(int stoneId)
		{
			return IsStoneIDLegal(stoneId) ? stoneId % 100 : 0;
		}

		// A stone goes into an open skill slot of the piece.
		public bool CanMount(Arm arm, ArmSkill skill, int stoneId)
		{
			return IsStoneIDLegal(stoneId) && IsReadyForMount(arm, skill);
		}

		// The skill's value with a stone set in: the value of the piece's skill level raised by the stone's level.
		private int SkillValueWithStone(Arm arm, ArmSkill skill, int stoneId)
		{
			int level = Math.Max(1, arm.SkillLevel) + GetStoneLevel(stoneId);
			return GameMain.GdsManager.GetGds<GDS_GearSkill>().GetLevelData(skill.ID, level);
		}

		private string FormatSkillValue(int skillId, int value)
		{
			return (value >= 0 ? "+" : "") + value + (IsPercent(skillId) ? "%" : "");
		}

		// What setting the stone into the slot changes of the skill's value, against the stone in it now.
		public string GetCompareSkillData(Arm arm, ArmSkill skill, int stoneId)
		{
			if (arm == null || skill == null)
			{
				return string.Empty;
			}
			int now = SkillValueWithStone(arm, skill, skill.Stone);
			return FormatSkillValue(skill.ID, SkillValueWithStone(arm, skill, stoneId) - now);
		}

		// A slot's text: what the stone set in it adds to the skill (none without a stone).
		public void SetAdditionText(StonePanel panel)
		{
			if (panel == null || panel.addition == null)
			{
				return;
			}
			Arm arm = GearData.singleton == null ? null : GearData.singleton.CurrentArm;
			ArmSkill skill = panel.Skill;
			if (arm == null || skill == null || !IsStoneIDLegal(skill.Stone))
			{
				panel.addition.txt = string.Empty;
				return;
			}
			panel.addition.txt = FormatSkillValue(skill.ID, SkillValueWithStone(arm, skill, skill.Stone) - SkillValueWithStone(arm, skill, 0));
			panel.addition.SetVisible(true);
		}

		// The knight level that the piece needs (the gear type's reqLevel at the piece's tier).
		public int GetArmReqLevel(Arm arm)
		{
			if (arm == null)
			{
				return 0;
			}
			return GearTable.GetReqLevel(arm.GDSID, arm.TierLevel);
		}

		// The skill ids that a gear kind can have at a tier (the tier popup lists them).
		public int[] GetShowSkill(int category, int tierLevel)
		{
			return GameMain.GdsManager.GetGds<GDS_GearTierSkill>().GetSkills(category, tierLevel);
		}

		// The ids of all gear skills, ascending.
		public List<int> GetBaseSkills()
		{
			return GameMain.GdsManager.GetGds<GDS_GearSkill>().GetSkillIds();
		}

		// Whether a skill slot of the piece is open (takes a stone): the slots up to the piece's star
		// level are, as the gear tip shows them active.
		public bool IsReadyForMount(Arm arm, ArmSkill skill)
		{
			if (arm == null || skill == null)
			{
				return false;
			}
			int index = arm.Skills.IndexOf(skill);
			return index >= 0 && arm.StarLevel > index;
		}

		// A stone taken out of a skill slot (or a drag given up) goes back to the player's items.
		public void AddItem(int itemId, int count)
		{
			if (itemId <= 0 || count <= 0)
			{
				return;
			}
			MyItems.instance().AddItem(itemId, count);
		}

		// A stone set into a skill slot leaves the player's items.
		public void SubstractItem(int itemId, int count)
		{
			if (itemId <= 0 || count <= 0)
			{
				return;
			}
			MyItems.instance().subtractItem(itemId, count);
		}

		// The skills of a piece, in slot order.
		public List<ArmSkill> GetArmSkill(Arm arm)
		{
			List<ArmSkill> list = new List<ArmSkill>();
			if (arm == null)
			{
				return list;
			}
			List<int> positions = new List<int>(arm.ArmSkills.Keys);
			positions.Sort();
			for (int i = 0; i < positions.Count; i++)
			{
				list.Add(arm.ArmSkills[positions[i]]);
			}
			if (list.Count == 0)
			{
				list.AddRange(arm.Skills);
			}
			return list;
		}
	}
}
