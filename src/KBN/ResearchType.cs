namespace KBN
{
	// Research (academy) technology ids, as the seed keys them (tech.tch<id>).
	public static class ResearchType
	{
		public const int ARMYAPPT = 13;
	}
}
