using System;

namespace KBN
{
	// The chat of the alliance-versus-alliance event: the chat menu, opened from the AvA map and
	// its reports, that MenuMgr keeps beside the ordinary chat.
	[Serializable]
	public class AvaChatMenu : global::ChatMenu
	{
	}
}
