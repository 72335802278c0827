namespace KBN
{
	// Names shared with the game server: the key of an error answer's text and the error texts
	// that the client tells apart.
	public class ShareDefine
	{
		public const string Key_Error = "msg";
		public const string E_NotEnoughAuthority = "NotEnoughAuthority";
	}
}
