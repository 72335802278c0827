namespace KBN.DataTable
{
	// A row of a game-data table (filled from its JSON object by field name).
	public interface IDataItem
	{
	}
}
