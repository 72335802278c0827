using System;
using System.Collections.Generic;

namespace KBN
{
	// One row of the technology tree screen: the skill ids shown side by side (0 = empty cell).
	[Serializable]
	public class OneRowSkill
	{
		public List<int> rowSkill = new List<int>();
	}
}
