namespace KBN
{
	// Fired when the campaign map switches between its modes (PveController.PVE_TYPE_*).
	public class CampaignModeEventArgs : GameFramework.GameEventArgs
	{
		private int type;

		public CampaignModeEventArgs(int type)
		{
			this.type = type;
		}

		public override int Id
		{
			get { return EventId.CampaignModeChanged; }
		}

		public int Type
		{
			get { return type; }
		}
	}
}
