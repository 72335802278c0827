namespace KBN
{
	// The mail boxes that Message keeps.
	public enum MessageCacheType
	{
		inbox = 0,
		sysInbox = 1,
		outbox = 2,
		report = 3,
		avaReport = 4
	}
}
