namespace KBN
{
	// What other parts of the game ask of the player's alliance.
	public interface AllianceBase
	{
		/// <summary>
		/// Here 0 means no alliance; hasAllianceInSeed tests for an id above 0.
		/// </summary>
		int MyAllianceId();

		int MyOfficerType();

		bool hasAllianceInSeed();
	}
}
