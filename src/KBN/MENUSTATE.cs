using System;

namespace KBN
{
	// States of the menu stack (MenuMgr) and of the error dialog (ErrorMgr).
	[Serializable]
	public enum MENUSTATE
	{
		IDLE,
		RUNING,
		SWITCH,
		FADEOUT,
		TO_BE_POP,
		EXPAND,
		SHRINK,
		ACTIVE
	}
}
