using System;
using System.Collections;

namespace KBN
{
	// Turns the server's answers into daily quest progress (DailyQuestManager.CheckQuestProgress).
	public static class DailyQuestHelper
	{
		private const int MARCH_TYPE_ATTACK = 4;
		private const int MARCH_STATUS_RETURNING = 8;

		// updateMarch: { "c<cityId>": { "m<marchId>": march } }; an attack march that comes back
		// from its fight counts once.
		public static void CheckFightWorldMapQuestProgress(HashObject updateMarch)
		{
			if (updateMarch == null || updateMarch.Table == null)
			{
				return;
			}
			int fights = 0;
			foreach (DictionaryEntry city in updateMarch.Table)
			{
				HashObject marches = city.Value as HashObject;
				if (marches == null || marches.Table == null)
				{
					continue;
				}
				foreach (DictionaryEntry entry in marches.Table)
				{
					HashObject march = entry.Value as HashObject;
					if (march != null && _Global.INT32(march["marchType"]) == MARCH_TYPE_ATTACK && _Global.INT32(march["marchStatus"]) == MARCH_STATUS_RETURNING)
					{
						fights++;
					}
				}
			}
			if (fights > 0)
			{
				Hashtable count = new Hashtable();
				count["qty"] = fights;
				DailyQuestManager.Instance.CheckQuestProgress(DailyQuestType.FightWorldMap, count);
			}
		}

		// The answer of a gear forge: one forge when it succeeded.
		public static void CheckForgeGearProgress(HashObject result)
		{
			if (result != null && _Global.GetBoolean(result["ok"]))
			{
				DailyQuestManager.Instance.CheckQuestProgress(DailyQuestType.ForgeGear, 1);
			}
		}
	}
}
