/*
 * Holds the alliance languages read from the game data and looks them up by id.
 */
using System.Collections.Generic;

namespace KBN
{
	// The alliance languages (section "allianceLanguage"): "<id>" -> { name, flagicon }; the name
	// is a strings key.
	public class GDS_Alliancelanguage
	{
		private List<AllianceLanguage> items = new List<AllianceLanguage>();

		public virtual void Load(HashObject section)
		{
			// Each Load replaces the whole list. Names are resolved through Datas.getArString
			// here, so the strings must be loaded first, and a later strings reload does not
			// change them.
			items = new List<AllianceLanguage>();
			string[] keys = _Global.GetObjectKeys(section);
			for (int i = 0; i < keys.Length; i++)
			{
				HashObject node = section[keys[i].ToString()];
				AllianceLanguage lang = new AllianceLanguage();
				lang.LanguageId = _Global.INT32(keys[i]);
				lang.LanguageName = Datas.getArString(_Global.GetString(node["name"]));
				lang.flagicon = _Global.GetString(node["flagicon"]);
				items.Add(lang);
			}
		}

		public AllianceLanguage GetItemById(int languageId)
		{
			for (int i = 0; i < items.Count; i++)
			{
				// A linear search: the first entry with the id wins, and an unknown id gives null.
				if (items[i].LanguageId == languageId)
				{
					return items[i];
				}
			}
			return null;
		}

		public UnityScript.Lang.Array GetItems()
		{
			UnityScript.Lang.Array list = new UnityScript.Lang.Array();
			for (int i = 0; i < items.Count; i++)
			{
				list.Add(items[i]);
			}
			return list;
		}
	}
}
