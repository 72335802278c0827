namespace KBN
{
	// Called with the server's answer to a request.
	public delegate void DelegateString(HashObject result);
}
