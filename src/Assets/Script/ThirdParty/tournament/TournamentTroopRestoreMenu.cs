/*
 * Shows a popup listing troop types and counts, either as troops to claim back or, in view mode,
 * as lost troops, for a world-map tournament or an alliance boss. OnPush hands its HashObject to
 * RefreshMenu, which reads MenuType and isViewTroop, sets the texts and button flags, and for the
 * alliance boss fills the list straight from the Data entry. For the world map RefreshMenu only
 * sends a TournamentManager request, and handleNotification fills the list later. Both paths turn
 * an underscore-separated string into rows through GetItemData, and the menuType stored by
 * RefreshMenu later decides what the OK button does.
 */
using System;
using Boo.Lang;
using KBN;
using UnityEngine;

[System.Serializable]
public class TournamentTroopRestoreMenu : PopMenu
{
	[System.Serializable]
	public enum MENU_TYPE
    {
		WORLD_MAP = 0,
		ALLIANCE_BOSS = 1
    };

	/// <summary>
	/// Set on every RefreshMenu call and read by the OK button handler.
	/// </summary>
	private MENU_TYPE menuType;

	public Label betweenLine;
	public Label description;
	public Label listBackground;
	public Label lbTroops;
	public Label lbRestore;
	public Label lineUp;

	public Button btnOK;

	public ScrollList troopList;
	public RestoreListItem troopListTemplate;

	/// <summary>
	/// After RefreshMenu has handled either menu type, exactly one of these is true: view mode
	/// shows the close button, and claim mode shows the OK button instead.
	/// </summary>
	private bool needCloseBtn = false;
	private bool needConfirmBtn = true;

	#region implemented abstract members of PopMenu
	public TournamentTroopRestoreMenu ()
	{
	}

	public override void Init ()
	{
		base.Init ();

		btnClose.txt = string.Empty;
		btnClose.mystyle.normal.background = TextureMgr.instance().LoadTexture("button_popup1_close_normal", TextureType.BUTTON);
		btnClose.mystyle.active.background = TextureMgr.instance().LoadTexture("button_popup1_close_down", TextureType.BUTTON);


		betweenLine.setBackground("between line", TextureType.DECORATION);
		lineUp.setBackground("bg_line_bright", TextureType.DECORATION);
		listBackground.setBackground("Quest_kuang", TextureType.DECORATION);


		// reward button
		btnOK.txt = KBN.Datas.getArString ("Event.End_ClaimTroop");
		btnOK.changeToBlueNew ();
		// Both menu types pop this menu; the world map case also sets the notice pad's back button
		// to go home and then opens the notice pad.
		btnOK.OnClick = new Action<object>(delegate(object param)
		{
			if( menuType == MENU_TYPE.ALLIANCE_BOSS)
			{
				MenuMgr.getInstance().PopMenu("TournamentTroopRestoreMenu");
			}
			else if( menuType == MENU_TYPE.WORLD_MAP )
			{
				MenuMgr.getInstance().PopMenu("TournamentTroopRestoreMenu");

				NoticePadMenu.backButtonMotifIsHome = true;
				PvPToumamentInfoData.instance().PopUpNoticePad(2);
			}
		});

		// The list builds its rows from this template, so it must be set up before RefreshMenu or
		// handleNotification call SetData.
		troopList.Init((ListItem)troopListTemplate);
	}

	public override void Update ()
	{
		base.Update ();
		troopList.Update ();
	}

	public override void handleNotification (string type, object param)
	{
		switch (type) 
		{ 
		case "WorldMapTroopRestoreOK": 
		{
			// Old rows are dropped first, so a notification replaces the list instead of adding to
			// it.
			troopList.Clear();
			UnityScript.Lang.Array items = GetItemData(param);
			int cnt = 0;
			// The loop stops at the first nonzero count, so cnt stays 0 only when every row is 0
			// or there are no rows; for counts 0,0,3 it ends with cnt 3. A null result from
			// GetItemData also leaves cnt at 0, so the empty message is shown.
			for( int i = 0; items != null && i < items.length; i++ )
			{
				cnt += (items[i] as RestoreListData).num;
				if( (items[i] as RestoreListData).num != 0 )
				{
					break;
				}
			}
			
			if( cnt == 0 )
			{
				KBN.MenuMgr.instance.PushMessage(KBN.Datas.getArString("Event.Losttroop_Empty"));
			}
	
			// A malformed string gives null, and the list then stays cleared.
			if( items != null )
			{
				troopList.SetData(items);
			}

		}
			break; 
		// The payload is handled like the one OnPush receives, so it must be a HashObject carrying
		// MenuType, and the whole menu is rebuilt.
		case "allinace_boss_troop_data_ok": 
		{
			RefreshMenu (param);
		}
			break;
		}	
		return;	
	}

