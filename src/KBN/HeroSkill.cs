using System.Collections.Generic;

namespace KBN
{
	// A skill or a fate of a hero (heroHouse.php hero "skills" / "fates"). Type is the hero's type
	// times 100 plus the skill's index. Value is what the skill gives at its level (a percent where
	// it improves a city property), NextValue what the next level gives.
	public class HeroSkill
	{
		public int Type;
		public int Level;
		public int MaxLevel;
		public bool Actived;
		public HeroSkillConditionType ConditionType;
		public int ConditionValue;
		public bool AffectByLevel;
		public bool AffectByAttack;
		public bool AffectByHealth;
		public bool AffectByLoad;
		public HeroSkillAffectedProperty Property;
		public float Value;
		public float NextValue;
		public HeroInfo Hero;
		private List<HeroSkillLevelUpReqItem> levelUpReq = new List<HeroSkillLevelUpReqItem>();

		public string Name
		{
			get { return Datas.getArString("heroSkillName.s" + Type); }
		}

		public string Description
		{
			get { return string.Format(Datas.getArString("heroSkillDesc.s" + Type), Value); }
		}

		public int NextLevel
		{
			get { return Level + 1; }
		}

		public bool IsMaxLevel
		{
			get { return Level >= MaxLevel; }
		}

		// The city bonus of the skill while it is active (0 when it improves no city property).
		public float Ratio
		{
			get { return Actived && Property != 0 ? Value / 100f : 0f; }
		}

		// Active, or what switches the skill on.
		public string ActiveMessage
		{
			get
			{
				if (Actived)
					return Datas.getArString("HeroSkill.Actived");
				switch (ConditionType)
				{
					case HeroSkillConditionType.HeroLevel:
						return string.Format(Datas.getArString("HeroSkill.Condition_Level"), ConditionValue);
					case HeroSkillConditionType.HeroElevate:
						return string.Format(Datas.getArString("HeroSkill.Condition_Elevate"), ConditionValue);
					case HeroSkillConditionType.OwnHero:
						return string.Format(Datas.getArString("HeroSkill.Condition_Fate"), Datas.getArString("heroName.h" + ConditionValue));
				}
				return Datas.getArString("HeroSkill.NotActived");
			}
		}

		public string GetNextLevelDescription()
		{
			return string.Format(Datas.getArString("heroSkillDesc.s" + Type), NextValue);
		}

		public List<HeroSkillLevelUpReqItem> GetlevelUpReqList()
		{
			return levelUpReq;
		}

		public static HeroSkill FromHash(HashObject s, HeroInfo hero)
		{
			HeroSkill skill = new HeroSkill();
			skill.Fill(s, hero);
			return skill;
		}

		// Takes the skill's state from a heroHouse.php skill (the screens keep this object, so an
		// answer that changes the skill fills it again).
		public void Fill(HashObject s, HeroInfo hero)
		{
			Hero = hero;
			Type = _Global.INT32(s["type"]);
			Level = _Global.INT32(s["level"]);
			MaxLevel = _Global.INT32(s["maxLevel"]);
			Actived = _Global.INT32(s["actived"]) != 0;
			ConditionType = (HeroSkillConditionType)_Global.INT32(s["conditionType"]);
			ConditionValue = _Global.INT32(s["conditionValue"]);
			AffectByLevel = _Global.INT32(s["affectLevel"]) != 0;
			AffectByAttack = _Global.INT32(s["affectAttack"]) != 0;
			AffectByHealth = _Global.INT32(s["affectHealth"]) != 0;
			AffectByLoad = _Global.INT32(s["affectLoad"]) != 0;
			Property = (HeroSkillAffectedProperty)_Global.INT32(s["property"]);
			Value = _Global.FLOAT(s["value"]);
			NextValue = _Global.FLOAT(s["nextValue"]);
			levelUpReq.Clear();
			object[] reqs = _Global.GetObjectValues(s["levelUpReq"]);
			for (int i = 0; i < reqs.Length; i++)
			{
				HashObject r = reqs[i] as HashObject;
				if (r == null)
					continue;
				HeroSkillLevelUpReqItem req = new HeroSkillLevelUpReqItem();
				req.Type = _Global.INT32(r["type"]);
				req.ID = _Global.INT32(r["id"]);
				req.ReqNum = _Global.INT64(r["num"]);
				req.Hero = hero;
				levelUpReq.Add(req);
			}
		}
	}
}
