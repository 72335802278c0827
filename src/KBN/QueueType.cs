namespace KBN
{
	// Kind of a timed queue entry (QueueItem.classType). Several names are spellings that different
	// parts of the client use for the same queue.
	public enum QueueType
	{
		NONE = 0,
		BUILDING = 1,
		BUILD = BUILDING,
		CONSTRUCT = BUILDING,
		RESEARCH = 2,
		Research = RESEARCH,
		TRAIN = 3,
		Train = TRAIN,
		BARRACK = TRAIN,
		MARCH = 4,
		March = MARCH,
		WILDERNESS = 5,
		WILDER = WILDERNESS,
		GENERAL_WILDERNESS_TO_RECORVER = WILDERNESS,
		FORTIFY = 6,
		WALL = FORTIFY,
		fortifications = FORTIFY,
		SCOUT = 7,
		HEAL = 8,
		HEAL_QUEUE = HEAL,
		HERO = 9,
		SELECTIVE_DEFENSE = 10,
		SelectiveDefense = SELECTIVE_DEFENSE,
		ECloseCityDefensePlayer = 11,
		TECHNOLOGY = 12,
		Technology = TECHNOLOGY,
		TECHNOLOGYTREE = TECHNOLOGY,
		RESEARCH_ITEM = 13,
		PORTAL_MATERIAL = 14
	}
}
