/*
 * Confirmation dialog for ending a hero explore. OK pops the menu registered as "HeroExplore"
 * rather than this dialog, while Cancel pops only this dialog itself.
 */
using System;
using UnityEngine;

[Serializable]
public class HeroExploreEnd : PopMenu
{		
	[SerializeField] private Label head = null;
	[SerializeField] private Label message = null;
	[SerializeField] private Button ok = null;
	[SerializeField] private Button cancel = null;
	
	public override void Init()
	{
		base.Init();
		message.txt = KBN.Datas.getArString("HeroHouse.Explore_Warning");
		ok.txt = KBN.Datas.getArString("HeroHouse.EndExploreButton");
		cancel.txt = KBN.Datas.getArString("Common.Cancel_Button");
		ok.changeToRedNew();
		cancel.changeToBlueNew();
		head.tile = TextureMgr.instance().GetHeroSpt().GetTile("ui_hero_ex_merlinend");
		
		ok.OnClick = new Action<object>(OnOKClick);
		cancel.OnClick = new Action<object>(OnCancelClick);
	}
	
	public override void Update()
	{
		base.Update();
	}
	
	public override void DrawItem()
	{
		head.Draw();
		message.Draw();
		ok.Draw();
		cancel.Draw();
	}
	
	public override void OnPush(object param)
	{
		base.OnPush(param);
	}
	
	public override void OnPushOver()
	{
		base.OnPushOver();
	}
	
	public override void OnPop()
	{
		base.OnPop();
	}
	
	public override void OnPopOver()
	{
		base.OnPopOver();
	}
	
	//--------------------------------------------------------------------------
	
	private void OnOKClick(object param)
	{
		// Closes the explore screen by name; this dialog is not popped here by its own name.
		MenuMgr.getInstance().PopMenu("HeroExplore");
	}
	
	private void OnCancelClick(object param)
	{
		// Only this dialog is removed; the menu beneath it is left as it was.
		MenuMgr.getInstance().PopMenu("HeroExploreEnd");
	}
	
	//-----------------------------
	
}
