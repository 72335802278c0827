using System;
using System.Collections;

namespace KBN
{
	// State flags of the start and of data/strings reloads.
	public class Flags
	{
		private static Flags singleton;

		// the start: strings, game data and the mystery chest config are ready (a strings download
		// clears GM_STR_LOADED until it is done; the game data is loaded once at the start)
		public bool GM_STR_LOADED = true;
		public bool GM_DATA_LOADED;
		public bool MYSTRY_CHEST_CONFIG;

		// a reload of data and strings during the game
		public bool D_ALL_RELOAD;
		public bool D_DATA_LOADED;
		public bool D_STR_LOADED;
		public HashObject D_UPDATE_MESSAGE_WAIT;

		// the reloaded files ask for a restart
		public bool NeedRestartForData;
		public bool NeedRestartForStrings;

		// files written to the local cache (name -> true)
		private Hashtable values = new Hashtable();

		public static Flags instance()
		{
			if (singleton == null)
			{
				singleton = new Flags();
				// a restarted game waits for its strings and data again, as at the app's start
				if (GameMain.instance() != null)
				{
					GameMain.instance().resgisterRestartFunc(new Action(delegate
					{
						singleton = null;
					}));
				}
			}
			return singleton;
		}

		public bool GetRestartGameFlag()
		{
			return NeedRestartForData || NeedRestartForStrings;
		}

		public void SetValue(string key, bool value)
		{
			values[key] = value;
		}
	}
}
