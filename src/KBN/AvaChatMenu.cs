using System;
using System.Reflection;

namespace KBN
{
	// The chat of the alliance-versus-alliance event: the chat menu, opened from the AvA map and
	// its reports, that MenuMgr keeps beside the ordinary chat. A chat of its own: ChatMenu's
	// instance (the chat that PlayerProfile's Whisper, Ignore and Report and the private sheet
	// work on) stays the ordinary chat, which MenuMgr inits before this one.
	[Serializable]
	public class AvaChatMenu : global::ChatMenu
	{
		public override void Init()
		{
			global::ChatMenu chat = global::ChatMenu.getInstance();
			base.Init();
			if (chat != null && chat != this)
			{
				typeof(global::ChatMenu).GetField("g_instance", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, chat);
			}
		}
	}
}
