using System;

namespace KBN
{
	// The chat of the alliance-versus-alliance event: the chat menu, opened from the AvA map and
	// its reports, that MenuMgr keeps beside the ordinary chat. A chat of its own: ChatMenu's
	// instance (the chat that PlayerProfile's Whisper, Ignore and Report and the private sheet
	// work on, and the input box's keyboard) is the chat inited last, so the ordinary chat, which
	// MenuMgr inits before this one, inits again after it.
	[Serializable]
	public class AvaChatMenu : global::ChatMenu
	{
		public override void Init()
		{
			base.Init();
			global::ChatMenu chat = MenuMgr.getInstance().getChatMenu();
			if (chat != null && chat != this)
			{
				chat.Init();
			}
		}
	}
}