	/// <summary>
	/// Pairs tokens in order as name then count. For "5_10_6_0" it gives two rows: the text for
	/// unitName.u5 with 10, and the text for unitName.u6 with 0. An odd token count returns null.
	/// </summary>
	private UnityScript.Lang.Array GetItemData(object param)
	{
		UnityScript.Lang.Array items = new UnityScript.Lang.Array();

		//troop_1001_0_troop_1002_0_troop_1003_0_troop_1004_0
		UnityScript.Lang.Array allTroops = (UnityScript.Lang.Array)(System.Array)KBN._Global.ToString(param).Split('_');       
		if (allTroops.Count % 2 != 0)
		{
			return null;
		}

		int numCount = allTroops.Count / 2;
		for (int i = 0; i < numCount; i++)
		{
			string troopName = allTroops[i * 2 + 0] as string;
			string troopCnt = allTroops[i * 2 + 1] as string;
			
			RestoreListData rowData = new RestoreListData();
			// The row shows the localized text for unitName.u plus the name token, not the raw
			// token.
			rowData.type =  KBN.Datas.getArString("unitName.u" + troopName);
			rowData.num = KBN._Global.INT32(troopCnt);
			items.Add(rowData);
		}

		return items;
	}

	public override void OnPush (object param) 
	{ 
		base.OnPush (param);

		// With no data, the texts, flags and list keep whatever they held before.
		if (param == null) return;	

		RefreshMenu (param);
	}

	void RefreshMenu(object param)
	{
		HashObject h = param as HashObject;    

		bool isViewData = false;

		// MenuType is read as an integer and cast. Any value other than 0 or 1 matches neither
		// branch, so only the close button's visibility is applied from the previous flag.
		menuType = (MENU_TYPE)KBN._Global.INT32 (h ["MenuType"]);

		if (menuType == MENU_TYPE.ALLIANCE_BOSS) 
		{
			troopList.Clear();

			object obj = h ["Data"] as object;
			UnityScript.Lang.Array items = GetItemData(obj);
			
			troopList.SetData(items);
			
			isViewData = KBN._Global.GetBoolean(h["isViewTroop"]);
			// View mode hides OK and shows close, and claim mode is the reverse.
			needConfirmBtn = (isViewData) ? false : true;
			needCloseBtn = needConfirmBtn ? false : true;
			
			if( isViewData )
			{
				//12. 정보보기
				//Rule of Engagement
				//Here are the troops you can lost during Frozen Armistice Event. If you take an enemy's Occupied Shelter completely, you will lost your troops.
				description.txt 			= KBN.Datas.getArString("Event.Losttroop_Desc");
				lbTroops.txt 				= KBN.Datas.getArString("Common.Troops");
				lbRestore.txt 				= KBN.Datas.getArString("Event.Losttroop_Lost");
				title.txt 					= KBN.Datas.getArString("Event.LostTroop_Title");

			}
			else
			{
				//1. 전사 복원하기
				//Claim Troops
				//Here are the troops that can be restored
				description.txt 			= KBN.Datas.getArString("PVP.RestoreTroops_Desc");
				lbTroops.txt 				= KBN.Datas.getArString("Common.Troops");
				lbRestore.txt 				= KBN.Datas.getArString("PVP.RestoreTroops_Restore");
				title.txt 					= KBN.Datas.getArString("PVP.RestoreTroops_Title");
			}
			
		}
		else if (menuType == MENU_TYPE.WORLD_MAP) 
		{
			// Unlike the alliance boss branch, this branch does not clear or fill the list; rows
			// are filled by the WorldMapTroopRestoreOK notification.
			isViewData = KBN._Global.GetBoolean(h["isViewTroop"]);
			needConfirmBtn = (isViewData) ? false : true;
			needCloseBtn = needConfirmBtn ? false : true;

			if( isViewData )
			{
				description.txt 			= KBN.Datas.getArString("Event.Losttroop_Desc");
				lbTroops.txt 				= KBN.Datas.getArString("Common.Troops");
				lbRestore.txt 				= KBN.Datas.getArString("Event.Losttroop_Lost");
				title.txt 					= KBN.Datas.getArString("Event.LostTroop_Title");

				// View mode sends a check request and claim mode an acquirement request, once on
				// each refresh.
				KBN.TournamentManager.getInstance().requestTroopRestoreCheck();
			}
			else
			{
				//1. 전사 복원하기
				//Claim Troops
				//Here are the troops that can be restored
				description.txt 			= KBN.Datas.getArString("PVP.RestoreTroops_Desc");
				lbTroops.txt 				= KBN.Datas.getArString("Common.Troops");
				lbRestore.txt 				= KBN.Datas.getArString("PVP.RestoreTroops_Restore");
				title.txt 					= KBN.Datas.getArString("PVP.RestoreTroops_Title");

				KBN.TournamentManager.getInstance().requestTroopRestoreAcquirement();
			}
		}	

		btnClose.SetVisible (needCloseBtn);
	}

	public override void OnPopOver ()
	{

		base.OnPopOver ();

		// Clearing on pop keeps old rows from showing when the menu is pushed again.
		troopList.Clear ();
	}

	public override void DrawItem ()
	{  
		title.Draw ();
		betweenLine.Draw ();
		description.Draw ();
		listBackground.Draw ();
		lbTroops.Draw ();
		lbRestore.Draw ();
		lineUp.Draw ();

		// In view mode no OK button is drawn, so the popup is left through the close button.
		if (needConfirmBtn) 
		{  
			btnOK.Draw ();
		}

		troopList.Draw ();
	}
	#endregion
}
