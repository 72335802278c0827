namespace KBN
{
	// What a hero is doing (heroHouse.php hero "status"). The screens name the same states in
	// several ways: the hero house (FREE, MOVING, RESTING), the hero details (Hero_Status_*) and
	// the gift screen, which shows the level of a hero that stands idle, goes with a march group,
	// rests after defending the city or explores (STAND, GROUP, CITY_DEFENSE, EXPLORE).
	public enum HeroStatus
	{
		Hero_Status_Locked = 0,
		HeroStatus_NotUnlock = 0,
		FREE = 1,
		Hero_Status_Idle = 1,
		STAND = 1,
		MOVING = 2,
		Hero_Status_Marching = 2,
		GROUP = 2,
		RESTING = 3,
		Hero_Status_Sleep = 3,
		CITY_DEFENSE = 3,
		EXPLORE = 4,
		Hero_Status_DisApproved = 5,
		HeroStatus_WorkInBattle = 6
	}
}
