/*
 * Timeout state of the HeroExplore screen. Enter sets the explore controller to status 2 and plays
 * a sound. It then fades the NPC title, head, ball, name and message from visible to hidden over
 * one second, and the title's fade moves the screen to Wait.
 */
using System;
using UnityEngine;
using KBN;

[Serializable]
public class HeroExploreStatusTimeout : HeroExploreStatus
{		
	private HeroExplore main;
	private HeroExplore.HeroExploreControl control;
	private HeroExplore.HeroExploreArgument argument;
	
	public HeroExploreStatusTimeout(HeroExplore main, HeroExplore.HeroExploreControl control, HeroExplore.HeroExploreArgument argument)
	{
		this.main = main;
		this.control = control;
		this.argument = argument;
	}
	
	//--------------------------------------------------------------------------
	
	public override HeroExploreStatusType GetStatusType()
	{
		return HeroExploreStatusType.Timeout;
	}
	
	public override void Init()
	{
	}
	
	public override void Enter()
	{
		GameMain.instance().getHeroExploreController().ChangeStatus(2);
		// Only the title's fade carries the callback. The other fades share its one-second length,
		// so all of them finish as the state changes.
		main.Animation.AddAlphaAnimation(control.npcTitle, 1f, NextStatus, null, 1f, 0f);
		main.Animation.AddAlphaAnimation(control.npcHead, 1f, null, null, 1f, 0f);
		main.Animation.AddAlphaAnimation(control.npcBall, 1f, null, null, 1f, 0f);
		main.Animation.AddAlphaAnimation(control.npcName, 1f, null, null, 1f, 0f);
		main.Animation.AddAlphaAnimation(control.npcMessage, 1f, null, null, 1f, 0f);
		
		SoundMgr.instance().PlayEffect("kbn_hero_orbzap", "Audio/Hero/");
	}
	
	public override void Update()
	{
	}
	
	public override void Leave()
	{
		
	}
	
	public override void Draw()
	{
		control.npcTitle.Draw();
		control.npcHead.Draw();
		control.npcBall.Draw();
		control.npcName.Draw();
		control.npcMessage.Draw();
	}
	
	//-----------------------------
	
	private void NextStatus(object userData)
	{
		main.ChangeStatus(HeroExploreStatusType.Wait);
	}
	
}
