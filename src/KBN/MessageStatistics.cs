namespace KBN
{
	// Counts of the mail boxes and the newest ids the client holds (sent with updateSeed.php).
	public class MessageStatistics
	{
		public int InboxMaxId;
		public int OutboxMaxId;
		public int ReportMaxId;
		public int AvaReportMaxId;
		public int AllInboxCount;
		public int AllOutBoxCount;
		public int AllSysMailCount;
		public int UnReadInobxCount;
		public int UnreadSysMailCount;

		// The unread mails of both inboxes.
		public int UnreadCount
		{
			get { return UnReadInobxCount + UnreadSysMailCount; }
		}
	}
}
