namespace KBN
{
	// What switches a hero's skill or fate on (heroHouse.php skill "conditionType"; its
	// "conditionValue" is the level, the elevation or the other hero's type).
	public enum HeroSkillConditionType
	{
		None = 0,
		HeroLevel = 1,
		HeroElevate = 2,
		OwnHero = 3,
		None2 = 4
	}
}
