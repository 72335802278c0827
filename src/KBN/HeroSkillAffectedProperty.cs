namespace KBN
{
	// What a hero's skill improves in the city the hero serves.
	public enum HeroSkillAffectedProperty
	{
		PROTECTION = 1,
		UPGRADE_GROUND_SPEED = 2,
		UPGRADE_RANGE_SPEED = 3,
		UPGRADE_FLYING_SPEED = 4,
		UPGRADE_TANK_SPEED = 5,
		RES_PROD_FOOD = 6,
		RES_PROD_WOOD = 7,
		RES_PROD_STONE = 8,
		RES_PROD_ORE = 9,
		TECH_BUILD_MIN = 10,
		FoodProductivity = 6,
		WoodProductivity = 7,
		StoneProductivity = 8,
		OreProductivity = 9
	}
}
