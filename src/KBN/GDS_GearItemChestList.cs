using System.Collections.Generic;

namespace KBN
{
	// The items a gear material can be bought in (section "gearItemChest"): "<itemId>" -> [ chest or item ids ].
	public class GDS_GearItemChestList
	{
		private HashObject data = new HashObject();

		public virtual void Load(HashObject section)
		{
			data = object.ReferenceEquals(section, null) ? new HashObject() : section;
		}

		// The item ids that give the required item; null when none does.
		public List<int> GetCanBuyItemList(int reqItemId)
		{
			HashObject list = data[reqItemId.ToString()];
			if (list == null)
			{
				return null;
			}
			List<int> ids = new List<int>();
			object[] values = _Global.GetObjectValues(list);
			for (int i = 0; i < values.Length; i++)
			{
				ids.Add(_Global.INT32(values[i]));
			}
			return ids;
		}
	}
}
