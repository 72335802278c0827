namespace KBN
{
	// Gear skills (section "gearSkill"): "<skillId>" -> { iconTarget, iconSkill, iconLevel, targets [unit ids],
	// levels { l<level>: value }, type (report column 1..6), percent (1: the value is a percent) };
	// a lit icon is the name with "_light".
	public class GDS_GearSkill
	{
		private HashObject data = new HashObject();

		public virtual void Load(HashObject section)
		{
			data = object.ReferenceEquals(section, null) ? new HashObject() : section;
		}

		private string icon(int skillId, string field, bool light)
		{
			HashObject s = data[skillId.ToString()];
			string name = s == null ? string.Empty : _Global.GetString(s[field]);
			return light && name.Length > 0 ? name + "_light" : name;
		}

		public string GetIconTarget(int skillId, bool light)
		{
			return icon(skillId, "iconTarget", light);
		}

		public string GetIconSkill(int skillId, bool light)
		{
			return icon(skillId, "iconSkill", light);
		}

		public string GetIconLevel(int skillId, bool light)
		{
			return icon(skillId, "iconLevel", light);
		}

		// The troop types the skill works on (row field "targets": [unit ids]).
		public int[] GetTargets(int skillId)
		{
			HashObject s = data[skillId.ToString()];
			object[] values = _Global.GetObjectValues(s == null ? null : s["targets"]);
			int[] targets = new int[values.Length];
			for (int i = 0; i < values.Length; i++)
			{
				targets[i] = _Global.INT32(values[i]);
			}
			return targets;
		}

		// The skill's value at a level.
		public int GetLevelData(int skillId, int level)
		{
			HashObject s = data[skillId.ToString()];
			return s == null || s["levels"] == null ? 0 : _Global.INT32(s["levels"]["l" + level]);
		}

		// The ids of all gear skills (the row keys), ascending.
		public System.Collections.Generic.List<int> GetSkillIds()
		{
			System.Collections.Generic.List<int> ids = new System.Collections.Generic.List<int>();
			foreach (string key in _Global.GetObjectKeys(data))
			{
				int id;
				if (int.TryParse(key, out id))
				{
					ids.Add(id);
				}
			}
			ids.Sort();
			return ids;
		}

		// Whether the skill's value is shown as a percent (row field "percent" 1).
		public bool IsPercent(int skillId)
		{
			HashObject s = data[skillId.ToString()];
			return s != null && _Global.INT32(s["percent"]) == 1;
		}

		// The report column the skill adds to (row field "type" 1..6 = life, attack, speed, load, delife,
		// deattack); 0 when the row has none.
		public int GetColumn(int skillId)
		{
			HashObject s = data[skillId.ToString()];
			return s == null ? 0 : _Global.INT32(s["type"]);
		}
	}
}
