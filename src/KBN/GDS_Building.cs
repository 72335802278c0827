using System;
using System.Collections;
using System.Collections.Generic;

namespace KBN
{
	// Game data of the buildings: per building type and real level, the build time, cost, requirements,
	// effects, items needed, picture names and prestige. Section "building" of the game data:
	//   b<typeId>.l<level> = { time, icon, img, prestige, level, cityOrder, maxMarch,
	//                          cost { a0..a7 }, req { r11, r1_<bid>, r2_<tid>, r8_<itemId> },
	//                          effect { <key>: value }, items [ { itemId, num } ] }
	// prestige: the star (prestige) step of that real level; level: the level shown inside that step.
	public class GDS_Building
	{
		// A picture name the data does not hold: the building data are corrupt.
		public class DebugException : Exception
		{
			public DebugException(string message) : base(message)
			{
			}
		}

		protected HashObject data = new HashObject();

		public virtual void Load(HashObject section)
		{
			data = section == null ? new HashObject() : section;
		}

		public bool IsLoaded
		{
			get
			{
				return data != null && data.Table.Count > 0;
			}
		}

		protected HashObject typeData(int typeId)
		{
			return data == null ? null : data["b" + typeId];
		}

		protected HashObject levelData(int typeId, int level)
		{
			HashObject t = typeData(typeId);
			return t == null ? null : t["l" + level];
		}

		protected HashObject levelField(int typeId, int level, string field)
		{
			HashObject l = levelData(typeId, level);
			return l == null ? null : l[field];
		}

		// The highest real level that the data hold for the type.
		public int getBuildingTopLevel(int typeId)
		{
			HashObject t = typeData(typeId);
			int top = 0;
			if (t == null)
			{
				return 0;
			}
			foreach (DictionaryEntry e in t.Table)
			{
				string key = e.Key as string;
				if (key != null && key.Length > 1 && key[0] == 'l')
				{
					int lv = _Global.INT32(key.Substring(1));
					if (lv > top)
					{
						top = lv;
					}
				}
			}
			return top;
		}

		public int getBuildBaseTimeForLevel(int typeId, int level)
		{
			return _Global.INT32(levelField(typeId, level, "time"));
		}

		public HashObject getBuildCostData(int typeId, int level)
		{
			return levelField(typeId, level, "cost");
		}

		public HashObject getBuildRequirementData(int typeId, int level)
		{
			return levelField(typeId, level, "req");
		}

		// Cost of one resource (a<resourceId>) to build the type up to the level.
		public long getCostResource(int typeId, int level, int resourceId)
		{
			HashObject cost = getBuildCostData(typeId, level);
			return cost == null ? 0 : _Global.INT64(cost["a" + resourceId]);
		}

		// The items (itemId, num) the level-up uses up.
		public IEnumerable<HashObject> getBuildNeedItems(int typeId, int level)
		{
			List<HashObject> list = new List<HashObject>();
			HashObject items = levelField(typeId, level, "items");
			if (items == null)
			{
				return list;
			}
			for (int i = 0; items[i] != null; i++)
			{
				list.Add(items[i]);
			}
			return list;
		}

		public int getBuildingEffect(int typeId, int level, string effectKey)
		{
			HashObject effect = levelField(typeId, level, "effect");
			return effect == null ? 0 : _Global.INT32(effect[effectKey]);
		}

		public int getMaxMarch(int typeId, int level)
		{
			return _Global.INT32(levelField(typeId, level, "maxMarch"));
		}

		// Which city orders may have the building at that level: "1" at index order-1 allows it.
		public string getNeedCityOrder(int typeId, int level)
		{
			HashObject order = levelField(typeId, level, "cityOrder");
			if (order == null)
			{
				order = levelField(typeId, 1, "cityOrder");
			}
			return order == null ? null : _Global.GetString(order);
		}

		public string getBuildingIconName(int typeId, int level)
		{
			HashObject icon = levelField(typeId, level, "icon");
			if (icon != null)
			{
				return _Global.GetString(icon);
			}
			return "building_" + typeId;
		}

		// The picture of the building at the level, without the city prefix (c1_, f1_, ...).
		public string getBuildingImgName(int typeId, int level)
		{
			HashObject img = levelField(typeId, level, "img");
			if (img != null)
			{
				return _Global.GetString(img);
			}
			return typeId + "_" + getPrestigeStep(typeId, level) + "_1";
		}

		public string getBuildingImgNameWithThrow(int typeId, int level)
		{
			if (levelData(typeId, level) == null)
			{
				throw new DebugException("no building data for type " + typeId + " level " + level);
			}
			return getBuildingImgName(typeId, level);
		}

		private int getPrestigeStep(int typeId, int level)
		{
			return _Global.INT32(levelField(typeId, level, "prestige"));
		}

		// { prestige, level }: the prestige step of a real level and the level shown inside that step.
		public HashObject getPrestigeDataFromRealLv(int typeId, int realLevel)
		{
			HashObject result = new HashObject();
			HashObject l = levelData(typeId, realLevel);
			int prestige = 0;
			int shownLevel = realLevel;
			if (l != null)
			{
				prestige = _Global.INT32(l["prestige"]);
				if (l["level"] != null)
				{
					shownLevel = _Global.INT32(l["level"]);
				}
			}
			result["prestige"] = new HashObject(prestige);
			result["level"] = new HashObject(shownLevel);
			return result;
		}

		// The first real level of a prestige step (0 when the type has no such step).
		public int getPrestigeLevel(int typeId, int prestige)
		{
			int top = getBuildingTopLevel(typeId);
			for (int lv = 1; lv <= top; lv++)
			{
				if (getPrestigeStep(typeId, lv) == prestige && levelData(typeId, lv) != null)
				{
					return lv;
				}
			}
			return 0;
		}

		// The last real level of a prestige step.
		public int getMaxLevelOfThisPrestige(int typeId, int prestige)
		{
			int top = getBuildingTopLevel(typeId);
			int max = 0;
			for (int lv = 1; lv <= top; lv++)
			{
				if (levelData(typeId, lv) != null && getPrestigeStep(typeId, lv) == prestige)
				{
					max = lv;
				}
			}
			return max;
		}

		// Whether the level is the last of its prestige step: the next upgrade is a prestige (a new step).
		public bool isPrestigeLevel(int typeId, int level)
		{
			int next = getPrestigeStep(typeId, level + 1);
			return level > 0 && levelData(typeId, level + 1) != null && next > getPrestigeStep(typeId, level);
		}

		public string getPrestigeImgName(int typeId, int level)
		{
			return "Star" + getPrestigeStep(typeId, level);
		}
	}
}
