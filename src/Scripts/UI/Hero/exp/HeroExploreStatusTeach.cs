/*
 * Tutorial state of the HeroExplore screen that pages through NPC messages on click. Enter records
 * a flag in PlayerPrefs, resets the step and starts the arrow bouncing. Update advances one step
 * per click once the message is fully shown, fading the message out and back in with the next
 * text. After argument.npcSpeakCount steps it switches to Help.
 */
using System;
using UnityEngine;
using KBN;

[Serializable]
public class HeroExploreStatusTeach : HeroExploreStatus
{		
	private HeroExplore main;
	private HeroExplore.HeroExploreControl control;
	private HeroExplore.HeroExploreArgument argument;
	private int step;
	
	public HeroExploreStatusTeach(HeroExplore main, HeroExplore.HeroExploreControl control, HeroExplore.HeroExploreArgument argument)
	{
		this.main = main;
		this.control = control;
		this.argument = argument;
	}
	
	//--------------------------------------------------------------------------
	
	public override HeroExploreStatusType GetStatusType()
	{
		return HeroExploreStatusType.Teach;
	}
	
	public override void Init()
	{
	}
	
	public override void Enter()
	{
		// The flag is stored on entering, before any message has been read.
		PlayerPrefs.SetInt("HERO_EXPLORE_OPENED", 1);
		step = 0;
		MoveArrow(0);
	}
	
	public override void Update()
	{
		// Requiring near-full alpha ignores clicks while a message is fading, so one click cannot
		// skip several messages.
		if(control.npcMessage.alpha > 0.99f && Input.GetMouseButtonDown(0))
		{
			step++;
			
			if (step < argument.npcSpeakCount)
			{
				main.Animation.AddAlphaAnimation(control.npcMessage, 0.2f, ChangeMessage, null, 1f, 0f);
				main.Animation.AddAlphaAnimation(control.npcMessageArrow, 0.2f, null, null, 1f, 0f);
			}
			else
			{
				main.ChangeStatus(HeroExploreStatusType.Help);
			}
		}
	}
	
	public override void Leave()
	{
	}
	
	public override void Draw()
	{
		control.npcTitle.Draw();
		control.gameProgress.Draw();
		control.gameProgressText.Draw();
		control.blackPanel.Draw();
		control.npcHead.Draw();
		control.npcBall.Draw();
		control.npcName.Draw();
		control.npcMessage.Draw();
		control.npcMessageArrow.Draw();
	}
	
	//--------------------------------------------------------------------------
	
	private void ChangeMessage()
	{
		// Keys count from 1, so step 1 loads "HeroHouse.Explore_Merlin_Text2".
		control.npcMessage.txt = KBN.Datas.getArString(string.Format("HeroHouse.Explore_Merlin_Text{0}", step + 1));
		main.Animation.AddAlphaAnimation(control.npcMessage, 0.2f, null,  null, 0f, 1f);
		main.Animation.AddAlphaAnimation(control.npcMessageArrow, 0.2f, null, null, 0f, 1f);
	}
	
	private void MoveArrow(object userData)
	{
		// Ping-pong: state 0 moves the arrow from arrowFromPos to arrowToPos and calls back with
		// 1, and state 1 moves it back and calls back with 0. It keeps going for as long as the
		// animation system calls it.
		int state = KBN._Global.INT32(userData);
		
		if (state == 0)
		{
			main.Animation.AddMoveAnimation(control.npcMessageArrow, argument.arrowSpeed, MoveArrow, 1, argument.arrowFromPos, argument.arrowToPos);
		}
		else
		{
			main.Animation.AddMoveAnimation(control.npcMessageArrow, argument.arrowSpeed, MoveArrow, 0, argument.arrowToPos, argument.arrowFromPos);
		}
	}
}
