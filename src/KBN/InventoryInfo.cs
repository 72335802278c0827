namespace KBN
{
	// One kind of item the player holds (or a menu offers): its id, count and how it shows.
	public class InventoryInfo
	{
		/// <summary>
		/// All fields are public and start at the language defaults: 0, false, null.
		/// </summary>
		public int id;
		public int quant;
		public int category;
		public string description;
		public bool isNewGet;
		public bool mayDropGear;
		public bool useInList;
		public int customParam1;
		public int belongFteId;
		public int fteFakeCount;
	}
}
