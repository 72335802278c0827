/*
 * Shows a warning popup about a lost tournament tile, with a three-value message and a button that
 * closes the popup and opens the notice pad with its back button set to go home. Init loads the
 * textures, places the tile icon at fixed coordinates and fills the message with zeros. OnPush
 * replaces those zeros when it gets a string of three underscore-separated values. resetLayout
 * sizes the frame from m_frameRect, and DrawBackground paints the inner paper inside that rect
 * before drawing the frame over it.
 */
using System;
using Boo.Lang;
using UnityEngine;

[System.Serializable]
public class TournamentLostTileMenu : Menu 
{
	// background
	[SerializeField] private SimpleLabel m_dlgFrame;
	[SerializeField] private SimpleLabel m_dlgInterior;

	/// <summary>
	/// Serialized layout rect: resetLayout copies it into the frame, and DrawBackground uses it as
	/// the group for the interior.
	/// </summary>
	[SerializeField] private Rect m_frameRect;
	
	// button
	[SerializeField] private Button m_revengeBtn;
	
	// title
	[SerializeField] private Label m_title;
	[SerializeField] private Label m_brief;
	[SerializeField] private Label m_tileIcon;
	[SerializeField] private Label m_splitter;

	#region implemented abstract members of Menu
	
	public override void Init()
	{
		base.Init();
		
		m_dlgFrame.Sys_Constructor();
		// A 68-pixel border on each side keeps the frame's corners unscaled while the frame
		// stretches.
		m_dlgFrame.mystyle.border = new RectOffset(68, 68, 68, 68);
		// Textures load only when none is assigned, so a background set in the serialized data is
		// kept.
		if(m_dlgFrame.mystyle.normal.background == null)
			m_dlgFrame.mystyle.normal.background = TextureMgr.instance().LoadTexture("popup1_transparent", TextureType.DECORATION);//load pop up bg
		if(m_dlgInterior.mystyle.normal.background == null)
			m_dlgInterior.mystyle.normal.background = TextureMgr.instance().LoadTexture("ui_paper_bottom", TextureType.BACKGROUND);//load background texture
		
		m_splitter.setBackground("between line", TextureType.DECORATION);
		m_tileIcon.setBackground("tournament_1x1_act", TextureType.MAP17D3A_TILE);
		
		// On the background, there's a totally transparent area in the spritesheet that is unaccounted for.
		// This gives us the appropriate coords to draw at
		m_tileIcon.rect.x 		= 221;
		m_tileIcon.rect.y 		= 506;
		m_tileIcon.rect.width 	= 200;
		m_tileIcon.rect.height 	= 120;
		
		// close button
		btnClose.mystyle.normal.background = TextureMgr.instance().LoadTexture("button_popup1_close_normal", TextureType.BUTTON);
		btnClose.mystyle.active.background = TextureMgr.instance().LoadTexture("button_popup1_close_down", TextureType.BUTTON);
		btnClose.OnClick = new Action(onClickCloseButton);
		
		// report button
		m_revengeBtn.mystyle.normal.background = TextureMgr.instance().LoadTexture("button_60_blue_normalnew", TextureType.BUTTON);
		m_revengeBtn.mystyle.active.background = TextureMgr.instance().LoadTexture("button_60_blue_downnew", TextureType.BUTTON);
		m_revengeBtn.OnClick = new Action(onClickRevengeButton);
		
		m_title.txt 				= KBN.Datas.getArString("PVP.Report_Warning_Title");
		// Until OnPush gets valid data, the message shows 0 for all three values.
		m_brief.txt					= string.Format(KBN.Datas.getArString("PVP.Report_Warning_Notice"), "0", "0", "0");

		m_revengeBtn.txt = KBN.Datas.getArString("PVP.Report_Warning_ViewBtn");

		resetLayout();
	}
	
	public override void resetLayout()
	{
		//Background
		m_dlgFrame.rect.x = m_frameRect.x;
		m_dlgFrame.rect.y = m_frameRect.y;
		m_dlgFrame.rect.width = m_frameRect.width;
		// The frame is 3 pixels shorter than m_frameRect, so a height of 800 gives 797.
		m_dlgFrame.rect.height = m_frameRect.height - 3;
	}
	
	//GUI element를 그림
	public override void DrawItem()
	{
		// Forced to white on every draw.
		m_revengeBtn.mystyle.normal.textColor = new Color(1f, 1f, 1f);
		
		m_splitter.Draw();
		m_title.Draw();
		m_brief.Draw();
		m_tileIcon.Draw();
		m_revengeBtn.Draw();
		btnClose.Draw();
	}
	
	public override void DrawBackground()
	{
		// Inside the group, coordinates are relative to m_frameRect, so the interior sits 13
		// pixels in on every side; a 600x800 frame gives a 574x774 interior at (13,13).
		GUI.BeginGroup(m_frameRect);
		
		// highlight background
		m_dlgInterior.rect = new Rect(13, 13, m_frameRect.width - 26, m_frameRect.height - 26);
		m_dlgInterior.Draw();
		
		// The frame is drawn after the group closes, in outer coordinates and on top of the
		// interior.
		GUI.EndGroup();
		
		// background
		m_dlgFrame.Draw();
	}
	
	public override void Update()
	{
	
	}

	/// <summary>
	/// Expects a string like "a_b_c"; any other token count leaves the zero-filled message from
	/// Init.
	/// </summary>
	public override void OnPush(object param)
	{
		if( param != null )
		{
			const string splitKey = "_";
			
			string data = (param as string);
			// splitKey[0] is the underscore character, which is the form Split takes here.
			string[] tokens = data.Split(splitKey[0]);

			if( tokens.Length == 3 )
			{
				// description
				m_brief.txt = string.Format(KBN.Datas.getArString("PVP.Report_Warning_Notice"), tokens[0], tokens[1], tokens[2]);
			}
		}
	}
	
	public override void OnPopOver()
	{
		base.OnPopOver();
	}
	
	#endregion
	
	/// <summary>
	/// Closes this popup first, then sets the notice pad's back button to go home before opening
	/// the notice pad.
	/// </summary>
	private void onClickRevengeButton()
	{
		close();

		// 월드 맵으로 이동하는 등록팝업
		NoticePadMenu.backButtonMotifIsHome = true;
		PvPToumamentInfoData.instance().PopUpNoticePad(2);
	}

	private void onClickCloseButton()
	{
		close();
	}
}
