namespace KBN
{
	// Called with the server's answer to a mail action.
	public delegate void ResultCallback(HashObject result);
}
