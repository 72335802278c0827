/*
 * Shows a popup that reports a tournament tile occupation and lists the bonuses earned from it.
 * Init loads textures, texts and button handlers, then calls resetLayout, which sizes the frame
 * and computes how many times the wood margin strip repeats; DrawBackground uses that count every
 * frame. OnPush parses an underscore-separated string into the notice text, coordinates, building
 * name and bonus pairs, and fills the scroll list, which OnPopOver clears again. The report button
 * closes this popup and opens EmailMenu with OpenReport set.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class TournamentBonusMenu : Menu 
{
	/// <summary>
	/// Height in pixels of one tile of the margin texture; resetLayout divides the frame height by
	/// it.
	/// </summary>
	static float UI_BG_WOOD_WEN_HEIGHT = 20.0f;

	[SerializeField] private Label m_title;
	[SerializeField] private Label m_splitter;
	[SerializeField] private Label m_buildingName;
	[SerializeField] private Label m_flag;
	[SerializeField] private Label m_coordinate;
	[SerializeField] private Label m_bonusBrief;
	[SerializeField] private Label m_bonusBriefBG;
	[SerializeField] private Label m_rewardTitle;
	[SerializeField] private ScrollList m_bonusScrollList;
	[SerializeField] private Button m_viewBattleFieldButton;

	// background
	[SerializeField] private SimpleLabel m_dlgFrame;
	[SerializeField] private SimpleLabel m_dlgInterior;
	[SerializeField] private SimpleLabel m_dlgLeftTop;
	[SerializeField] private SimpleLabel m_dlgRightTop;
	[SerializeField] private SimpleLabel m_dlgLeftBottom;
	[SerializeField] private SimpleLabel m_dlgRightBottom;
	[SerializeField] private Rect m_frameRect;

	[SerializeField] private TournamentBonusListItem m_bonusListItemTemplate;
	
	#region implemented abstract members of Menu

	public override void Init()
	{
		base.Init();
		m_bonusScrollList.Init();

		//Background
		m_dlgFrame.Sys_Constructor();
		// GUIStyle border keeps 68 pixels on each side of the frame texture unstretched when the
		// rect is resized.
		m_dlgFrame.mystyle.border = new RectOffset(68, 68, 68, 68);
		// Loads a texture only when none was assigned in the inspector.
		if(m_dlgFrame.mystyle.normal.background == null)
			m_dlgFrame.mystyle.normal.background = TextureMgr.instance().LoadTexture("popup1_transparent", TextureType.DECORATION);//load pop up bg
		if(m_dlgInterior.mystyle.normal.background == null)
			m_dlgInterior.mystyle.normal.background = TextureMgr.instance().LoadTexture("ui_paper_bottom", TextureType.BACKGROUND);//load background texture
		m_bonusBriefBG.setBackground("Brown_Gradients2", TextureType.DECORATION);
		
		// close button
		btnClose.mystyle.normal.background = TextureMgr.instance().LoadTexture("button_popup1_close_normal", TextureType.BUTTON);
		btnClose.mystyle.active.background = TextureMgr.instance().LoadTexture("button_popup1_close_down", TextureType.BUTTON);
		btnClose.OnClick = new Action(onClickCloseButton);
		
		// report button
		m_viewBattleFieldButton.mystyle.normal.background = TextureMgr.instance().LoadTexture("button_60_blue_normalnew", TextureType.BUTTON);
		m_viewBattleFieldButton.mystyle.active.background = TextureMgr.instance().LoadTexture("button_60_blue_downnew", TextureType.BUTTON);
		m_viewBattleFieldButton.OnClick = new Action(onClickViewBattleFieldButton);
		
		marginT = TextureMgr.instance().LoadTexture("ui_bg_wood_wen", TextureType.DECORATION);
		m_splitter.setBackground("between line", TextureType.DECORATION);
		m_bonusScrollList.Init(m_bonusListItemTemplate);
		
		m_title.txt 		= KBN.Datas.getArString("PVP.Report_succeed_Title");
		// Shows 0 and 0 until OnPush formats the notice with the pushed values.
		m_bonusBrief.txt	= string.Format(KBN.Datas.getArString("PVP.Report_succeed_Notice"), 0, 0);
		m_rewardTitle.txt 	= KBN.Datas.getArString("Common.Rewards");
		m_viewBattleFieldButton.txt = KBN.Datas.getArString("PVP.Report_View");

		resetLayout();
	}

	public override void resetLayout()
	{
		// Truncates to whole tiles, e.g. height 415 gives (415 - 15) / 20 = 20 repeats.
		repeatTimes = (int)((m_frameRect.height - 15) / UI_BG_WOOD_WEN_HEIGHT);
		
		//Background
		m_dlgFrame.rect.x = m_frameRect.x;
		m_dlgFrame.rect.y = m_frameRect.y;
		m_dlgFrame.rect.width = m_frameRect.width;
		m_dlgFrame.rect.height = m_frameRect.height - 3;
	}
	
	//GUI element를 그림
	public override void DrawItem()
	{
		// Close Button
		btnClose.Draw();
		
		// Title
		m_title.Draw();
		m_splitter.Draw();
		m_buildingName.Draw();
		m_flag.Draw();
		m_coordinate.Draw();

		// Bonus Label
		m_bonusBriefBG.Draw();
		m_bonusBrief.Draw();
		m_rewardTitle.Draw();
		
		// Report Button
		m_viewBattleFieldButton.Draw();
		m_bonusScrollList.Draw();
	}

	public override void DrawBackground()
	{
		// Inside the group, coordinates are relative to the frame origin; the frame drawn after
		// EndGroup uses the absolute rect set in resetLayout.
		GUI.BeginGroup(m_frameRect);

		// highlight background
		m_dlgInterior.rect = new Rect(13, 13, m_frameRect.width - 26, m_frameRect.height - 26);
		m_dlgInterior.Draw();
				
		// margin
		GUI.DrawTextureWithTexCoords(new Rect(9, 10, 23, UI_BG_WOOD_WEN_HEIGHT * repeatTimes), marginT, new Rect(0, 0, 1, repeatTimes), true);
		GUI.DrawTextureWithTexCoords(new Rect(m_frameRect.width -9 - 23, 10, 23, UI_BG_WOOD_WEN_HEIGHT * repeatTimes), marginT, new Rect(0, 0, 1, repeatTimes), true);

		GUI.EndGroup();
		
		// background
		m_dlgFrame.Draw();
		m_dlgLeftTop.Draw();
		m_dlgRightTop.Draw();
		m_dlgLeftBottom.Draw();
		m_dlgRightBottom.Draw();
	}

	public override void Update()
	{
		base.Update();
		m_bonusScrollList.Update();
	}

	public override void OnPush(object param)
	{
		base.OnPush(param);
		
		if( param != null )
		{
			// Token layout: 0 and 1 fill the notice, 2 and 3 are coordinates, 4 is the building
			// name, 5 is the occupation type, 6 is the bonus count, and name/type pairs start at
			// 7.
			const int dataIndex = 7;
			const string splitKey = "_";
			
			string data = (param as string);
			string[] tokens = data.Split(splitKey[0]);
			
			// Missing tokens count as 0; an occupation type other than 1 or 2 leaves the notice
			// visibility unchanged.
			int occupationType = tokens.Length > 5 ? KBN._Global.INT32(tokens[5] as string) : 0;
			int bonusCount = tokens.Length > 6 ? KBN._Global.INT32(tokens[6] as string) : 0;

			if( occupationType == 1 )
			{
				m_bonusBrief.visible = ( bonusCount != 0 );
				m_bonusBriefBG.visible = ( bonusCount != 0 );
			}
			else if( occupationType == 2 )
			{
				m_bonusBrief.visible = false;
				m_bonusBriefBG.visible = false;
			}

			if( tokens.Length >= dataIndex )
			{
				// occupation state
				m_bonusBrief.txt = string.Format(KBN.Datas.getArString("PVP.Report_succeed_Notice"), tokens[0], tokens[1]);

				// Tile Coordinate
				m_coordinate.txt = "(" + tokens[2] + "," + tokens[3] + ")";
				
				// Building Name
				m_buildingName.txt = tokens[4];

				// Bonus List
				if( tokens.Length > dataIndex )
				{
					ArrayList bonusList = new ArrayList();
					int listCount = tokens.Length - dataIndex;
					// An odd number of trailing tokens leaves the list untouched; e.g. 11 tokens
					// give 4, read as pairs at 7/8 and 9/10.
					if( listCount % 2 == 0 )
					{
						int bonusCnt = listCount / 2;
						for( int i = 0; i < bonusCnt; i++ )
						{
							string buildingName = tokens[dataIndex + i * 2] as string;
							// Pairs whose name is "0" are skipped, and the rest are rejoined with
							// an underscore for the list items.
							if( buildingName != "0" )
							{
								string bonusType = tokens[dataIndex + i * 2 + 1] as string;
								bonusList.Add(buildingName + "_" + bonusType);
							}
						}

						// If every pair was skipped, the list's data and visibility are not
						// changed.
						if( bonusList.Count > 0 )
						{
							m_bonusScrollList.SetData(bonusList);
							m_bonusScrollList.UpdateData();
							m_bonusScrollList.ResetPos();
							m_bonusScrollList.SetVisible(true);
						}
					}
				}
				else
				{
					// Exactly seven tokens means there are no bonus pairs, so the list is hidden.
					m_bonusScrollList.SetVisible(false);
				}
			}
		}

		// The sound and the seed update run even when param is null.
		SoundMgr.instance().PlayEffect("kbn tournament 3.1 occupation", "Audio/Pvp/");
		UpdateSeed.instance().update_seed_ajax(false, null);
	}
	
	public override void OnPopOver()
	{
		base.OnPopOver();
		
		m_bonusScrollList.Clear();
	}
	
	#endregion
	
	private void onClickViewBattleFieldButton()
	{
		// This popup is closed before EmailMenu is pushed.
		close();
		
		Hashtable param = new Hashtable();
		param["OpenReport"] = "true";
		MenuMgr.getInstance().PushMenu("EmailMenu", param);
	}

	private void onClickCloseButton()
	{
		close();
	}
}
