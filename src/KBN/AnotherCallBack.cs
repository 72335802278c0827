namespace KBN
{
	// Called with the server's answer to a request (UnityNet okFunc).
	public delegate void AnotherCallBack(HashObject result);
}
