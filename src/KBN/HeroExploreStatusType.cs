namespace KBN
{
	// The steps of the hero exploration screen (HeroExplore): Teach and Help the first time, Game while
	// the player rubs the orb, Timeout when its time has run out, Wait while the server starts the
	// exploration, ShowFirst/ShowNext/ShowLast while the rewards fly in, Normal
	// while the player explores.
	public enum HeroExploreStatusType
	{
		Teach,
		Help,
		Wait,
		ShowFirst,
		ShowNext,
		ShowLast,
		Normal,
		Timeout,
		Game
	}
}
