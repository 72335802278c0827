/*
 * Runs the alliance tab for a player who is already a member. A main page sits at the bottom of a
 * navigation stack. Its buttons report string click parameters to buttonHandler, which either
 * pushes a sub-page (pending requests, diplomacy view, diplomacy setting) or opens a separate
 * menu. showAllianceInfo stores the alliance, which buttonHandler reads for rights checks, officer
 * type and member count. While the diplomacy setting page is on top, parts of AllianceMenu are
 * hidden. menuLeftHandler, also reached through OnBackButton, shows them again and pops that page.
 */
using System;
using UnityEngine;
using System.Collections;
using KBN;

[Serializable]
public class AllianceInfo2 : BaseAllianceTab,IEventHandler{
	
	public Info2_Main_View info2_main;
	public Info2_Pending info2_pend;
	public Info2_Leaders info2_leader;
	public Info2_DipView info2_dipView;
	public Info2_DipSet info2_dipSet;
	/// <summary>
	/// Set by showAllianceInfo. buttonHandler reads it, so it must be set before the main page
	/// buttons are used.
	/// </summary>
	protected AllianceVO avo;

	public AllianceInfo2() : base()
	{
	}
	public override void Init(){
		base.Init();
		// The main page buttons route their click parameters ("IB1" to "IB6", "IM_LEAVE",
		// "IM_MESSAGE") to buttonHandler.
		info2_main.Init(new Action<object>(buttonHandler));
		
		
		info2_pend.Init();
		
		
		((UIObject)info2_pend.btn_accept).OnClick = new Action<object>(buttonHandler);
		info2_pend.btn_accept.clickParam = "PM_ACCEPT";
		
		((UIObject)info2_pend.btn_refuse).OnClick = new Action<object>(buttonHandler);
		info2_pend.btn_refuse.clickParam = "PM_REFUSE";
		
		// The page headers share this tab's stack, so their back controls pop it.
		info2_pend.nav_head.controller = nc;
		
		info2_dipView.Init();
		info2_dipView.nav_head.controller = nc;
		
		info2_dipSet.Init();
		// The main page is the bottom of the stack. OnBackButton treats a single page as nothing
		// to pop.
		nc.push(info2_main);
	}
	

	
	
	public override void showAllianceInfo(AllianceVO avo) {
		this.avo = avo;
		info2_pend.nav_head.controller = nc;
		info2_main.showAllianceInfo(avo);
	
	}
	
	public override void FixedUpdate() {
		nc.u_FixedUpdate();
	}
	
	public override void Update() {
		
		
		nc.u_Update();
	}
	
	protected override void updateTitle() {
		UIObject obj = nc.topUI;
		// The diplomacy setting page hides the menu background, toolbar and top frame. It also
		// installs menuLeftHandler as the header's left action, which later undoes all of this.
		if (obj == info2_main || obj == info2_pend || obj == info2_dipView) {
			menuHead.setTitle(Datas.getArString("Common.Alliance"));
		} else if (obj == info2_dipSet) {
			AllianceMenu am = MenuMgr.getInstance().getMenu("AllianceMenu") as AllianceMenu;
			if (am) {
				am.SetBgDrawAble(false);
				am.toolBar.SetVisible(false);
				am.frameTop.SetVisible(false);
			}
			menuHead.setTitle(Datas.getArString("AllianceInfo.SetDiplomacy"));
			menuHead.leftHandler = new Action(menuLeftHandler);
		}
	}
	
	/// <summary>
	/// Removes itself from the header, restores the parts hidden in updateTitle, then pops the
	/// diplomacy setting page.
	/// </summary>
	protected override void menuLeftHandler() {
		menuHead.leftHandler = null;
		AllianceMenu am = MenuMgr.getInstance().getMenu("AllianceMenu") as AllianceMenu;
		if (am) {
			am.SetBgDrawAble(true);
			am.toolBar.SetVisible(true);
			am.frameTop.SetVisible(true);
		}
		nc.pop(info2_dipSet);
	}
	
