using System;
using UnityEngine;

namespace KBN
{
	// The first page of the alliance menu for a member: the alliance's name, chancellor, members,
	// might, ranking, level, description and the member's rank in it, and the buttons of what
	// the member may do (the requests to join, diplomacy, the war hall, mail to all, leave),
	// each handing its click parameter (IB1.., IM_..) to the alliance info tab.
	[Serializable]
	public class Info2_Main_View : UIObject
	{
		public Label l_name;
		public Label l_leader;
		public Label l_members;
		public Label l_might;
		public Label l_ranking;
		public Label l_level;
		public Label l_position;
		public Label l_desc;

		public Button btn_pending;
		public Button btn_dipSet;
		public Button btn_dipView;
		public Button btn_warHall;
		public Button btn_message;
		public Button btn_leave;
		// the alliance's language; who may manage the alliance's state changes it
		public Button btn_language;

		protected AllianceVO avo;

		/// <summary>
		/// Each button hands its own click parameter to the shared handler; only the language
		/// button bypasses it and opens its menu itself.
		/// </summary>
		public void Init(Action<object> buttonHandler)
		{
			base.Init();
			priv_initButton(btn_pending, "IB1", "AllianceInfo.ViewRequests", buttonHandler);
			priv_initButton(btn_dipSet, "IB2", "AllianceInfo.SetDiplomacy", buttonHandler);
			priv_initButton(btn_dipView, "IB3", "AllianceInfo.ViewDiplomacy", buttonHandler);
			priv_initButton(btn_warHall, "IB6", "AllianceInfo.WarHall", buttonHandler);
			priv_initButton(btn_message, "IM_MESSAGE", "MembersInfo.MsgEveryone", buttonHandler);
			priv_initButton(btn_leave, "IM_LEAVE", "AllianceInfo.LeaveAlliance", buttonHandler);
			btn_leave.changeToRedNew();
			btn_language.OnClick = new Action(delegate()
			{
				MenuMgr.instance.PushMenu("AllianceLanguageMenu", 1, "trans_zoomComp");
			});
		}

		private void priv_initButton(Button btn, string param, string key, Action<object> handler)
		{
			btn.txt = Datas.getArString(key);
			btn.clickParam = param;
			btn.OnClick = handler;
		}

		public void showAllianceInfo(AllianceVO avo)
		{
			// Kept before the null check, so a null alliance clears the held one while the labels
			// keep their old text.
			this.avo = avo;
			if (avo == null)
				return;
			l_name.txt = Datas.getArString("Common.Name") + ": " + avo.name;
			l_leader.txt = Datas.getArString("allianceTitle.title1") + ": " + avo.leaderName;
			l_members.txt = Datas.getArString("Alliance.Members") + ": " + avo.membersCount;
			l_might.txt = Datas.getArString("Common.Might") + ": " + _Global.NumSimlify(avo.might);
			l_ranking.txt = Datas.getArString("Common.Ranking") + ": " + avo.ranking;
			l_level.txt = Datas.getArString("Alliance.InviteLevel") + ": " + avo.level;
			l_position.txt = Datas.getArString("Alliance.Position") + ": " + Alliance.getPositionStr(avo.userOfficerType);
			l_desc.txt = avo.description;
			btn_pending.SetVisible(avo.HaveRights(AllianceRights.RightsType.LISTALLREQUEST));
			btn_dipSet.SetVisible(avo.HaveRights(AllianceRights.RightsType.MANAGESTATE));
			// Depends on the current city's buildings, not on alliance rights; it is checked again
			// only when the info is shown anew.
			btn_warHall.SetVisible(Building.instance().getMaxLevelForType(BuildingType.WAR_HALL, GameMain.instance().getCurCityId()) > 0);
			AllianceLanguage language = GameMain.GdsManager.GetGds<GDS_Alliancelanguage>().GetItemById(avo.languageId);
			// An unknown language id still shows the label, with an empty name.
			btn_language.txt = Datas.getArString("Alliance.Language") + ": " + (language == null ? string.Empty : Datas.getArString(language.LanguageName));
			// Disabled, not hidden, so members without the right still see the alliance's
			// language.
			btn_language.SetDisabled(!avo.HaveRights(AllianceRights.RightsType.MANAGESTATE));
		}

		// Back from a menu opened over the alliance menu (the join conditions, a new chancellor):
		// the alliance as it is now.
		public void OnBack(string preMenuName)
		{
			AllianceVO now = Alliance.singleton.myAlliance;
			// An alliance id of 0 counts as no alliance: the view keeps what it showed.
			if (now != null && now.allianceId != 0)
				showAllianceInfo(now);
		}

		public override int Draw()
		{
			if (!visible)
				return -1;
			GUI.BeginGroup(rect);
			l_name.Draw();
			l_leader.Draw();
			l_members.Draw();
			l_might.Draw();
			l_ranking.Draw();
			l_level.Draw();
			l_position.Draw();
			l_desc.Draw();
			btn_pending.Draw();
			btn_dipSet.Draw();
			btn_dipView.Draw();
			btn_warHall.Draw();
			btn_message.Draw();
			btn_leave.Draw();
			btn_language.Draw();
			GUI.EndGroup();
			return 0;
		}

		public override void Clear()
		{
			// Only the held alliance is dropped; the labels keep their text until the next
			// showAllianceInfo.
			avo = null;
		}
	}
}
