namespace KBN.DataTable
{
	// A strengthen level of a gear type: the hammer item it takes and the might it adds.
	public class GearLevelUp : IDataItem
	{
		public int BaseItem;
		public int BaseItemCount;
		public int Might;
		public int ShowRate;
	}
}
