/*
 * Shows a one-page notice after a server merge. Init sets the fixed title, four notice lines with
 * icons and separators, and the OK button. OnPush puts the former server name, passed as the push
 * parameter, into the description. OK pops the menu.
 */
using System;
using UnityEngine;

[Serializable]
public class ServerMergeWelcomeMenu : PopMenu
{
	public Label l_Title;
	
	public Label l_Description;
	
	public Label l_bg;
	
	public Label l_notice1;
	
	public Label l_noticeIcon1;
	
	public Label l_Line1;

	public Label l_notice2;
	
	public Label l_noticeIcon2;
	
	public Label l_Line2;

	public Label l_notice3;
	
	public Label l_noticeIcon3;
	
	public Label l_Line3;

	public Label l_notice4;

	public Label l_noticeIcon4;

	public RectOffset frameOffset;

	public Button btnOK;

	private string m_strFromServerName;

	public ServerMergeWelcomeMenu()
	{
	}

	public override void Init()
	{
		base.Init();

		InitTextureComponent();
		InitTextString();

		btnOK.OnClick = new Action(OnOKClick);
	}

	public override void DrawItem()
	{
		l_Description.Draw();
		l_bg.Draw();
		l_notice1.Draw();
		l_noticeIcon1.Draw();
		l_Line1.Draw();
		l_notice2.Draw();
		l_noticeIcon2.Draw();
		l_Line2.Draw();
		l_notice3.Draw();
		l_noticeIcon3.Draw();
		l_Line3.Draw();
		l_notice4.Draw();
		l_noticeIcon4.Draw();
		btnOK.Draw();
	}

	public override void DrawLastItem()
	{
		l_Title.Draw();
	}

	public override void OnPush(object param)
	{
		// A non-string param or an empty name returns early, leaving the description text from
		// Init or from an earlier push.
		this.m_strFromServerName = param as string;

		if (string.IsNullOrEmpty(m_strFromServerName)) return;

		// The localized NewWorld.Notice_Desc text is a format string, and the server name fills
		// its first placeholder.
		l_Description.txt = string.Format(KBN.Datas.getArString("NewWorld.Notice_Desc"), m_strFromServerName);
	}

	private void InitTextureComponent()
	{
		l_Title.setBackground("level_up_bg", TextureType.DECORATION);
		l_bg.setBackground("square_black2", TextureType.DECORATION);
		// All four notice icons use the same texture, and the three lines sit between the four
		// notices.
		l_noticeIcon1.setBackground("icon_alliance_Fist", TextureType.ICON);
		l_noticeIcon2.setBackground("icon_alliance_Fist", TextureType.ICON);
		l_noticeIcon3.setBackground("icon_alliance_Fist", TextureType.ICON);
		l_noticeIcon4.setBackground("icon_alliance_Fist", TextureType.ICON);
		l_Line1.setBackground("between line_list_small", TextureType.DECORATION);
		l_Line2.setBackground("between line_list_small", TextureType.DECORATION);
		l_Line3.setBackground("between line_list_small", TextureType.DECORATION);
		btnOK.changeToBlueNew();
	}

	private void InitTextString()
	{
		l_Title.txt = KBN.Datas.getArString("NewWorld.Notice_Title");
		l_notice1.txt = KBN.Datas.getArString("NewWorld.Notice_Text1");
		l_notice2.txt = KBN.Datas.getArString("NewWorld.Notice_Text2");
		l_notice3.txt = KBN.Datas.getArString("NewWorld.Notice_Text3");
		l_notice4.txt = KBN.Datas.getArString("NewWorld.Notice_Text4");
		btnOK.txt = KBN.Datas.getArString("Common.OK_Button");
	}

	/// <summary>
	/// OK only closes the popup with PopMenu and changes no merge state.
	/// </summary>
	private void OnOKClick()
	{
		MenuMgr.getInstance().PopMenu(string.Empty);
	}

	public override void resetLayout()
	{
		ResetLayoutWithRectOffset(frameOffset);
	}
}
