namespace KBN
{
	// The ids of the game events fired through Game.Event.
	public static class EventId
	{
		public const int CampaignModeChanged = 1;
		public const int AvaStatusChanged = 2;
		public const int AssetCheckFailure = 3;
		public const int AssetDownloadFailure = 4;
	}
}