	private void buttonHandler(object clickParam) {
		switch (clickParam as string) {
			case "IB1":
				// Without the matching right the click does nothing and no page is pushed.
				if (avo.HaveRights(AllianceRights.RightsType.LISTALLREQUEST)) {
					nc.push(info2_pend);
					info2_pend.showMemberList();
				}
				return;
			case "IB2":
				if (avo.HaveRights(AllianceRights.RightsType.MANAGESTATE)) {
					nc.push(info2_dipSet);
					info2_dipSet.show();
				}

				return;
			case "IB3":
				nc.push(info2_dipView);
				info2_dipView.setNController(nc);
				info2_dipView.showDipList();
				return;
			case "IB4":

				MenuMgr.getInstance().PushMenu("AllianceSkillMenu", null, "trans_horiz");
				return;
			case "IB5":
				MenuMgr.getInstance().PushMenu("AvaShopMenu", null, "trans_horiz");
				return;
			case "IB6":
				// Looks up the building of type 24 and opens the WarHallBuilding menu with its
				// info and selectIndex 1.
				int idex = Building.instance().getPositionForType(24);
				Building.BuildingInfo buildInfo = Building.instance().buildingInfo(idex, 24);
				MenuMgr.getInstance().PushMenu("WarHallBuilding", new Hashtable() { {"selectIndex", 1}, {"buildInfo", buildInfo} }, "trans_horiz");
				return;
			case "IM_LEAVE":
				ConfirmDialog confirmDialog = MenuMgr.getInstance().getConfirmDialog();
				// Officer type 1 gets a taller dialog. If other members remain, confirming opens
				// the assign-leader menu instead of leaving. If the player is alone, confirming
				// leaves directly. All other members get the shorter leave dialog.
				if (avo.userOfficerType == 1) {
					confirmDialog.setLayout(600, 540);
					confirmDialog.setTitleY(60);
					confirmDialog.setContentRect(70, 140, 0, 260);
					if (avo.membersCount > 1) {
						MenuMgr.getInstance().PushConfirmDialog(Datas.getArString("AllianceInfo.ResignDescription"), Datas.getArString("AllianceInfo.LeaveAlliance"), new Action<object>(param => IM_showAssign()), null, true);
						confirmDialog.setButtonText(Datas.getArString("AllianceInfo.Resign"), Datas.getArString("Common.Cancel"));
					}
					else {
						MenuMgr.getInstance().PushConfirmDialog(Datas.getArString("AllianceInfo.YouAreOnlyPersonDescription"), Datas.getArString("AllianceInfo.LeaveAlliance"), new Action<object>(param => IM_leaveAlliance()), null, true);
						confirmDialog.setButtonText(Datas.getArString("Common.Leave"), Datas.getArString("Common.Cancel"));
					}
				
					return;
				}
				confirmDialog.setLayout(600, 380);
				confirmDialog.setTitleY(60);
				confirmDialog.setContentRect(70, 140, 0, 100);
				MenuMgr.getInstance().PushConfirmDialog(Datas.getArString("Alliance.LeaveAllianceDescription"), Datas.getArString("AllianceInfo.LeaveAlliance"), new Action<object>(param => IM_leaveAlliance()), null, true);
				confirmDialog.setButtonText(Datas.getArString("Common.Leave"), Datas.getArString("Common.Cancel"));
				return;
				
			case "IM_MESSAGE":
				Hashtable data = new Hashtable();
				data["title"] = Datas.getArString("MembersInfo.MsgEveryone");
				data["toIds"] = avo.allianceId;
				data["type"] = "allianceall";
				data["tileId"] = string.Empty;
				data["toname"] = avo.name;
				MenuMgr.getInstance().PushMenu("AllianceMail", data, "trans_zoomComp");
				
				return;
			case "PM_ACCEPT" :
			case "PM_REFUSE" :
				// Selected request ids from the pending page. An empty selection shows an error.
				// Otherwise the ids are approved or rejected in one request and the page is
				// popped.
				UnityScript.Lang.Array arr = info2_pend.getSelectedIDs();
				if (arr.length == 0) {
					ErrorMgr.instance().PushError(string.Empty, Datas.getArString("AllianceInfo.SelectAtLeastOne"));
				} else {
					string op = "approve";
					if (object.Equals(clickParam, "PM_REFUSE"))
						op = "reject";
					Alliance.getInstance().reqPendingAction((int[])arr.ToBuiltin(typeof(int)), op, pending_result);
					nc.pop();
				}
				break;
		

		}
	}

	private void IM_showAssign() {
		MenuMgr.getInstance().PushMenu("AssignLeaderMenu", null, "trans_zoomComp");
	}
	
	private void IM_leaveAlliance() {
		Alliance.getInstance().reqLeaveAlliance(IM_leaveResult);
	}
	
	/// <summary>
	/// After leaving: closes AllianceMenu, shows a toast, clears alliance chat and sets the seed's
	/// allianceId to 0 locally.
	/// </summary>
	private void IM_leaveResult() {
		MenuMgr.getInstance().PopMenu("AllianceMenu");
		MenuMgr.getInstance().PushMessage(Datas.getArString("ToastMsg.Alliance_LeaveSucess"));
		
		MenuMgr.getInstance().Chat.clearAllianceChat();
		
		HashObject seed = GameMain.instance().getSeed();
		seed["player"]["allianceId"].Value = 0;
	}
	
	private void pending_result() {
		// Runs when the pending action reply arrives and pops the pending page.
		nc.pop(info2_pend);
	}
	
	
	public override void handleItemAction(string action, object param) {
		switch (action) {
			case "alliance_lditem_name":
				MenuMgr.getInstance().PushMenu("AllianceUserProfile", param, "trans_zoomComp");
				break;
			case "alliance_lditem_mail":
				Hashtable mailPamam = new Hashtable();
				mailPamam["title"] = "Message Leader";
				mailPamam["toIds"] = (param as AllianceMemberVO).userId;
				mailPamam["type"] = "user";
				mailPamam["tileId"] = string.Empty;
				mailPamam["toname"] = (param as AllianceMemberVO).name;
				MenuMgr.getInstance().PushMenu("AllianceMail", mailPamam, "trans_zoomComp");

				break;
			case "alliance_pditem_name":
				break;
		}
	}
	


	
	
	public override void Clear() {
		info2_main.Clear();
		info2_pend.Clear();
		info2_leader.Clear();
		info2_dipView.Clear();
		info2_dipSet.Clear();
		
	}
	
	public override bool OnBackButton() {
		// Returns true when it handled the back press. The diplomacy setting page goes through
		// menuLeftHandler so AllianceMenu's hidden parts come back. Returns false when only the
		// main page is left.
		if (nc.uiNumbers > 1) {
			if (nc.topUI == info2_dipSet) {
				menuLeftHandler();
			} else {
				nc.pop();
			}
			return true;
		} else {
			return false;
		}
	}
	
	public override bool IsDipSetAsTopUI() {
		return nc.topUI == info2_dipSet;
	}
	
	public override void OnBack(string preMenuName) {
		
		// Passes the previous menu name on to the main page.
		info2_main.OnBack(preMenuName);
	}

}
