/*
 * Pop-up shown between alliance boss layers that closes itself after closeTime seconds. OnPush
 * resets the timer and takes an optional callback from the Hashtable key "overFunction". It shows
 * the clearance text when the controller reports the last layer with boss HP at or below zero, and
 * the next-layer text otherwise. Update adds up frame time and pops the menu when the limit is
 * reached, and OnPopOver then runs the callback.
 */
using System;
using System.Collections;
using System.Runtime.CompilerServices;
using UnityEngine;
using KBN;

[Serializable]
public class AllianceBossChangeMenu : PopMenu
{
	[SerializeField]
	private SimpleLabel headImg;
	[SerializeField]
	private SimpleLabel title1;
	[SerializeField]
	private SimpleLabel congratulations;
	[SerializeField]
	private SimpleLabel tipsDesc;

	[SerializeField]
	private int closeTime;
	private float curTime;

	[SerializeField]
	private RectOffset frameOffset;

	private Action overFunc;

	public AllianceBossChangeMenu()
	{
	}

	public override void Init()
	{
		base.Init ();

		// A texture is loaded only when the serialized style has none, so a background already set
		// on the style is kept.
		if (headImg.mystyle.normal.background == null)
			headImg.mystyle.normal.background = TextureMgr.instance ().LoadTexture ("hiddenbossname", TextureType.DECORATION);
		if (congratulations.mystyle.normal.background == null)
			congratulations.mystyle.normal.background = TextureMgr.instance ().LoadTexture ("Brown_Gradients2", TextureType.DECORATION);
		congratulations.txt = KBN.Datas.getArString ("Dungeon.NextLevel_SubTitle");
		overFunc = null;
	}

	public override void OnPush (object param)
	{
		base.OnPush (param);
		curTime = 0;

		if (param != null) 
		{
			Hashtable hash = param as Hashtable;
			overFunc = hash["overFunction"] as Action;
		}

		if (AllianceBossController.instance().IsLast() && AllianceBossController.instance().curBossHp <= 0) 
		{
			title1.txt = KBN.Datas.getArString ("Dungeon.Clearance_Title");
			tipsDesc.txt = KBN.Datas.getArString ("Dungeon.Clearance_Desc");
		}
		else
		{
			// The layer shown is one past curLayer, so a curLayer of 3 puts 4 into both the title
			// and the description.
			title1.txt = string.Format(KBN.Datas.getArString ("Dungeon.NextLevel_Title"),AllianceBossController.instance().curLayer + 1);
			tipsDesc.txt = string.Format(KBN.Datas.getArString ("Dungeon.NextLevel_Desc"),AllianceBossController.instance().curLayer + 1);
		}
	}

	public override void DrawItem()
	{
		tipsDesc.Draw();
	}
	
	public override void DrawLastItem()
	{
		headImg.Draw ();
		title1.Draw ();
		congratulations.Draw ();
	}

	public override void Update()
	{
		curTime += Time.deltaTime;

		// curTime starts at zero in OnPush and grows by Time.deltaTime. With closeTime 3, the menu
		// pops on the first frame at or after three seconds.
		if (curTime >= closeTime) 
		{
			MenuMgr.getInstance().PopMenu("AllianceBossChangeMenu");
		}
	}

	public override void resetLayout ()
	{
		ResetLayoutWithRectOffset (frameOffset);
	}

	public override void OnPopOver ()
	{
		if (overFunc != null) 
		{
			overFunc();
		}
	}
}
