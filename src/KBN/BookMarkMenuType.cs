namespace KBN
{
	// The bookmark menu's filter tabs: all bookmarks, or only the favorite, friendly or hostile ones.
	public enum BookMarkMenuType
	{
		ALL,
		FAVORITE,
		FRIENDLY,
		HOSTILE
	}
}
