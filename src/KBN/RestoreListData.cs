namespace KBN
{
	// A row of the tournament troop-restore list: a troop's name and how many are restored.
	public class RestoreListData
	{
		public string type = string.Empty;
		public int num;
	}
}
