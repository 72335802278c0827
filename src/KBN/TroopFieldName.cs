namespace KBN
{
	// Attribute columns of a troop row in the troop game data (GDS_Troop.GetAttributeFromAttrType).
	public enum TroopFieldName
	{
		LIFE = 0,
		ATTACK = 1,
		SPEED = 2,
		LOAD = 3,
		UPKEEP = 4,
		MIGHT = 6,
		TIER = 7,
		LIFE_RATE = 8,
		ATTACK_RATE = 9,
		TRAINABLE = 10,
		Type = 11
	}
}
