namespace KBN
{
	// What a hero is doing (heroHouse.php hero "status").
	public enum HeroStatus
	{
		Hero_Status_Locked = 0,
		HeroStatus_NotUnlock = 0,
		FREE = 1,
		Hero_Status_Idle = 1,
		STAND = 2,
		GROUP = 3,
		CITY_DEFENSE = 4,
		EXPLORE = 5,
		MOVING = 6,
		Hero_Status_Marching = 6,
		RESTING = 7,
		Hero_Status_Sleep = 7,
		Hero_Status_DisApproved = 8,
		HeroStatus_WorkInBattle = 9
	}
}
