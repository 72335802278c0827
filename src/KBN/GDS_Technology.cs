/*
 * Reads technology skills straight from the loaded section: a skill sits under "s"+id and its
 * per-level data under "levels" as "l"+level, so skill 12 at level 3 reads
 * data["s12"]["levels"]["l3"]. skill, level and levelField walk that path and yield null at the
 * first missing step. The number and text getters turn that null into 0 or an empty string, while
 * the HashObject getters pass it on to the caller. Load must run first; until then data is an
 * empty HashObject.
 */
using System.Collections.Generic;

namespace KBN
{
	// The technology tree's skills (section "technology"): "s<skillId>" -> { type, maxLevel, icon,
	// unlockCondition, unlockReq { ... }, levels: "l<level>" -> { time, might, cost { a0..a7 },
	// req { ... }, items { ... }, effectIndex, effect { a0.. }, effectString { a0.. } } }.
	public class GDS_Technology
	{
		private HashObject data = new HashObject();

		public virtual void Load(HashObject section)
		{
			// A null section becomes an empty HashObject, so the lookups below never index a null
			// data.
			data = object.ReferenceEquals(section, null) ? new HashObject() : section;
		}

		private HashObject skill(int skillId)
		{
			return data["s" + skillId];
		}

		private HashObject level(int skillId, int level)
		{
			HashObject s = skill(skillId);
			// A skill without a levels node yields null here instead of indexing a null node.
			return s == null || s["levels"] == null ? null : s["levels"]["l" + level];
		}

		private HashObject levelField(int skillId, int lv, string field)
		{
			HashObject l = level(skillId, lv);
			return l == null ? null : l[field];
		}

		public int getTechnologyType(int skillId)
		{
			HashObject s = skill(skillId);
			return s == null ? 0 : _Global.INT32(s["type"]);
		}

		public int getTechnologySkillMaxLevel(int skillId)
		{
			HashObject s = skill(skillId);
			return s == null ? 0 : _Global.INT32(s["maxLevel"]);
		}

		public string getIconName(int skillId, int lv)
		{
			HashObject s = skill(skillId);
			return s == null ? string.Empty : _Global.GetString(s["icon"]);
		}

		public string getUnlockSkillCondition(int skillId)
		{
			HashObject s = skill(skillId);
			return s == null ? string.Empty : _Global.GetString(s["unlockCondition"]);
		}

		public HashObject getTechnologyUnlockSkillRequirementData(int skillId, int lv)
		{
			HashObject s = skill(skillId);
			return s == null ? null : s["unlockReq"];
		}

		public HashObject getTechnologyRequirementData(int skillId, int lv)
		{
			return levelField(skillId, lv, "req");
		}

		public HashObject getTechnologyCostData(int skillId, int lv)
		{
			return levelField(skillId, lv, "cost");
		}

		public HashObject getTechnologyItemsData(int skillId, int lv)
		{
			return levelField(skillId, lv, "items");
		}

		/// <summary>
		/// resIndex picks key "a"+resIndex in the level's cost, e.g. 2 reads cost["a2"]; 0 when the
		/// skill, level or resource is missing.
		/// </summary>
		public int getCostResource(int skillId, int lv, int resIndex)
		{
			HashObject cost = getTechnologyCostData(skillId, lv);
			return cost == null ? 0 : _Global.INT32(cost["a" + resIndex]);
		}

		public float getSkillUpgrateNeedTime(int skillId, int lv)
		{
			return _Global.FLOAT(levelField(skillId, lv, "time"));
		}

		public int getMightValue(int skillId, int lv)
		{
			return _Global.INT32(levelField(skillId, lv, "might"));
		}

		public int getEffectIndex(int skillId, int lv)
		{
			return _Global.INT32(levelField(skillId, lv, "effectIndex"));
		}

		/// <summary>
		/// index selects "a"+index in the level's effect node; getEffectString reads the same
		/// layout from effectString as text.
		/// </summary>
		public int getEffect(int skillId, int lv, int index)
		{
			HashObject effect = levelField(skillId, lv, "effect");
			return effect == null ? 0 : _Global.INT32(effect["a" + index]);
		}

		public string getEffectString(int skillId, int lv, int index)
		{
			HashObject effect = levelField(skillId, lv, "effectString");
			return effect == null ? string.Empty : _Global.GetString(effect["a" + index]);
		}
	}
}
