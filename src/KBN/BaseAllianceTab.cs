using System;
using System.Collections.Generic;
using UnityEngine;

namespace KBN
{
	// A tab of the alliance menu (info, members, alliances, wall): its pages on a navigator
	// (nc), drawn in the tab's rect, and the menu head it titles. The hooks below are the calls
	// the alliance menu and the tab's own widgets make; each tab overrides the ones it answers,
	// the others do nothing for it.
	[Serializable]
	public class BaseAllianceTab : UIObject
	{
		protected NavigatorController nc;
		protected MenuHead menuHead;

		// The tab's pages start on an empty navigator (a tab that pushes its own first page).
		public override void Init()
		{
			base.Init();
			nc = new NavigatorController();
			nc.Init();
			nc.pushedFunc = new Action<NavigatorController, UIObject>(pushedFunc);
			nc.popedFunc = new Action<NavigatorController, UIObject>(popedFunc);
		}

		public void setMenuHead(MenuHead head)
		{
			menuHead = head;
		}

		public NavigatorController getmyNacigator()
		{
			return nc;
		}

		// The menu is opened again: the tab starts on its first page.
		public virtual void showRoot()
		{
			if (nc != null)
				nc.pop2Root();
		}

		// Back goes to the tab's previous page; on its first page the menu handles it.
		public virtual bool OnBackButton()
		{
			if (nc != null && nc.uiNumbers > 1)
			{
				nc.pop();
				return true;
			}
			return false;
		}

		public override int Draw()
		{
			if (!visible)
				return -1;
			GUI.BeginGroup(rect);
			if (nc != null)
				nc.DrawItems();
			GUI.EndGroup();
			return 0;
		}

		public override void Update()
		{
			if (nc != null)
				nc.u_Update();
		}

		public override void FixedUpdate()
		{
			if (nc != null)
				nc.u_FixedUpdate();
		}

		public virtual void handleNotification(string type, object body)
		{
		}

		// ---- menu -> tab ----

		public virtual void OnBack(string preMenuName)
		{
		}

		public virtual bool CanShowChatBar()
		{
			return false;
		}

		public virtual bool IsDipSetAsTopUI()
		{
			return false;
		}

		public virtual void SetAndroidChat(AndroidChat chat)
		{
		}

		public virtual void setEmbassLevel(int lv)
		{
		}

		public virtual void pushSubmenu(string submenuName)
		{
		}

		public virtual void RefreshLanguage(int selectId)
		{
		}

		public virtual void showAllianceInfo(AllianceVO avo)
		{
		}

		public virtual void showAllianceList()
		{
		}

		public virtual void UpdateAllianceRankList()
		{
		}

		public virtual void showMembers()
		{
		}

		public virtual void UpdateMemberItems()
		{
		}

		public virtual void showWall()
		{
		}

		public virtual void showReport()
		{
		}

		// ---- the tab's own pages and widgets ----

		protected virtual void initData()
		{
		}

		protected virtual void updateTitle()
		{
		}

		protected virtual void menuLeftHandler()
		{
		}

		// A page was pushed or popped: the menu's title follows the tab's top page (once the
		// tab has the menu's head; its first page is pushed in Init, before).
		protected virtual void pushedFunc(NavigatorController nc, UIObject prevObj)
		{
			if (menuHead != null)
				updateTitle();
		}

		protected virtual void popedFunc(NavigatorController nc, UIObject prevObj)
		{
			if (menuHead != null)
				updateTitle();
		}

		protected virtual void onRequestJoin(bool isDirectLogin)
		{
		}

		protected virtual void onCreateSucess()
		{
		}

		protected virtual void send_message(object clickParam)
		{
		}

		protected virtual void indexChangedFunc(int idx)
		{
		}

		protected virtual void pageChangedHandler(int page)
		{
		}

		protected virtual void pageLoaded(int cur, int total, List<AllianceMemberVO> list)
		{
		}

		protected virtual void idxChgFunc(int idx)
		{
		}

		public virtual void buttonChangedFunc(ToggleButton tb)
		{
		}

		protected virtual void alrt_gotoPage(int page)
		{
		}

		public virtual void list_loaded(int cp, int tp, UnityScript.Lang.Array list)
		{
		}

		protected virtual void list_loaded2(HashObject result, UnityScript.Lang.Array list)
		{
		}

		protected virtual void gotoAllianceReportDetail(object data)
		{
		}
	}
}
