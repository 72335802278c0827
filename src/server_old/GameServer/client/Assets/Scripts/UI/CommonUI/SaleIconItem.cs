/*
 * Turns a Notice into a clickable sale entry; Init sets the tile, caption and click action, and
 * Draw stretches the button over icon and caption before drawing.
 */
using System;
using UnityEngine;

[System.Serializable]
public class SaleIconItem : FullClickItem
{
	public override void Init (object data)
	{
		base.Init ();
		line.SetVisible(false);
		Notice bdl = data as Notice;
		icon.useTile = true;
		icon.tile = TextureMgr.instance().ActivitySpt().GetTile(bdl.Image);
		btnDefault.mystyle.active.background = TextureMgr.instance().LoadTexture("a_0_square",TextureType.BACKGROUND);
        description.txt = bdl.Title;
		btnDefault.OnClick = new Action(() => {
			UnityNet.SendNoticeBI(bdl.SaleId);
			string prefix = "url:";
			// Destinations starting with url: open in the browser with $$USERID$$ filled in;
			// others go to Linker with the notice's parameter.
			if(bdl.Destination.StartsWith(prefix))
			{
				string url = bdl.Destination.Substring(prefix.Length);
				url = url.Replace("$$USERID$$",""+Datas.instance().tvuid());
				Application.OpenURL(url);
			}
			else
				Linker.DefaultActionHandler(bdl.Destination, bdl.Param);
        });
    }
	
	public override int Draw ()
	{
		if(!visible)return 0;
		// Bounding box of icon and caption: icon x 0–60 and caption 70–200 give width 200.
		btnDefault.rect.x = Math.Min(icon.rect.x,description.rect.x);
		btnDefault.rect.y = Math.Min(icon.rect.y,description.rect.y);
		btnDefault.rect.width = Math.Max(icon.rect.xMax,description.rect.xMax)-btnDefault.rect.x;
		btnDefault.rect.height = Math.Max(icon.rect.yMax,description.rect.yMax)-btnDefault.rect.y;
		base.Draw ();
		return -1;
	}

    public override void SetVisible(bool enable)
    {
        base.SetVisible(enable);

        icon.SetVisible(enable);
        description.SetVisible(enable);
        btnDefault.SetVisible(enable);
    }
}
