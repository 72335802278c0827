using System.Collections.Generic;

namespace KBN
{
	// A union of closed integer intervals (item id ranges from the game data). In the data a range
	// is a pair [from, to] (a table "a0", "a1") or a single id.
	public class IntIntervalUnion
	{
		private List<int> from = new List<int>();
		private List<int> to = new List<int>();

		public static IntIntervalUnion CreateFromHashObject(HashObject data)
		{
			IntIntervalUnion union = new IntIntervalUnion();
			if (object.ReferenceEquals(data, null))
			{
				return union;
			}
			object[] values = _Global.GetObjectValues(data);
			for (int i = 0; i < values.Length; i++)
			{
				HashObject range = values[i] as HashObject;
				if (object.ReferenceEquals(range, null))
				{
					continue;
				}
				if (range.IsTable)
				{
					union.Add(_Global.INT32(range["a0"]), _Global.INT32(range["a1"] != null ? range["a1"] : range["a0"]));
				}
				else
				{
					int id = _Global.INT32(range);
					union.Add(id, id);
				}
			}
			return union;
		}

		public void Add(int low, int high)
		{
			if (high < low)
			{
				int t = low;
				low = high;
				high = t;
			}
			from.Add(low);
			to.Add(high);
		}

		public bool Contains(int value)
		{
			for (int i = 0; i < from.Count; i++)
			{
				if (value >= from[i] && value <= to[i])
				{
					return true;
				}
			}
			return false;
		}
	}
}
