namespace KBN
{
	// Called when a request to the server fails.
	public delegate void DelegateErrorNet(string errorMsg, string errorCode);
}
