namespace KBN
{
	// The state-popup entrances of the main chrome (offers, events): one per game session.
	public class StatePopupEntranceController
	{
		private static StatePopupEntranceController instance;

		public static StatePopupEntranceController Instance
		{
			get
			{
				if (instance == null)
				{
					instance = new StatePopupEntranceController();
				}
				return instance;
			}
		}

		public static void ClearInstance()
		{
			instance = null;
		}
	}
}
