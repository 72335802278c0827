namespace KBN
{
	// A leaf of a HashObject read as a number / a flag (as _Global.INT32 / _Global.GetBoolean read
	// it); extension methods, so that a missing key (null) reads as 0 / false, as the callers rely on
	// (StoryMenu reads "levelID", which the boss menu's story does not give).
	public static class HashObjectExtension
	{
		public static int _Int32(this HashObject h)
		{
			return _Global.INT32(h);
		}

		public static bool _GetBoolean(this HashObject h)
		{
			return _Global.GetBoolean(h);
		}
	}
}
