/*
 * Shows another alliance member's profile as a pop-up menu: name, avatar, badge, cities, might,
 * alliance, position, last-online time and, for viewers with the coordinate right, clickable city
 * coordinates. Init sets fixed labels and button handlers. OnPush resets visibility and requests
 * the member's general info, and its callback info_loaded fills the labels and calls
 * setButtonStatus to colour and show the action buttons from the viewer's and the target's officer
 * types. The loaded info is kept in gvo and read by every later button handler, so those handlers
 * assume info_loaded has already run. Position changes go through AllianceMemberRightsMenu, an
 * optional confirmation dialog and mote_result1.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[System.Serializable]
public class AllianceUserProfile : PopMenu
{
	public SimpleLabel l_avatar;
	public SimpleLabel l_badge;
	public SimpleLabel l_badgeDesc;
	
	public Label l_name;
	public Label l_city;
	public Label l_might;
	public Label l_alliance;
	public Label l_apos;
	public Label l_adip;
	public Label l_impeachNotice;
	public AllianceEmblem allianceEmblem;
	
	public Label l_time;
	public Button btn_send;
	public Button btn_position;
	public Button btn_makeMVP;
	public Button btn_remove;
	public Texture2D line_texure;
	public Label l_line1;
	public SimpleLabel l_frame;
	public Label lb_mvp;
	
	/// <summary>
	/// Null until info_loaded runs; DrawItem checks for null, but setButtonStatus and the click
	/// handlers read it directly.
	/// </summary>
	protected GeneralUserInfoVO gvo;
	
	public Button[] lb_cityPos;
	public Label[] lb_cityName;
	public UIDisableCtrl color_choice;
	
	public Label l_sLine1;
	
	public int minBadgeWidth;
	/// <summary>
	/// Reset to true in OnPush and set false once the deadline passes, so the refresh notification
	/// is sent once per push instead of every frame.
	/// </summary>
	public bool isImpeachTime = true;
	public Button btn_info;
	
	/// <summary>
	/// Lets a .NET delegate be passed where a Boo.Lang.ICallable is required; Call forwards the
	/// argument array through DynamicInvoke, so the count and types of the arguments must match the
	/// wrapped delegate, e.g. two ints for priv_whenChangedPosition.
	/// </summary>
	private sealed class CallableAdapter : Boo.Lang.ICallable
	{
		private readonly Delegate target;
		
		public CallableAdapter(Delegate target)
		{
			this.target = target;
		}
		
		public object Call(object[] args)
		{
			return target.DynamicInvoke(args);
		}
	}
	
	public override void DrawItem()
	{	
		l_frame.Draw();
		l_line1.Draw();
		l_sLine1.Draw();
		l_avatar.Draw();
		l_badge.Draw();
		l_badgeDesc.Draw();
		l_name.Draw();
		l_city.Draw();
		l_time.Draw();
		l_might.Draw();
		l_alliance.Draw();
		l_apos.Draw();
		l_adip.Draw();
		l_impeachNotice.Draw();
		allianceEmblem.Draw();
		
		btn_send.Draw();
		btn_position.Draw();
		btn_makeMVP.Draw();
		btn_remove.Draw();
		title.Draw();
		btnClose.Draw();
		lb_mvp.Draw();
		
		// Countdown in seconds: if impeachTime is 1000 seconds past now, the notice shows 1000
		// seconds formatted; once the difference goes negative the notice is hidden and a member
		// refresh is requested.
		if(gvo != null && gvo.impeachTime != 0 && isImpeachTime)
		{
			long temp = gvo.impeachTime - KBN.GameMain.unixtime();
			if(temp >= 0)
				l_impeachNotice.txt = KBN.Datas.getArString("Alliance.ImpeachDeadlineTime")  + " " + KBN._Global.timeTotalFormatStr(temp, false);
			else
			{
				isImpeachTime = false;
				l_impeachNotice.SetVisible(false);
				UpdateMembersData();
			}
		}
		
		// Coords
		foreach(Button ui in lb_cityPos)
			ui.Draw();
		
		// Coords Title
		foreach(Label up in lb_cityName)
			up.Draw();
		
		btn_info.Draw();
	}
	
	private void UpdateMembersData()
	{
		sendNotification("alliace_member_promote", null);
	}
	
	public override void Init()
	{
		base.Init();
		btn_info.OnClick = new Action<object>(buttonHelp);
		btnClose.OnClick = new Action<object>(buttonHandler);
		btn_send.OnClick = new Action<object>(buttonHandler);
		btn_makeMVP.OnClick = new Action<object>(buttonHandler);
		btn_remove.OnClick = new Action<object>(buttonHandler);
		btn_send.clickParam = "SEND";
		btn_position.OnClick = new Action(priv_setAllianceRights);
		btn_remove.clickParam = "REMOVE";
		btnClose.clickParam = "CLOSE";
		
		title.txt = KBN.Datas.getArString("Common.PlayerProfile_Tilte");
		
		btn_send.txt = KBN.Datas.getArString("Common.SendMessage");
		btn_position.txt = KBN.Datas.getArString("Alliance.PositionLabel");
		btn_makeMVP.txt = KBN.Datas.getArString("Alliance.MakeMvpBtn");
		btn_remove.txt = KBN.Datas.getArString("Common.Remove");
		
		int i;
		// Labels are numbered from 1, so index 0 gets the city string followed by "1".
		for (i = 0; i != lb_cityName.Length; i ++)
			lb_cityName[i].txt = KBN.Datas.getArString("Common.City") + (i + 1).ToString();
		
		// Set up style and text for not set city position
		string textNotSet = String.Format("({0})", KBN.Datas.getArString("Alliance.CoordNotAppliable"));
		Button ui;
		// Every coordinate button starts with the not-applicable text and the disabled style;
		// info_loaded later fills in real coordinates and click handlers.
		for (i = 0; i != lb_cityPos.Length; i ++)
		{
			ui = lb_cityPos[i];
			ui.txt = textNotSet;
			color_choice.FillStyleWithCtrlState(ui.mystyle, false);
		}
		
		TextureMgr sptMgr = TextureMgr.instance();
		lb_mvp.mystyle.normal.background = sptMgr.LoadTexture("mvp", TextureType.ICON);

		l_name.txt = KBN.Datas.getArString("Common.Name") + ":";
		l_city.txt = KBN.Datas.getArString("Common.Cities") + ":";
		l_might.txt = KBN.Datas.getArString("Common.Might") + ":";
		l_alliance.txt = KBN.Datas.getArString("Common.Alliance") + ":";
		l_apos.txt = KBN.Datas.getArString("Profile.AlliancePosition");
		l_adip.txt = KBN.Datas.getArString("Profile.AllianceDiplomacy");
		l_time.txt = KBN.Datas.getArString("MembersInfo.LastOnline") + ":";
		l_sLine1.setBackground("between line_list_small",TextureType.DECORATION);
		l_frame.setBackground("Quest_kuang", TextureType.DECORATION);
		
		l_avatar.useTile = true;
		l_avatar.tile = TextureMgr.instance().ElseIconSpt().GetTile ("player_avatar_default");
		l_badge.SetVisible(false);
		l_badgeDesc.SetVisible(false);
		
		// Avatar aspect handling depends on whether the screen matches, is taller than, or is
		// shorter than the logical screen.
		l_avatar.inScreenAspect = !KBN._Global.IsFitLogicScreen();
		l_avatar.lockWidthInAspect = KBN._Global.IsTallerThanLogicScreen();
		l_avatar.lockHeightInAspect = KBN._Global.IsShorterThanLogicScreen();
		
		allianceEmblem.SetVisible(false);
	}
	
	public override void OnPush (object data)
	{	
		isImpeachTime = true;
		// The pushed data is expected to be an AllianceMemberVO, whose userId drives the info
		// request.
		AllianceMemberVO mvo = data as AllianceMemberVO;
		Alliance alliance = Alliance.getInstance();
		// The request completes later through info_loaded; until then l_time shows the raw
		// lastLogin string set just below.
		alliance.reqGetUserGeneralInfo(mvo.userId, new Action<GeneralUserInfoVO>(info_loaded));
		
		string online = mvo.lastLogin;
		if(online == null)
			online = String.Empty;
		l_time.txt = KBN.Datas.getArString("MembersInfo.LastOnline") + ": " + online;		
		
		List<UIObject> items = new List<UIObject>();
		
		items.Add(l_name);
		items.Add(l_time);
		items.Add(l_city);
		
		// officer can see people's coords, member can't
		if(!alliance.myAlliance.HaveRights(AllianceRights.RightsType.ALLIANCE_VIEW_COORD))
		{
			foreach(Button ui in lb_cityPos)
				ui.SetVisible(false);
			foreach(Label up in lb_cityName)
				up.SetVisible(false);
		} 
		else
		{
			foreach(Button ui in lb_cityPos)
				ui.SetVisible(true);
			foreach(Label up in lb_cityName)
				up.SetVisible(true);
			
			items.Add(lb_cityName[0]);
			items.Add(lb_cityName[2]);
		}
		
		items.Add(l_might);
		items.Add(l_alliance);
		
		items.Add(l_apos);
		items.Add(l_adip);
		items.Add(l_impeachNotice);
		
		// All action buttons stay hidden until setButtonStatus runs after the info arrives.
		btn_send.SetVisible(false);
		btn_position.SetVisible(false);
		btn_makeMVP.SetVisible(false);
		btn_remove.SetVisible(false);
		lb_mvp.SetVisible(false);
	}
	
	/// <summary>
	/// Removal needs the kick right and a strictly smaller officer type than the target: viewer 2
	/// and target 4 passes if type 2 has the right, while equal types such as 3 and 3 never pass.
	/// </summary>
	private static bool priv_isCanRemove(AllianceVO avo, GeneralUserInfoVO gvo)
	{
		return AllianceRights.IsHaveRights(avo.userOfficerType, AllianceRights.RightsType.ALLIANCE_KICK_MEMBER) 
			&& avo.userOfficerType < gvo.officerType;
	}
	
	/// <summary>
	/// isself is true when the profile belongs to the current user; all four action buttons are
	/// hidden in that case.
	/// </summary>
	protected override void setButtonStatus(bool isself)
	{
		AllianceVO avo = Alliance.getInstance().myAlliance;

		if(isself)
			btn_send.changeToGreyNew();
		else
			btn_send.changeToBlueNew();
		
		if(priv_isCanRemove(avo, gvo))
			btn_remove.changeToBlueNew();
		else
			btn_remove.changeToGreyNew();
		
		// The position button is blue unless the target's officer type is 0.
		if(gvo.officerType != 0)
			btn_position.changeToBlueNew();
		else
			btn_position.changeToGreyNew();
		
		// Greying also clears OnClick, so a greyed MVP button does nothing; it is enabled only
		// when the viewer has the MVP right, the target is not already MVP and the target's
		// officer type is not 0.
		if(!AllianceRights.IsHaveRights(avo.userOfficerType, AllianceRights.RightsType.MVP) || gvo.isMVP || gvo.officerType == 0)
		{
			btn_makeMVP.OnClick = null;
			btn_makeMVP.changeToGreyNew();
		}else
		{
			btn_makeMVP.OnClick = new Action(priv_setMVP);
			btn_makeMVP.changeToBlueNew();
		}
		
		btn_send.SetVisible(!isself);
		btn_position.SetVisible(!isself);
		btn_makeMVP.SetVisible(!isself);
		btn_remove.SetVisible(!isself);
		
		// Text and click parameter go back to their defaults on every call because the impeach
		// branch below may have changed them on an earlier load.
		btn_remove.txt = KBN.Datas.getArString("Common.Remove");
		
		btn_remove.clickParam = "REMOVE";
		lb_mvp.SetVisible(gvo.isMVP);
		l_impeachNotice.SetVisible(false);
		
		// For another user whose positionType is 1, the remove button becomes an impeach button
		// and is shown whatever the kick rights; it switches to the "Impeach" action only when
		// isCanBeImpeached is set, otherwise it is greyed.
		if(gvo.positionType == 1 && !isself)
		{
			if(gvo.impeachTime != 0)
			{
				btn_remove.txt = KBN.Datas.getArString("Alliance.Impeachingbutton");
				l_impeachNotice.SetVisible(true);
			}
			else
				btn_remove.txt = KBN.Datas.getArString("Alliance.Impeachbutton");
			
			btn_remove.SetVisible(true);
			
			if(gvo.isCanBeImpeached)
			{
				btn_remove.changeToBlueNew();
				btn_remove.clickParam = "Impeach";
			}
			else
				btn_remove.changeToGreyNew();
		}
	}
	
	/// <summary>
	/// Called by the rights menu with the chosen position; the closure passed on pops that menu
	/// once the change is done.
	/// </summary>
	private void priv_whenChangedPosition(int userID, int newOfficer)
	{
		priv_whenChangedPositionOpt(userID, newOfficer, new CallableAdapter(new Action(delegate()
			{
				MenuMgr menuMgr = MenuMgr.getInstance();
				menuMgr.PopMenu("AllianceMemberRightsMenu");
			})));
	}
	
	/// <summary>
	/// Handles three cases: an unchanged position just closes the rights menu, a ViceChancellor
	/// pick with no free slot shows a message and leaves the menu open, and any other pick sets the
	/// position, possibly after a confirmation.
	/// </summary>
	private void priv_whenChangedPositionOpt(int userID, int newOfficer, Boo.Lang.ICallable fnNeedClose)
	{
		MenuMgr menuMgr = MenuMgr.getInstance();
		Alliance model = Alliance.getInstance();
		if (newOfficer == gvo.positionType)
		{
			//no change
			fnNeedClose.Call(new object[0]);
		}
		else if (newOfficer == AllianceMemberVO.MemberPosition.ViceChancellor &&
			!model.isAvailablePosForViceChancellor())
		{
			//no space
			ConfirmDialog dlg = menuMgr.getConfirmDialog();
			if (dlg != null)
			{
				dlg.SetCancelAble(false);
				dlg.setButtonText(KBN.Datas.getArString("Common.Confirm"), KBN.Datas.getArString("Common.Cancel"));
			}
			// No yes-handler is given, so this dialog only informs.
			menuMgr.PushConfirmDialog(KBN.Datas.getArString("Alliance.PostOccupiedByMembers"), String.Empty, null, null, true);
		}
		else
		{
			// Sends the change; on success it updates local state through mote_result1, records
			// the new position in gvo and then closes the rights menu, so fnNeedClose runs only
			// after a successful reply.
			Action fOnYes = delegate()
			{
				Alliance.getInstance().reqAllianceSetMembersPosition(
					userID,
					newOfficer,
					new Action<int>(delegate(int newType)
					{
						mote_result1(newType);
						gvo.positionType = newOfficer;
						fnNeedClose.Call(new object[0]);
					})
				);
			};
			
			string comfirmStr = null;
			int width = 320;
			int height = 90;
			
			// Regent shows a warning; other posts except ViceChancellor, 6 and 3 that someone
			// already holds name that holder in a larger 500 by 140 dialog.
			if (newOfficer == AllianceMemberVO.MemberPosition.Regent)
			{
				comfirmStr = KBN.Datas.getArString("Alliance.PromotRegentWarning");
				width = 320;
				height = 90;
			}
			else if (newOfficer != AllianceMemberVO.MemberPosition.ViceChancellor &&
				newOfficer != 6 &&
				newOfficer != 3 &&
				model.FindMemberCountByOfficer(newOfficer) > 0)
			{
				string oldUserName = String.Empty;
				// Takes the first member holding the post; the name stays empty if none is found
				// in Members.
				foreach (AllianceMemberVO member in model.Members)
				{
					if (member.positionType == newOfficer)
					{
						oldUserName = member.name;
						break;
					}
				}
				comfirmStr = String.Format(KBN.Datas.getArString("Alliance.PostOccupiedByAMember"), oldUserName, gvo.name);
				width = 500;
				height = 140;
			}

			// When no warning applies, the change is sent at once with no dialog.
			if (comfirmStr == null)
			{
				fOnYes();
				return;
			}	
			
			ConfirmDialog dialog = menuMgr.getConfirmDialog();
			if (dialog != null)
			{
				dialog.setLayout(600, width);
				dialog.setTitleY(60);
				dialog.setContentRect(70, height, 0, 260);
				dialog.setButtonText(KBN.Datas.getArString("Common.Confirm"), KBN.Datas.getArString("Common.Cancel"));
			}
			
			menuMgr.PushConfirmDialog(comfirmStr, String.Empty, new Action<object>(delegate(object param) { fOnYes(); }), null, true);
		}
	}
	
	private void priv_setAllianceRights()
	{
		MenuMgr menuMgr = MenuMgr.getInstance();
		// The menu is pushed first and then fetched to receive its data; the callback does nothing
		// if the fetched menu is not an AllianceMemberRightsMenu.
		menuMgr.PushMenu("AllianceMemberRightsMenu", null, "trans_zoomComp");
		menuMgr.getMenuAndCall("AllianceMemberRightsMenu", (Menu menu) =>
			{
				AllianceMemberRightsMenu rightSettingsMenu = menu as AllianceMemberRightsMenu; 
				if (rightSettingsMenu == null)
					return;

				bool readOnly = priv_getIsReadOnly(Alliance.getInstance().myAlliance, gvo);
				rightSettingsMenu.SetData(gvo.userId, gvo.officerType, readOnly, new CallableAdapter(new Action<int, int>(priv_whenChangedPosition)));
			});
	}
	
	/// <summary>
	/// clickParam is the int[] {x, y} stored by info_loaded; the map moves to those coordinates and
	/// the main screen replaces this menu.
	/// </summary>
	private static void priv_showPos(object strPos)
	{
		int[] arr = strPos as int[];
		int i = arr[0];
		int k = arr[1];
        GameMain gmain = GameMain.instance();
        gmain.gotoMap(i, k);
        MenuMgr.getInstance().SwitchMenu("MainChrom", null, "trans_pop");
	}
	
	/// <summary>
	/// On success the alliance info is refreshed, a toast uses l_name.txt (which may carry "..." if
	/// it was clipped beside a badge), and gvo, the MVP icon and the button are updated.
	/// </summary>
	private void priv_setMVP()
	{
		Alliance alliance = Alliance.getInstance();
		alliance.reqAllianceSetMVP(gvo.userId, new Action<int>(delegate(int newType)
			{
				MenuMgr.getInstance().sendNotification("alliance_info_loaded", null);
				
				string str = String.Format(KBN.Datas.getArString("Alliance.ToasterMvpIsMade"), l_name.txt);
				MenuMgr.getInstance().PushMessage(str);
				
				gvo.isMVP = true;
				lb_mvp.SetVisible(true);
				btn_makeMVP.changeToGreyNew();
			}));
	}
	
	/// <summary>
	/// Read-only whenever the target is the current user. Otherwise it is editable only if the
	/// viewer's officer type is smaller and Rights[viewerType].haveRights[1] is set: viewer 2 and
	/// target 5 with that flag true gives false.
	/// </summary>
	private bool priv_getIsReadOnly(AllianceVO theSelf, GeneralUserInfoVO theOther)
	{
		return Datas.instance().tvuid() != theOther.userId ? 
				(theSelf.userOfficerType < theOther.officerType ? 
							!AllianceRights.Rights[theSelf.userOfficerType].haveRights[1] :
							true) :
						true;
	}
	
	private void buttonHelp(object clickParam)
	{
		MenuMgr menuMgr = MenuMgr.getInstance();
		menuMgr.PushMenu("CarmotHelpMenu", "Impeach", "trans_zoomComp");		
	}
	
	/// <summary>
	/// Dispatches on the string click parameter; a null or unknown parameter matches no case and
	/// does nothing.
	/// </summary>
	protected override void buttonHandler(object clickParam)
	{
		switch (clickParam as string)
		{
		case "CLOSE":
			close();
			break;
		case "SEND":
		{
			Boo.Lang.Hash hash = new Boo.Lang.Hash();
			hash["title"]= KBN.Datas.getArString("Alliance.MessageCouncil");
			hash["toIds"]=gvo.userId;
			hash["type"] = "user";
			hash["tileId"] = String.Empty;
			hash["toname"] = gvo.name;
			MenuMgr.getInstance().PushMenu("AllianceMail",hash,"trans_zoomComp");
			break;
		}
		case "REMOVE":
			// Both the old and the current officer type are sent; removeM_result closes the menu
			// and shows a toast on success.
			Alliance.getInstance().reqAllianceRemoveMember(gvo.userId, gvo.oldOfficerType, gvo.officerType, new Action(removeM_result));
			break;
		case "Impeach":
		{
			// After the impeachment starts, storing impeachTime from the reply lets DrawItem begin
			// its countdown, and the button is greyed with the in-progress text.
			Action<HashObject> InitImpeach = delegate(HashObject result)
			{
				btn_remove.changeToGreyNew();
				btn_remove.txt = KBN.Datas.getArString("Alliance.Impeachingbutton");
				gvo.impeachTime = KBN._Global.INT64(result["impeachTime"]);
				l_impeachNotice.SetVisible(true);
			};
			UnityNet.AddImpeachChancellor(new CallableAdapter(InitImpeach), null);
			break;
		}
		}
	}
	
	/// <summary>
	/// Clears the clicked member name and asks the member list to refresh.
	/// </summary>
	public override void OnPop()
	{
		KBN.Alliance.singleton.clickMemberName = String.Empty;
		sendNotification("alliace_member_promote", null);
	}
	
	/// <summary>
	/// ot keeps the type from before changeOfficeType; a smaller new value counts as a promotion,
	/// so going from 4 to 2 shows the promote toast, while an equal value shows the demote toast.
	/// </summary>
	protected override void mote_result1(int newType)
	{
		int ot = gvo.officerType;
		gvo.changeOfficeType(newType);
		Alliance alliance = Alliance.getInstance();
		AllianceVO avo = alliance.myAlliance;
		
		switch (newType)
		{
		// Sets the current user's own officer type to 6, removes the previous Regent and the
		// target's old leader entry, then registers the target as Regent.
		case  AllianceMemberVO.MemberPosition.Regent:
			avo.setUserOfficerType(6);
			alliance.removeLeaderByType(AllianceMemberVO.MemberPosition.Regent);
			alliance.removeLeaderById(gvo.userId);
			alliance.addLeaderbyId(gvo.userId, newType);
			break;
		case  AllianceMemberVO.MemberPosition.ViceChancellor:
			alliance.addLeaderbyId(gvo.userId, newType);
			break;
		}
		MenuMgr.getInstance().sendNotification("alliance_info_loaded", null);
		// Redraws the profile and button states from the updated gvo.
		info_loaded(gvo);
		if (ot > newType)
			MenuMgr.getInstance().PushMessage(KBN.Datas.getArString("ToastMsg.Alliance_PromoteSuccess"));
		else
			MenuMgr.getInstance().PushMessage(KBN.Datas.getArString("ToastMsg.Alliance_DemoteSuccess"));
	}
	
	protected override void removeM_result()
	{
		close();
		MenuMgr.getInstance().PushMessage(KBN.Datas.getArString("ToastMsg.Alliance_Kicksuccess"));
	}
		
	/// <summary>
	/// Stores the info first because setButtonStatus and the later handlers read this.gvo.
	/// </summary>
	protected override void info_loaded(GeneralUserInfoVO gvo)
	{
		this.gvo = gvo;
		l_name.txt = gvo.name;
		l_avatar.tile = TextureMgr.instance().ElseIconSpt().GetTile(AvatarMgr.instance().GetAvatarTextureName(gvo.avatar));
		
		if(!String.IsNullOrEmpty(gvo.badge))
		{
			l_badge.useTile =true;
			l_badge.tile = TextureMgr.instance().ElseIconSpt().GetTile(gvo.badge);
			l_badgeDesc.txt = KBN.Datas.getArString("Badge." + gvo.badge);
			l_badgeDesc.SetFont();
			// The description box is at least minBadgeWidth wide and right-aligned 6 px inside the
			// frame: frame xMax 600 and width 120 give x 474. The icon is centred over it, and the
			// name is clipped to the space left of it.
			Vector2 fBadgeRectSize = l_badgeDesc.mystyle.CalcSize(new GUIContent(l_badgeDesc.txt));
			if(fBadgeRectSize.x < minBadgeWidth){
				fBadgeRectSize.x = minBadgeWidth;
			}
			l_badgeDesc.rect =new Rect(l_frame.rect.xMax-fBadgeRectSize.x-6, l_badgeDesc.rect.y, fBadgeRectSize.x, fBadgeRectSize.y);
			l_badge.rect.x = l_badgeDesc.rect.x + (l_badgeDesc.rect.width - l_badge.rect.width) / 2;
			
			l_badge.SetVisible(true);
			l_badgeDesc.SetVisible(true);
			l_name.txt = KBN._Global.GUIClipToWidth(l_name.mystyle, l_name.txt, l_badgeDesc.rect.x - l_name.rect.x, "...", null);
		}
		else
		{
			l_badge.SetVisible(false);
			l_badgeDesc.SetVisible(false);
		}
		
		l_city.txt = KBN.Datas.getArString("Common.Cities") + ": " + gvo.cities;
		l_might.txt = KBN.Datas.getArString("Common.Might") + ": " + KBN._Global.NumFormat(gvo.might);
		l_alliance.txt = KBN.Datas.getArString("Common.Alliance") + ": " + gvo.allianceName;
		if (gvo.officerType != AllianceMemberVO.MemberPosition.None)
		{
			l_apos.txt = KBN.Datas.getArString("Profile.AlliancePosition") + " " + gvo.positionStr;
		}
		else
		{
			l_apos.txt = KBN.Datas.getArString("Profile.AlliancePosition");
		}
		l_adip.txt = KBN.Datas.getArString("Profile.AllianceDiplomacy") + " " + KBN.Datas.getArString("Alliance.relationFriendly");
		
		allianceEmblem.Data = gvo.allianceEmblem;
		ShowAllianceEmblem(gvo.allianceEmblem != null);
		
		// Set up style and text for not set city position
		string textNotSet = String.Format("({0})", KBN.Datas.getArString("Alliance.CoordNotAppliable"));
		int i;
		Button ui;
		for (i = 0; i != lb_cityPos.Length; i ++)
		{
			ui = lb_cityPos[i];
			// A button shows not-applicable when coords are missing, shorter than the button
			// array, or negative in either axis; with 1 coord and 3 buttons, buttons 1 and 2 stay
			// unset.
			if(gvo.coords == null || i >= gvo.coords.Length || gvo.coords[i].x < 0 || gvo.coords[i].y < 0)
			{
				ui.txt = textNotSet;
				color_choice.FillStyleWithCtrlState(ui.mystyle, false);

				ui.OnClick = null;
			}
			else
			{
				int x = (int)gvo.coords[i].x;
				int y = (int)gvo.coords[i].y;
				ui.txt = String.Format("({0},{1})", x.ToString(), y.ToString());
				color_choice.FillStyleWithCtrlState(ui.mystyle, true);
				ui.clickParam = new int[] { x, y };
				ui.OnClick = new Action<object>(priv_showPos);
			}
		}
		
		// The profile counts as the user's own when its userId equals the current user's id.
		setButtonStatus(gvo.userId == Datas.instance().tvuid());
		
		// lastLogin is read as a seconds timestamp; the label is replaced only when both it and
		// the elapsed time are positive, otherwise the text from OnPush remains.
		long lastOnlineTimeTS = KBN._Global.INT64(gvo.lastLogin);
		long lastLoginTimeTS = KBN.GameMain.unixtime() - lastOnlineTimeTS;
		 
		if (lastOnlineTimeTS > 0 && lastLoginTimeTS > 0)
		{		   
		    TimeSpan lastOnlineTimeSpan = __getLastOnlineTime(lastLoginTimeTS);
		    l_time.txt = KBN.Datas.getArString("MembersInfo.LastOnline") + ": " + __getLastOnlineTimeString(lastOnlineTimeSpan);
		}
		
	}
	
	/// <summary>
	/// With an emblem, the alliance labels move right to x 150 to make room and the frame grows
	/// from 350 to 360 in height.
	/// </summary>
	private void ShowAllianceEmblem(bool visible)
	{
		allianceEmblem.SetVisible(visible);
		if(visible == true)
		{
			l_alliance.rect.x = 150;
			l_apos.rect.x = 150;
			l_adip.rect.x = 150;
			l_frame.rect.height=360;
		}
		else
		{
			l_alliance.rect.x = 70;
			l_apos.rect.x = 70;
			l_adip.rect.x = 70;
			l_frame.rect.height=350;
		}
	}
	
	/// <summary>
	/// A negative elapsed time maps to 9999 days; info_loaded only calls this with a positive
	/// value.
	/// </summary>
	private TimeSpan __getLastOnlineTime(long lastLoginTimeTS)
	{
		TimeSpan lastOnlineTimeSpan;
		if (lastLoginTimeTS >= 0)
		{
			lastOnlineTimeSpan = TimeSpan.FromSeconds(lastLoginTimeTS);
		}
		else
		{
			lastOnlineTimeSpan = TimeSpan.FromDays(9999);
		}
		return lastOnlineTimeSpan;
	}
	
	/// <summary>
	/// Up to 24 hours reads as today and up to 48 as yesterday; beyond that whole days are
	/// truncated, so 50 hours gives TotalDays 2.08 and shows 2.
	/// </summary>
	private string __getLastOnlineTimeString(TimeSpan lastOnlineTimeSpan)
	{
		if (lastOnlineTimeSpan.TotalHours <= 24)
			return KBN.Datas.getArString("Alliance.MemberToday");
		else if (lastOnlineTimeSpan.TotalHours <= 48)
			return KBN.Datas.getArString("Alliance.MemberYesterday");
		else
		{
			int days = (int)lastOnlineTimeSpan.TotalDays;
			return String.Format(KBN.Datas.getArString("Alliance.MemberXDaysAgo"), days.ToString());
		}
	}
}
