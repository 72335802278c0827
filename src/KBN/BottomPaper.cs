using System;
using UnityEngine;

namespace KBN
{
	// The paper sheet that a page of a menu lies on (the alliance menu's "create alliance" page):
	// the paper texture tiled over its rect, drawn under the page's widgets.
	[Serializable]
	public class BottomPaper : UIObject
	{
		public string paperTexture = "ui_paper_bottomSystem";

		public override void Init()
		{
			base.Init();
			mystyle.normal.background = TextureMgr.instance().LoadTexture(paperTexture, TextureType.BACKGROUND);
		}

		public override int Draw()
		{
			if (!visible)
				return -1;
			Color oldColor = prot_beginAlpha();
			GUI.Label(rect, string.Empty, mystyle);
			prot_endAlpha(oldColor);
			return 0;
		}
	}
}
