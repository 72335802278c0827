using System.Collections.Generic;

namespace KBN
{
	// A game-data table whose rows are typed items keyed by id.
	public abstract class NewGDS
	{
		public abstract Dictionary<string, DataTable.IDataItem> GetItemDictionary();
	}
}
