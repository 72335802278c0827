using UnityEngine;

namespace KBN
{
	// Keeps the on-screen keyboard a widget has opened (a chat balloon's text), so the widget can
	// ask each frame whether the player has finished typing.
	public class KBHook
	{
		private static KBHook singleton;

		private TouchScreenKeyboard keyboard;

		public static KBHook getInstance()
		{
			if (singleton == null)
				singleton = new KBHook();
			return singleton;
		}

		public void setKeyBoard(TouchScreenKeyboard k)
		{
			keyboard = k;
		}

		public bool isKeyBoardDone()
		{
			return keyboard != null && keyboard.done;
		}
	}
}
