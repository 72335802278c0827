using System;
using UnityEngine;

namespace KBN
{
	// The chat input bar of the device (the on-screen keyboard line of the chat). MenuMgr
	// closes it when the menus go away.
	public static class KChatBarMgr
	{
		public static void closeChatBar()
		{
			if (InputText.getKeyBoard() != null)
			{
				InputText.getKeyBoard().active = false;
			}
		}
	}
}
