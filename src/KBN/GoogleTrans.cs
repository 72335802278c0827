using System;
using UnityEngine;

namespace KBN
{
	// Translates chat and mail text into the player's language through the game server
	// (translate.php); when that fails the callback gets (false, "", the original text).
	public class GoogleTrans
	{
		private static GoogleTrans singleton;

		public static GoogleTrans instance()
		{
			if (singleton == null)
				singleton = new GoogleTrans();
			return singleton;
		}

		public void Trans(string text, Action<bool, string, string> callback)
		{
			WWWForm form = new WWWForm();
			form.AddField("text", text == null ? string.Empty : text);
			form.AddField("lang", Datas.instance().getGameLanguageAb().ToString());
			UnityNet.shortRequest("translate.php", form, new Action<HashObject>(delegate(HashObject result)
			{
				if (callback != null)
					callback(true, _Global.GetString(result["lang"]), _Global.GetString(result["text"]));
			}), new Action<string, string>(delegate(string msg, string code)
			{
				if (callback != null)
					callback(false, string.Empty, text);
			}));
		}
	}
}
