using System;
using UnityEngine;

namespace KBN
{
	// A text link: an address (http...) opens in the browser; an inner link (a name in the game)
	// is handed to OnClick as its click parameter.
	[Serializable]
	public class LinkButton : Button
	{
		public string link;

		public void setInnerLinker(string text, string linkName)
		{
			txt = text;
			link = linkName;
			clickParam = linkName;
			mystyle.normal.textColor = FontMgr.GetColorFromTextColorEnum(FontColor.Blue_Link);
		}

		public override int Click()
		{
			if (disabled)
			{
				return 0;
			}
			if (!string.IsNullOrEmpty(link) && (link.StartsWith("http://") || link.StartsWith("https://")))
			{
				Application.OpenURL(link);
				return 1;
			}
			return base.Click();
		}
	}
}
