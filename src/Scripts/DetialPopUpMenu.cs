/*
 * Shows a description popup: Init binds the scroll list to its item template, restyles the close
 * button, sets the title and description text, and fills the list with one help string. Update,
 * DrawItem and OnPopOver pass on to that list, so Init must run first.
 */
using System;

using Boo.Lang;
using KBN;
using UnityEngine;

[Serializable]
public class DetialPopUpMenu : PopMenu
{
	public Label desc;
	public ScrollList toumamentInfoDescList;
	public ToumamentInfoDescItem toumamentInfoDescTemplate;

	
	public override void Init()
	{
		base.Init();
		// The list is bound to its row template here, before SetData below gives it rows to build.
		toumamentInfoDescList.Init(toumamentInfoDescTemplate);
		this.btnClose.txt = string.Empty;
		this.btnClose.mystyle.normal.background = TextureMgr.instance().LoadTexture("button_popup1_close_normal",TextureType.BUTTON);
		this.btnClose.mystyle.active.background = TextureMgr.instance().LoadTexture("button_popup1_close_down",TextureType.BUTTON);
		this.title.txt = KBN.Datas.getArString("Desc");
		// The list gets a one-element array holding just the help text.
		UnityScript.Lang.Array rewardsShow = new UnityScript.Lang.Array();
		rewardsShow.Add(KBN.Datas.getArString("IngameHelp.PVP_Text")as string);
		
		toumamentInfoDescList.SetData(rewardsShow);
		this.desc.txt=KBN.Datas.getArString("Event.AllianceTournament_Information_Desc") as string;
	}
	
	
	public override void Update()
	{
		base.Update();
		toumamentInfoDescList.Update();
	}

	public override void OnPush (object param)
	{
		base.OnPush (param);
	}

	public override void OnPopOver()
	{
		base.OnPopOver();
		// Emptying the list when the popup is popped means its rows are rebuilt on the next Init.
		this.toumamentInfoDescList.Clear();
	}

	public override void DrawItem()
	{
		base.DrawItem();
		this.toumamentInfoDescList.Draw();
	}
}
