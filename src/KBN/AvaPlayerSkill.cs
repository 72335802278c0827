using System.Collections.Generic;

namespace KBN
{
	// The skills a player may use in the AVA event, by id (names from the strings).
	public class AvaPlayerSkill
	{
		public class SkillItem
		{
			public int Id;
			public string Name = string.Empty;
		}

		private Dictionary<int, SkillItem> skills = new Dictionary<int, SkillItem>();

		public SkillItem GetPlayerSkill(int id)
		{
			if (id <= 0)
				return null;
			SkillItem item;
			if (!skills.TryGetValue(id, out item))
			{
				item = new SkillItem();
				item.Id = id;
				item.Name = Datas.getArString("AVA.PlayerSkillName_" + id);
				skills[id] = item;
			}
			return item;
		}
	}
}
