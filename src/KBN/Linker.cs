using System;
using UnityEngine;

namespace KBN
{
	// A link in a mail or notice: to a web page ("url:" destinations) or to a menu of the game.
	[Serializable]
	public class Linker : UIObject
	{
		public const string URL_PREFIX = "url:";

		[NonSerialized] private string destination = string.Empty;
		[NonSerialized] private bool isUrl;

		public string Destination
		{
			get { return destination; }
		}

		public bool IsUrl
		{
			get { return isUrl; }
		}

		public void setUrlLinker(string displayTxt, string url)
		{
			txt = displayTxt;
			destination = url;
			isUrl = true;
		}

		public void setInnerLinker(string displayTxt, string dest)
		{
			txt = displayTxt;
			destination = dest;
			isUrl = false;
		}

		public override int Draw()
		{
			if (!visible || string.IsNullOrEmpty(destination))
				return -1;
			if (GUI.Button(rect, txt, mystyle))
			{
				if (isUrl)
					Application.OpenURL(destination);
				else
					DefaultActionHandler(destination, null);
			}
			return -1;
		}

		// Follows a link: "url:<address>" opens the page, else the destination names a menu,
		// which opens with param.
		public static void DefaultActionHandler(string destination, string param)
		{
			if (string.IsNullOrEmpty(destination))
				return;
			if (destination.StartsWith(URL_PREFIX))
			{
				Application.OpenURL(destination.Substring(URL_PREFIX.Length));
				return;
			}
			MenuMgr.getInstance().PushMenu(destination, param, "trans_zoomComp");
		}
	}
}
