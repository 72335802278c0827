using System.Collections;
using System.Collections.Generic;

namespace KBN
{
	// Troop and fortification game data (section "troop"), keyed by type id (fortifications from 50):
	//   { LIFE, ATTACK, SPEED, LOAD, UPKEEP, MIGHT, TIER, LIFE_RATE, ATTACK_RATE, TRAINABLE, Type, CITY,
	//     cost { a0..a7 resources }, req { r1_<bid>: level, r2_<tid>: level, ... }, time,
	//     troops [ { troopId, troopCnt } ], items [ { itemId, itemCnt } ], healCost [ a0..a7 ], healTime }
	public class GDS_Troop : GdsTable<DataTable.Troop>
	{
		public class ResourceRequire
		{
			public class TroopRequire
			{
				public int troopId;
				public int troopCnt;
			}

			public class ItemRequire
			{
				public int itemId;
				public int itemCnt;
			}

			public List<TroopRequire> troopRequire = new List<TroopRequire>();
			public List<ItemRequire> itemRequire = new List<ItemRequire>();
		}

		public const int FORT_ID_BASE = 50;

		// "u": a unit id; "f": a fortification id (0-based or from 50).
		private static string keyOf(string type, int id)
		{
			if (type == "f" && id < FORT_ID_BASE)
			{
				id += FORT_ID_BASE;
			}
			return id.ToString();
		}

		private HashObject row(string type, int id)
		{
			return Row(keyOf(type, id));
		}

		public bool IsTroop(string type, int id)
		{
			return row(type, id) != null;
		}

		// A column of a row by its index (TroopFieldName).
		public int GetAttributeFromAttrType(string type, int id, int attr)
		{
			HashObject r = row(type, id);
			if (r == null)
			{
				return 0;
			}
			string name = System.Enum.IsDefined(typeof(TroopFieldName), attr) ? ((TroopFieldName)attr).ToString() : "attr" + attr;
			return _Global.INT32(r[name]);
		}

		public int GetTroopMight(string type, int id)
		{
			return GetAttributeFromAttrType(type, id, (int)TroopFieldName.MIGHT);
		}

		public HashObject GetCostData(string type, int id)
		{
			HashObject r = row(type, id);
			return r == null ? null : r["cost"];
		}

		public HashObject GetTrainCostData(string type, int id)
		{
			return GetCostData(type, id);
		}

		// The cost of one troop in resource resIndex.
		public int GetTrainCostResource(string type, int id, int resIndex)
		{
			HashObject cost = GetCostData(type, id);
			return cost == null ? 0 : _Global.INT32(cost["a" + resIndex]);
		}

		public HashObject GetRequirementData(string type, int id)
		{
			HashObject r = row(type, id);
			return r == null ? null : r["req"];
		}

		public int GetTrainBaseTime(string type, int id)
		{
			HashObject r = row(type, id);
			return r == null ? 0 : _Global.INT32(r["time"]);
		}

		// The troops a training uses up: HashObjects { troopId, troopCnt }.
		public ArrayList GetTrainNeedTroops(string type, int id)
		{
			ArrayList list = new ArrayList();
			HashObject r = row(type, id);
			if (r == null || r["troops"] == null)
			{
				return list;
			}
			object[] values = _Global.GetObjectValues(r["troops"]);
			list.AddRange(values);
			return list;
		}

		public ResourceRequire GetResourceRequeire(string type, int id)
		{
			ResourceRequire require = new ResourceRequire();
			HashObject r = row(type, id);
			if (r == null)
			{
				return require;
			}
			object[] troops = _Global.GetObjectValues(r["troops"]);
			for (int i = 0; i < troops.Length; i++)
			{
				HashObject t = troops[i] as HashObject;
				ResourceRequire.TroopRequire tr = new ResourceRequire.TroopRequire();
				tr.troopId = _Global.INT32(t["troopId"]);
				tr.troopCnt = _Global.INT32(t["troopCnt"]);
				require.troopRequire.Add(tr);
			}
			object[] items = _Global.GetObjectValues(r["items"]);
			for (int i = 0; i < items.Length; i++)
			{
				HashObject t = items[i] as HashObject;
				ResourceRequire.ItemRequire ir = new ResourceRequire.ItemRequire();
				ir.itemId = _Global.INT32(t["itemId"]);
				ir.itemCnt = _Global.INT32(t["itemCnt"]);
				require.itemRequire.Add(ir);
			}
			return require;
		}

		// The units' keys "u<id>".
		public ArrayList GetTroopIDs()
		{
			ArrayList ids = new ArrayList();
			foreach (string key in items.Keys)
			{
				int id = _Global.INT32(key);
				if (id < FORT_ID_BASE)
				{
					ids.Add("u" + id);
				}
			}
			return ids;
		}

		// The resources healing one troop costs (a0..a7).
		public int[] GetTroopHealCostData(int troopId)
		{
			int[] cost = new int[8];
			HashObject r = row("u", troopId);
			HashObject heal = r == null ? null : r["healCost"];
			for (int i = 0; i < cost.Length && heal != null; i++)
			{
				cost[i] = _Global.INT32(heal["a" + i]);
			}
			return cost;
		}

		public int GetTroopHealCostTime(int troopId)
		{
			HashObject r = row("u", troopId);
			return r == null ? 0 : _Global.INT32(r["healTime"]);
		}
	}
}
