namespace KBN
{
	// The AVA tiles the player holds and shares with the alliance (AVA seed "ownTiles").
	public class AvaTileShare
	{
		private AvaManager manager;

		public AvaTileShare(AvaManager manager)
		{
			this.manager = manager;
		}

		public int OwnTotalDataCount
		{
			get
			{
				HashObject data = manager.Seed.Data;
				return _Global.GetObjectValues(data == null ? null : data["ownTiles"]).Length;
			}
		}
	}
}
