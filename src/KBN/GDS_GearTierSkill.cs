namespace KBN
{
	// The skills a gear kind can have at a tier (section "GearTierSkill"): "<type>" -> { t<tier>: [skill ids] };
	// the gear tip's tier popup lists them.
	public class GDS_GearTierSkill
	{
		private HashObject data = new HashObject();

		public virtual void Load(HashObject section)
		{
			data = object.ReferenceEquals(section, null) ? new HashObject() : section;
		}

		public int[] GetSkills(int type, int tier)
		{
			HashObject row = data[type.ToString()];
			object[] values = _Global.GetObjectValues(row == null ? null : row["t" + tier]);
			int[] ids = new int[values.Length];
			for (int i = 0; i < values.Length; i++)
			{
				ids[i] = _Global.INT32(values[i]);
			}
			return ids;
		}
	}
}
