using System;

namespace KBN
{
	// What an in-game help page is about: its kind ("building", ...), the key within the kind
	// (e.g. the building type id) and the title to show.
	[Serializable]
	public class InGameHelpSetting
	{
		public string type = "";
		public string key = "";
		public string name = "";
		// The look of the help menu head's back button (MenuHead.BACK_BUTTON_MOTIF_*); < 0 leaves it.
		public int menuHeadBtnType = -1;
	}
}
