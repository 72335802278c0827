/*
 * Turns a server record of hidden troops into a queue item: start and end times, their span, and a
 * count per unit type id read from keys that begin with "unit". The constructor sets the ids and
 * name, then calls mergeDataFrom; both unit accessors return the same dictionary.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace KBN
{
	// Troops a city is hiding (selective defense) and until when. Server record:
	// selective_defense_queue.c<cityId>.q<queueId> = { startTime, endTime, status, unit<typeId>: count }.
	[Serializable]
	public class SelectiveDefenseQueueItem : QueueItem
	{
		private Dictionary<int, int> units = new Dictionary<int, int>();
		private int totalUnit;

		public SelectiveDefenseQueueItem(int cityId, int queueId, HashObject src)
		{
			this.cityId = cityId;
			id = queueId;
			classType = QueueType.SELECTIVE_DEFENSE;
			itemName = Datas.getArString("SelectiveDefense.Barname");
			mergeDataFrom(src);
		}

		public override void mergeDataFrom(HashObject src)
		{
			rawData = src;
			startTime = _Global.parseTime(src["startTime"]);
			endTime = _Global.parseTime(src["endTime"]);
			// The full span, not what is left: start 1000 and end 4600 give 3600.
			needed = endTime - startTime;
			calcRemainingTime();
			// Each merge rebuilds the table and total, so a newer record leaves no old counts
			// behind.
			units.Clear();
			totalUnit = 0;
			foreach (DictionaryEntry e in src.Table)
			{
				string key = e.Key as string;
				// A bare "unit" key is skipped; "unit5": 300 sets units[5] = 300 and adds 300 to
				// the total.
				if (key == null || key.Length <= 4 || !key.StartsWith("unit"))
				{
					continue;
				}
				int count = _Global.INT32(e.Value);
				if (count <= 0)
				{
					continue;
				}
				units[_Global.INT32(key.Substring(4))] = count;
				totalUnit += count;
			}
		}

		public int TotalUnit
		{
			get
			{
				return totalUnit;
			}
		}

		public IEnumerable<KeyValuePair<int, int>> GetUnitsData()
		{
			return units;
		}

		public override IEnumerable<KeyValuePair<int, int>> UnitData
		{
			get
			{
				return units;
			}
		}
	}
}
