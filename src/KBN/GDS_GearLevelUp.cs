using JasonReflection;

namespace KBN
{
	// Gear strengthening (section "gearLevelUp"): "<gearTypeId>" -> { maxLevel, levels: "l<level>" ->
	// { BaseItem, BaseItemCount, Might, ShowRate, itemRates { i<itemId>: rate } } }.
	public class GDS_GearLevelUp
	{
		private HashObject data = new HashObject();

		public virtual void Load(HashObject section)
		{
			data = object.ReferenceEquals(section, null) ? new HashObject() : section;
		}

		private HashObject levelNode(int gearTypeId, int level)
		{
			HashObject g = data[gearTypeId.ToString()];
			return g == null || g["levels"] == null ? null : g["levels"]["l" + level];
		}

		public DataTable.GearLevelUp GetArmLevelData(int gearTypeId, int level)
		{
			HashObject node = levelNode(gearTypeId, level);
			if (node == null)
			{
				return null;
			}
			DataTable.GearLevelUp row = new DataTable.GearLevelUp();
			JasonConvertHelper.ParseAllFields(row, node);
			return row;
		}

		public int GetArmMaxLevel(int gearTypeId)
		{
			HashObject g = data[gearTypeId.ToString()];
			return g == null ? 0 : _Global.INT32(g["maxLevel"]);
		}

		// The might of the level (total), or only what the level adds to the one before.
		public int GetStrengthenMight(int gearTypeId, int level, bool total)
		{
			DataTable.GearLevelUp row = GetArmLevelData(gearTypeId, level);
			int might = row == null ? 0 : row.Might;
			if (total)
			{
				return might;
			}
			DataTable.GearLevelUp before = GetArmLevelData(gearTypeId, level - 1);
			return might - (before == null ? 0 : before.Might);
		}

		// The success rate (percent) shown for strengthening to level with the given hammer.
		public int GetItemShowRate(int gearTypeId, int level, int itemId)
		{
			HashObject node = levelNode(gearTypeId, level);
			if (node == null)
			{
				return 0;
			}
			if (node["itemRates"] != null && node["itemRates"]["i" + itemId] != null)
			{
				return _Global.INT32(node["itemRates"]["i" + itemId]);
			}
			return _Global.INT32(node["ShowRate"]);
		}
	}
}
