using System.Collections.Generic;

namespace KBN
{
	// The layout of the technology tree pages (section "technologyShow"): "t<type>" -> rows, each
	// row the skill ids side by side (0 = empty cell).
	public class GDS_TechnologyShow
	{
		private HashObject data = new HashObject();

		public virtual void Load(HashObject section)
		{
			data = object.ReferenceEquals(section, null) ? new HashObject() : section;
		}

		public List<OneRowSkill> GetRowSkills(int type)
		{
			List<OneRowSkill> rows = new List<OneRowSkill>();
			object[] list = _Global.GetObjectValues(data["t" + type]);
			for (int i = 0; i < list.Length; i++)
			{
				OneRowSkill row = new OneRowSkill();
				object[] cells = _Global.GetObjectValues(list[i]);
				for (int j = 0; j < cells.Length; j++)
				{
					row.rowSkill.Add(_Global.INT32(cells[j]));
				}
				rows.Add(row);
			}
			return rows;
		}
	}
}
