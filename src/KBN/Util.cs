namespace KBN
{
	// The handler shapes of server requests: the reply, and the error (message, code).
	public class Util
	{
		public delegate void HandlerStatus(HashObject result);
		public delegate void HandlerError(string errorMsg, string errorCode);
	}
}
