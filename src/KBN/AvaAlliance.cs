namespace KBN
{
	// The player's alliance as the AVA event sees it (seed allianceLevel).
	public class AvaAlliance
	{
		public int Level;
	}
}
