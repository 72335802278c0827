/*
 * Detail panel pushed by the alliances tab: Init readies the detail view and header with localized
 * text, and the empty DrawBackGround draws no background.
 */
using UnityEngine;
using System;

[Serializable]
public class AllianceDetailCon2: ComposedUIObj
{
	public NavigatorHead nav_head;
	public AllianceDetail detail;
	public Button btn_send;
	public Label l_bottom;
	
	public override void Init ()
	{
		detail.Init();
		nav_head.Init();
		nav_head.titleTxt = KBN.Datas.getArString("Common.Details");
		btn_send.txt = KBN.Datas.getArString("Alliance.MessageLeader");
		nav_head.updateBackButton();
	}
	
	public override int Draw ()
	{
		base.Draw();
		return 0;
	}
	
	public override void DrawBackGround ()
	{
	}
}
