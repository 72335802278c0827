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
	}
}
