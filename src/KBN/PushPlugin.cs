namespace KBN
{
	// The device's push service: local notifications scheduled when the app goes to the background.
	public class PushPlugin
	{
		private static PushPlugin instance;

		private string scheduled = string.Empty;

		public static PushPlugin getInstance()
		{
			if (instance == null)
			{
				instance = new PushPlugin();
			}
			return instance;
		}

		public void ActivatePushNotification(string notices)
		{
			scheduled = notices == null ? string.Empty : notices;
			_Global.Log("[PushPlugin] scheduled: " + scheduled.Replace("\n", "; "));
		}

		public void ClearLocalNotification()
		{
			scheduled = string.Empty;
		}
	}
}
