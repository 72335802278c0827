/*
 * Load swaps in a new raw section and rebuilds the row dictionary from it, turning each
 * JSON-object child into a fresh T filled by field name. The lookups read only that dictionary,
 * while Row reads the raw section. Lookups find nothing until Load has run.
 */
using System.Collections.Generic;
using JasonReflection;

namespace KBN
{
	// A game-data table whose rows are keyed by id: each row (a JSON object) fills a T by its
	// field names.
	public class GdsTable<T> : NewGDS where T : class, DataTable.IDataItem, new()
	{
		protected HashObject data = new HashObject();
		protected Dictionary<string, DataTable.IDataItem> items = new Dictionary<string, DataTable.IDataItem>();

		public virtual void Load(HashObject section)
		{
			// A null section loads as an empty table, so every lookup then returns null.
			data = object.ReferenceEquals(section, null) ? new HashObject() : section;
			items = new Dictionary<string, DataTable.IDataItem>();
			string[] keys = _Global.GetObjectKeys(data);
			for (int i = 0; i < keys.Length; i++)
			{
				string key = keys[i].ToString();
				HashObject node = data[key];
				// Children that are not objects get no row, so their keys are never found.
				if (object.ReferenceEquals(node, null) || !node.IsTable)
				{
					continue;
				}
				T row = new T();
				JasonConvertHelper.ParseAllFields(row, node);
				items[key] = row;
			}
		}

		public T GetItemById(int id)
		{
			// Rows are keyed by the decimal text of the id: id 42 looks up key "42".
			return GetItemByKey(id.ToString());
		}

		public T GetItemByKey(string key)
		{
			DataTable.IDataItem item;
			if (key != null && items.TryGetValue(key, out item))
			{
				return item as T;
			}
			return null;
		}

		public override Dictionary<string, DataTable.IDataItem> GetItemDictionary()
		{
			return items;
		}

		public List<T> GetItems()
		{
			List<T> list = new List<T>();
			foreach (DataTable.IDataItem item in items.Values)
			{
				list.Add(item as T);
			}
			return list;
		}

		protected HashObject Row(string key)
		{
			return data[key];
		}
	}
}
