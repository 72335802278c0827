/*
 * Draws one notice row and makes the whole row a button. Clicking sends a BI event with the
 * notice's SaleId and pops the menu. It then either opens a url:-prefixed destination with
 * Application.OpenURL or hands the destination and Param to Linker.
 */
using System;
using Boo.Lang;
using UnityScript.Lang;
using UnityEngine;
using Boo.Lang.Runtime;

[Serializable]
public class NoticeItem : FullClickItem
{	
	public override void SetRowData(object data)
	{	
		var n = data as Notice;

		description.txt = n.Detail;
		icon.useTile = true;
		icon.tile = TextureMgr.instance().ActivitySpt().GetTile(n.Image);
		
		btnDefault.OnClick = () =>
		{
				UnityNet.SendNoticeBI(n.SaleId);
				MenuMgr.getInstance().PopMenu("");
				if(n.Destination.StartsWith("url:")) {
					var path = n.Destination.Substring("url:".Length);
					// E.g. url:page?u=$$USERID$$ becomes page?u= followed by the tvuid value.
					path = path.Replace("$$USERID$$", "" + Datas.instance().tvuid());
					Application.OpenURL(path);
				} else
					Linker.DefaultActionHandler(n.Destination, n.Param);
				
		};
	}
		
	public override int Draw()
	{
		base.Draw();
		// The group makes the icon and description rects relative to the row's rect.
		GUI.BeginGroup(rect);
		icon.Draw();		
		description.Draw();
		GUI.EndGroup();
		return -1;
	}
	
	public override void Init ()
	{
		base.Init();
		line.rect = new Rect(25,121,500,4);
	}
	
}
