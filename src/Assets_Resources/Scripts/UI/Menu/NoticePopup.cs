/*
 * Popup that lists notices in a ScrollList built from NoticeItem rows. OnPush fetches the current
 * list from ChatNotices each time the popup opens, OnPopOver clears it, and Update forwards to the
 * list. The close button sends notice BI event 2 before popping.
 */
using System;
using UnityEngine;
using Boo.Lang;
using KBN;

[Serializable]
public class NoticePopup : PopMenu {

	public ScrollList 		chatNotices;
	public NoticeItem 		itemTemplate;
	public Label 			lineup;
	public Label 			linedown;
		
	public override void Init ()
	{
		base.Init();
		chatNotices.Init(itemTemplate);
		title.txt = Datas.getArString("Common.Notice");
		lineup.setBackground("between line", TextureType.DECORATION);
		linedown.setBackground("between line", TextureType.DECORATION);
		btnClose.OnClick = () => {
			UnityNet.SendNoticeBI(2);
			MenuMgr.getInstance().PopMenu("");
		};		
	}
	
	public override void Update ()
	{		
		base.Update();
		chatNotices.Update();
	}
	
	public override void OnPush (object param)
	{
		base.OnPush(param);
		SetListData();
	}
	
	public override void OnPopOver ()
	{
		chatNotices.Clear();
	}
	
	public override void SetListData()
	{
        // The list is read fresh on every push, so notices that arrive while the popup is closed
        // appear the next time it opens.
        System.Collections.Generic.List<Notice> lst = ChatNotices.instance().GetNoticesList();
		chatNotices.SetData(lst);
	}
	
	
	public override void DrawItem ()
	{
		lineup.Draw();
		chatNotices.Draw();
		linedown.Draw();
	}
	

}
