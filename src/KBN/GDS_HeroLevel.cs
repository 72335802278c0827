using JasonReflection;

namespace KBN
{
	// Hero levels (section "HeroLevel"): "<heroType>" -> { "<level>": { LEVEL, ATTACK, LIFE, TROOP_NUM } }.
	public class GDS_HeroLevel
	{
		private HashObject data = new HashObject();

		public virtual void Load(HashObject section)
		{
			data = object.ReferenceEquals(section, null) ? new HashObject() : section;
		}

		// A missing level reads as all zero.
		public DataTable.HeroLevel GetItemById(int heroType, int level)
		{
			DataTable.HeroLevel row = new DataTable.HeroLevel();
			HashObject type = data[heroType.ToString()];
			JasonConvertHelper.ParseAllFields(row, type == null ? null : type[level.ToString()]);
			return row;
		}
	}
}
