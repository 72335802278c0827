/*
 * Handles a click on a rotating chat notice. It reports the notice's sale id, closes the current
 * menu, then either opens a "url:" destination in the browser or passes the destination to the
 * default link handler.
 */
using KBN;
using UnityEngine;

[System.Serializable]
public class ChatRotator : KBN.ChatRotator
{
	protected override void View(Notice notice) {
		// SendNoticeBI
		UnityNet.SendNoticeBI(notice.SaleId);

		// default : 
		KBN.MenuMgr.instance.PopMenu(string.Empty);

		// url or others
		if(notice.Destination.StartsWith("url:")) {
			var URL = notice.Destination.Substring("url:".Length);
			// The $$USERID$$ token is replaced in the URL's text, so every occurrence gets the
			// player's id.
			URL = URL.Replace("$$USERID$$", string.Empty + KBN.Datas.singleton.tvuid());
			Application.OpenURL(URL);
		} else {
			Linker.DefaultActionHandler(notice.Destination, notice.Param);
		}
	}
}
