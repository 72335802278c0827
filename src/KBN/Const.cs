namespace KBN
{
	// Names of the notifications that menus send each other (MenuMgr.sendNotification).
	public class Const
	{
		public class Notice
		{
			/// <summary>
			/// Receivers compare against this value, so changing it changes what matches.
			/// </summary>
			public const string OPEN_MSGPOPUP = "open_msgpopup";
		}
	}
}
