/*
 * Renders one row of a technology list. SetRowData takes a TechVO, looks up its requirements and
 * the academy's top level in the current city, then sets the lock icon, texts and tile. Draw
 * paints those widgets inside the row's rect. Clicks on the row or on btn_right send
 * "open_tech_content" with the bound TechVO to handlerDelegate, so SetRowData must run first.
 */
using UnityEngine;
using Boo.Lang;

[System.Serializable]
public class TechnologyItem : FullClickItem {
	public Label l_title, l_description, l_img;
	public Button btn_right;
	public SimpleLabel sl_lock;
	/// <summary>
	/// include Requirement var
	/// </summary>
	UnityScript.Lang.Array requirements;
	public SimpleButton area_Btn;
	
	public Label sepLine;
		
	TechVO tvo;
	
	public override void Init ()
	{
		base.Init();
		sl_lock.setBackground ("icon_lock", TextureType.ICON);
		// The separator texture is loaded only when none is set yet.
		if (sepLine.mystyle.normal.background == null)
			sepLine.mystyle.normal.background = TextureMgr.instance().LoadTexture("between line_list_small", TextureType.DECORATION);
	}
	
	// draw logic
	public override int Draw()
	{
		base.Draw();
		GUI.BeginGroup(rect);
		l_title.Draw();
		l_description.Draw();
		l_img.Draw();
		sl_lock.Draw();
		btn_right.Draw();
		sepLine.Draw();
		GUI.EndGroup();
		return 0;
	}	
	
	// bind data
	public override void SetRowData (object data)
	{
		tvo = data as TechVO;
		requirements = Research.instance().getTechnologyRequirements(tvo);
		int cityId = GameMain.instance().getCurCityId();
		int wallMaxlv = 0;
		wallMaxlv = Building.instance().getMaxLevelForType(KBN.BuildingType.ACADEMY, cityId);
		// The lock shows when requirements are unmet, instant requirements fail, and the level
		// isn't the cap: 10 for most techs, 11 for the techName.t6 tech.
		if(tvo.name != KBN.Datas.getArString("techName.t6"))
		{
			sl_lock.SetVisible(!tvo.req_ok && !Utility.instance().checkInstantRequire(requirements.ToBuiltin(typeof(Requirement))) && tvo.level != 10);
		}else
		{
			sl_lock.SetVisible(!tvo.req_ok && !Utility.instance().checkInstantRequire(requirements.ToBuiltin(typeof(Requirement))) && tvo.level != 11);	
		}
		
		
		
		// At level 10, the t6 tech replaces that result: it unlocks only when the academy's max
		// level is 11.
		if(tvo.name == KBN.Datas.getArString("techName.t6") && tvo.level == 10){
			sl_lock.SetVisible(!(wallMaxlv == 11));	
		}
		
		btnDefault.OnClick = onClick;
		btn_right.OnClick = new System.Action<object>(onClick);
		
		l_title.SetFont(FontSize.Tall, FontType.Bold);
		l_title.txt = tvo.name + " (" + KBN.Datas.getArString("Common.Lv") + tvo.level + ")";
		l_description.txt = tvo.description;
		l_img.useTile = true;
		l_img.tile = TextureMgr.instance().ResearchSpt().GetTile(tvo.texturePath);
	}
	
	// handler for item click
	protected override void onClick(object param)
	{
		if(handlerDelegate != null)
			handlerDelegate.handleItemAction("open_tech_content", tvo);
	}
	
	public override void SetScrollPos(int pos,int listHeight){
		if(l_img){
			// A row partly outside the list, e.g. rect.y 40 with pos 60, stops drawing its tile by
			// Graphics.
			if(rect.y - pos < 0 || rect.y + rect.height - pos > listHeight)
				l_img.drawTileByGraphics = false;
			else
				l_img.drawTileByGraphics = true;
		}	
	}
}
