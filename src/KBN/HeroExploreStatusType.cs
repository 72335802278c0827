namespace KBN
{
	// The steps of the hero exploration screen (HeroExplore): Teach and Help the first time, Wait while
	// the server starts the exploration, ShowFirst/ShowNext/ShowLast while the rewards fly in, Normal
	// while the player explores, Timeout when the exploration has run out.
	public enum HeroExploreStatusType
	{
		Teach,
		Help,
		Wait,
		ShowFirst,
		ShowNext,
		ShowLast,
		Normal,
		Timeout
	}
}
