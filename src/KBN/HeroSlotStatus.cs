namespace KBN
{
	// A place for a hero in the hero house of a city (heroHouse.php "slots").
	public enum HeroSlotStatus
	{
		Locked = 0,
		Empty = 1,
		Occupied = 2
	}
}
