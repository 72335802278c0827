namespace KBN
{
	// The local notifications the game schedules (queue ends, march arrivals) as the text the push
	// plug-in takes: one "seconds|message" line each.
	public class PushNotification
	{
		private static PushNotification instance;

		private System.Collections.Generic.List<string> notices = new System.Collections.Generic.List<string>();

		public static PushNotification getInstance()
		{
			if (instance == null)
			{
				instance = new PushNotification();
			}
			return instance;
		}

		public void clear()
		{
			notices.Clear();
		}

		public string noticesStr
		{
			get
			{
				return string.Join("\n", notices.ToArray());
			}
		}
	}
}
