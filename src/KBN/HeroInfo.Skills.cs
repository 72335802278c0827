using System.Collections.Generic;

namespace KBN
{
	// A hero's skills and fates (heroHouse.php hero "skills" / "fates"): what they give the city
	// the hero serves, and which of them the next elevation switches on.
	public partial class HeroInfo
	{
		public List<HeroSkill> Skill = new List<HeroSkill>();
		public List<HeroSkill> Fate = new List<HeroSkill>();

		partial void FillSkills(HashObject h)
		{
			Skill = SkillsOf(h["skills"], this, Skill);
			Fate = SkillsOf(h["fates"], this, Fate);
		}

		partial void AddSkillRatio(HeroSkillAffectedProperty property, ref float sum)
		{
			for (int i = 0; i < Skill.Count; i++)
			{
				if (Skill[i].Property == property)
					sum += Skill[i].Ratio;
			}
			for (int i = 0; i < Fate.Count; i++)
			{
				if (Fate[i].Property == property)
					sum += Fate[i].Ratio;
			}
		}

		// The skill (or fate) that the next elevation switches on.
		public HeroSkill ElevateNewSkill()
		{
			return NewOfElevate(Skill, Elevate + 1);
		}

		public HeroSkill ElevateNewFate()
		{
			return NewOfElevate(Fate, Elevate + 1);
		}

		private static HeroSkill NewOfElevate(List<HeroSkill> list, int elevate)
		{
			for (int i = 0; i < list.Count; i++)
			{
				if (list[i].ConditionType == HeroSkillConditionType.HeroElevate && list[i].ConditionValue == elevate)
					return list[i];
			}
			return null;
		}

		public HeroSkill GetSkillByType(int skillType)
		{
			for (int i = 0; i < Skill.Count; i++)
			{
				if (Skill[i].Type == skillType)
					return Skill[i];
			}
			for (int i = 0; i < Fate.Count; i++)
			{
				if (Fate[i].Type == skillType)
					return Fate[i];
			}
			return null;
		}

		// The skills of a heroHouse.php hero; a skill the screens already show (in old) keeps its object.
		private static List<HeroSkill> SkillsOf(HashObject node, HeroInfo hero, List<HeroSkill> old)
		{
			List<HeroSkill> list = new List<HeroSkill>();
			object[] skills = _Global.GetObjectValues(node);
			for (int i = 0; i < skills.Length; i++)
			{
				HashObject s = skills[i] as HashObject;
				if (s == null)
					continue;
				HeroSkill skill = null;
				int type = _Global.INT32(s["type"]);
				for (int j = 0; j < old.Count; j++)
				{
					if (old[j].Type == type)
						skill = old[j];
				}
				if (skill == null)
					skill = new HeroSkill();
				skill.Fill(s, hero);
				list.Add(skill);
			}
			return list;
		}
	}
}
