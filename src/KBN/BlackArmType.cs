namespace KBN
{
	// Kinds of gear (Arm.Category) as the blacksmith sorts them; treasures (category 6) take no gacha.
	public enum BlackArmType
	{
		Treasure = 6
	}
}
