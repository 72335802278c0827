using System;
using System.Collections;
using System.Collections.Generic;

namespace KBN
{
	// A piece of gear (equipment) the player owns. Its server record (seed gear items):
	//   { uniqId, gearId, starLevel, tierLevel, skillLevel, exp, toExp, knightId, locked, status,
	//     remark, skills { a<i>: { id, position, stone } } }
	[Serializable]
	public class Arm : IParser
	{
		// How the gear lists mark the piece (red: the current knight does not meet its level).
		public class ArmTag
		{
			public bool isRed;
		}

		public int PlayerID;
		public int GDSID;
		public int Category;
		public int Rare;
		public int StarLevel;
		public int TierLevel;
		public int SkillLevel;
		public int SkillsRare;
		public int Attack;
		public int HP;
		public int TroopLimit;
		public int Experence;
		public int ToExperence;
		public int KnightID;
		public int Status;
		public bool Locked;
		public string Picture = "";
		public string RemarkName;
		public string Setid = "0";
		public object Threesetattribute = "";
		public object Fivesetattribute = "";
		public bool IsShowBase;
		public bool ArmIsParseValid;
		public int belongFteId;
		public ArmTag Tag = new ArmTag();
		public List<ArmSkill> Skills = new List<ArmSkill>();
		public Dictionary<int, ArmSkill> ArmSkills = new Dictionary<int, ArmSkill>();

		private HashObject source;

		// Whether the piece's kind is one of the knight's gear slots (1..Knight.ARM_SLOTS).
		public bool IsValidCategory()
		{
			return Category >= 1 && Category <= Knight.ARM_SLOTS;
		}

		// Whether the piece is strengthened as far as it goes: its skill level has reached the gear
		// type's top level (gearLevelUp maxLevel) or the server's limit for all gear.
		public bool IsMaxLevel
		{
			get
			{
				int max = GameMain.GdsManager.GetGds<GDS_GearLevelUp>().GetArmMaxLevel(GDSID);
				if (GearLevelUpData.GearLevelUpItem.GlobalMaxLevel >= 0 && (max <= 0 || GearLevelUpData.GearLevelUpItem.GlobalMaxLevel < max))
				{
					max = GearLevelUpData.GearLevelUpItem.GlobalMaxLevel;
				}
				return SkillLevel >= max;
			}
		}

		public bool IsArmed
		{
			get
			{
				return KnightID != 0;
			}
		}

		// Takes the piece from its server record.
		public void Parse(HashObject src)
		{
			source = src;
			ArmIsParseValid = false;
			if (src == null || src["uniqId"] == null)
			{
				return;
			}
			PlayerID = _Global.INT32(src["uniqId"]);
			GDSID = _Global.INT32(src["gearId"]);
			StarLevel = _Global.INT32(src["starLevel"]);
			TierLevel = src["tierLevel"] == null ? 1 : _Global.INT32(src["tierLevel"]);
			SkillLevel = _Global.INT32(src["skillLevel"]);
			Experence = _Global.INT32(src["exp"]);
			ToExperence = _Global.INT32(src["toExp"]);
			KnightID = _Global.INT32(src["knightId"]);
			Locked = _Global.INT32(src["locked"]) != 0;
			Status = _Global.INT32(src["status"]);
			RemarkName = src["remark"] == null ? null : _Global.GetString(src["remark"]);
			FillFromGameData();
			Skills.Clear();
			ArmSkills.Clear();
			HashObject skills = src["skills"];
			if (skills != null)
			{
				for (int i = 0; skills["a" + i] != null; i++)
				{
					HashObject s = skills["a" + i];
					ArmSkill skill = new ArmSkill();
					skill.mID = _Global.INT32(s["id"]);
					skill.mPosition = _Global.INT32(s["position"]);
					skill.mStone = _Global.INT32(s["stone"]);
					Skills.Add(skill);
					ArmSkills[i] = skill;
				}
			}
			ArmIsParseValid = true;
		}

		// Kind, rarity, picture and stats of the piece at its star level and tier (game data "gear").
		private void FillFromGameData()
		{
			GDS_Gear gds = GameMain.GdsManager == null ? null : GameMain.GdsManager.GetGds<GDS_Gear>();
			if (gds == null)
			{
				return;
			}
			Category = gds.GetType(GDSID);
			Rare = gds.GetRare(GDSID);
			Picture = gds.GetPic(GDSID, TierLevel);
			Attack = gds.GetAttack(GDSID, StarLevel, TierLevel);
			HP = gds.GetLife(GDSID, StarLevel, TierLevel);
			TroopLimit = gds.GetTroop(GDSID, StarLevel);
		}

		public bool IsParseValid()
		{
			return ArmIsParseValid;
		}

		// Writes the piece's changing state back into its server record.
		public void SynSeed()
		{
			if (source == null)
			{
				source = new HashObject();
				source["uniqId"] = new HashObject(PlayerID);
				source["gearId"] = new HashObject(GDSID);
			}
			source["starLevel"] = new HashObject(StarLevel);
			source["tierLevel"] = new HashObject(TierLevel);
			source["skillLevel"] = new HashObject(SkillLevel);
			source["exp"] = new HashObject(Experence);
			source["toExp"] = new HashObject(ToExperence);
			source["knightId"] = new HashObject(KnightID);
			source["locked"] = new HashObject(Locked ? 1 : 0);
			source["status"] = new HashObject(Status);
			if (RemarkName != null)
			{
				source["remark"] = new HashObject(RemarkName);
			}
			HashObject skills = new HashObject();
			for (int i = 0; i < Skills.Count; i++)
			{
				if (Skills[i] == null)
				{
					continue;
				}
				HashObject s = new HashObject();
				s["id"] = new HashObject(Skills[i].mID);
				s["position"] = new HashObject(Skills[i].mPosition);
				s["stone"] = new HashObject(Skills[i].mStone);
				skills["a" + i] = s;
			}
			source["skills"] = skills;
		}

		// The name of the knight wearing the piece, or "" when it lies in the depot.
		public string GetKightNameString(Label label)
		{
			if (KnightID == 0 || General.singleton == null)
			{
				return "";
			}
			return General.singleton.getKnightShowNameById(KnightID);
		}
	}
}
