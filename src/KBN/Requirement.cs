namespace KBN
{
	// One requirement row of a build, research or training: what is needed, what the player
	// has, and whether it is met.
	public class Requirement
	{
		public string type = string.Empty;
		public int typeId;
		public string required = string.Empty;
		public string own = string.Empty;
		public bool ok;
		public bool bSale;
		public int reqPrestige;
		public int ownPrestige;
	}
}
