namespace KBN
{
	// A request's answer handler (UnityNet.reqWWW): called with the server's answer.
	public delegate void OnFinished(HashObject result);
}
