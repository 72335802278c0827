/*
 * Shows a popup that asks the player to confirm merging with a chosen server. Init loads textures,
 * sets fixed texts, wires the button handlers and lays out the tiled background and frame. OnPush
 * fills the server labels from the passed detail object and stores it in m_Data. Confirm closes
 * the popup and sends the stored server's id to the merge manager; Cancel and Close only close it.
 */
using System;
using UnityEngine;

[Serializable]
public class ServerMergeConfirmMenu : PopMenu
{
	public Label l_Title;

	public Label l_Line;

	public Label l_bg;

	public Label l_circle;

	public Label l_light;

	public Label l_img;

	public Label l_ServerName;

	public Label l_Level;

	public Label l_Might;

	public Label l_CityCount;

	public Label l_ReturnGems;

	public Label l_Warning;

	public Button btnComfirm;

	public Button btnCancel;

	public Label titleBg;

	public SimpleLabel frameLabel;

	private Rect backGroundRect;

	/// <summary>
	/// Set by OnPush and read by OnConfirm to get the server id to request.
	/// </summary>
	private KBN.FromServerDetail m_Data;

	public ServerMergeConfirmMenu()
	{
		
	}

	public override void Init()
	{
		base.Init();
		l_Line.setBackground("between line", TextureType.DECORATION);
		l_bg.setBackground("report-cup-bg", TextureType.DECORATION);
		l_circle.tile = TextureMgr.instance().GetGearIcon("Round_CheckBox");
		l_light.setBackground("light_box", TextureType.DECORATION);
		l_img.mystyle.normal.background = TextureMgr.instance().loadBuildingTextureFromSprite("f1_0_1_1");
		btnComfirm.changeToBlueNew();
		btnCancel.changeToBlueNew();
		l_Title.txt = KBN.Datas.getArString("MergeServer.Confirm_Title");
		btnComfirm.txt = KBN.Datas.getArString("Common.Confirm");
		btnCancel.txt = KBN.Datas.getArString("Common.Cancel");
		btnComfirm.OnClick = new Action(OnConfirm);
		btnCancel.OnClick = new Action(OnClose);
		btnClose.OnClick = new Action(OnClose);
		TextureMgr textureMgr = TextureMgr.instance();
		Texture2D texture2D = textureMgr.LoadTexture("ui_paper_bottomSystem", TextureType.BACKGROUND);
		this.bgMiddleBodyPic = TileSprite.CreateTile(texture2D, "ui_paper_bottomSystem");
		// Number of background tiles needed to fill the height, truncated by the cast; for example
		// a height of 500 and a tile height of 100 give 485 / 100 + 1 = 5.85, so 5.
		this.repeatTimes = (int)((this.rect.height - 15) / this.bgMiddleBodyPic.rect.height + 1f);
		this.bgStartY = 31;
		this.backGroundRect = new Rect(5f, 5f, this.rect.width, this.rect.height - 10);
		this.frameLabel.Sys_Constructor();
		this.frameLabel.mystyle.border = new RectOffset(68, 68, 68, 68);
		frameLabel.useTile = true;
		TileSprite tileSprite = textureMgr.IconSpt();
		frameLabel.tile = tileSprite.GetTile("popup1_transparent");
		frameLabel.rect = frameSimpleLabel.rect;
		// Moves the frame down by bgStartY and shortens it by the same amount, so its bottom edge
		// stays where it was.
		this.frameLabel.rect.y = this.frameLabel.rect.y + (float)this.bgStartY;
		this.frameLabel.rect.height = this.frameLabel.rect.height - (float)this.bgStartY;

		this.frameSimpleLabel.useTile = false;
		this.btnClose.rect.y = 20f;
		this.btnClose.rect.x = 475f;
	}

	public override void OnPush(object param)
	{
		m_Data = param as KBN.FromServerDetail;

		// When the parameter is not a FromServerDetail, m_Data stays null and the labels keep
		// whatever text they had before.
		if (m_Data == null) return;

		l_ServerName.txt = m_Data.serverName;
		l_Level.txt = KBN.Datas.getArString("Common.Level") + ":" + m_Data.level;
		l_Might.txt = string.Format(KBN.Datas.getArString("MergeServer.ServerData_Might"), m_Data.might);
		l_CityCount.txt = string.Format(KBN.Datas.getArString("MergeServer.ServerData_City"), m_Data.cityCount);
		// The gem total comes from the player's own merge detail, not from the pushed server data.
		l_ReturnGems.txt = string.Format(KBN.Datas.getArString("MergeServer.ServerData_Gem"), KBN.MergeServerManager.getInstance().MyServerMergeDetail.GetTotalReturnGems());
		// The notice format gets the chosen server's name first, then the target server name.
		l_Warning.txt = string.Format(KBN.Datas.getArString("MergeServer.Confirm_Notice"), m_Data.serverName, KBN.MergeServerManager.getInstance().MyServerMergeDetail.TargetServerName);
	}

	public override int Draw()
	{
		base.Draw();
		return 0;
	}

	public override void DrawItem()
	{
		frameLabel.Draw();
		titleBg.Draw();
		l_Title.Draw();
		l_Line.Draw();
		l_bg.Draw();
		l_circle.Draw();
		l_light.Draw();
		l_img.Draw();
		l_ServerName.Draw();
		l_Level.Draw();
		l_Might.Draw();
		l_CityCount.Draw();
		l_ReturnGems.Draw();
		l_Warning.Draw();
		btnClose.Draw();
		btnComfirm.Draw();
		btnCancel.Draw();
	}

	public override void DrawBackground()
	{
		// Paints the background only during repaint events and skips layout and input passes.
		if (Event.current.type != EventType.Repaint)
		{
			return;
		}
		// Coordinates inside the group are relative to backGroundRect, which is inset by 5 at the
		// top left.
		GUI.BeginGroup(this.backGroundRect);
		this.DrawMiddleBg((int)(this.rect.width - 22f), 6);
		this.prot_drawFrameLine();
		GUI.EndGroup();
	}

	private void OnClose()
	{
		MenuMgr.getInstance().PopMenu(string.Empty);
	}

	private void OnConfirm()
	{
		// Closes the popup first, then sends the choice using the server id stored by OnPush.
		MenuMgr.getInstance().PopMenu(string.Empty);
		KBN.MergeServerManager.getInstance().RequestChoice(m_Data.serverId);
	}
}
