/*
 * Shows the selected tab's content or, once sub menus are pushed, the top of subMenuStack.
 * PushSubMenu and PopSubMenu change the stack at once and set curState; Update then steps the
 * TransHorMove through UpdateTransition until IsFin. At that point priv_transFin returns to IDLE
 * and calls prot_OnSubMenuTransFin. oldMenu and popMenu keep the two ends of a move so that
 * DrawSubMenu can draw both. Any new push, pop, clear or pop-over first finishes a running move
 * instantly, so only one move runs at a time. A tab change seen in DrawTitle drops the whole
 * stack.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace KBN
{
	// A menu made of tabs (tabArray, chosen by the title tool bar titleTab) and of a stack of
	// sub menus pushed over the tab content with a horizontal move.
	[Serializable]
	public partial class ComposedMenu : Menu
	{
		/// <summary>
		/// IDLE, Normal and DIS_PLAY share the value 0, so testing against any of them means no
		/// move is running; PUSH_SUB_MENU is 1 and POP_SUB_MENU is 2.
		/// </summary>
		public enum State
		{
			IDLE = 0,
			Normal = IDLE,
			DIS_PLAY = IDLE,
			PUSH_SUB_MENU,
			POP_SUB_MENU
		}

		public MenuHead menuHead;
		public ToolBar titleTab;
		public UIObject[] tabArray;
		/// <summary>
		/// Index into tabArray, rewritten every frame from titleTab.Draw in DrawTitle; an index
		/// outside tabArray gives no content (priv_tabContent returns null).
		/// </summary>
		public int selectedTab;
		/// <summary>
		/// The tab DrawTitle saw last; when selectedTab differs from it, the sub menu stack is
		/// cleared.
		/// </summary>
		protected int lastTab;

		/// <summary>
		/// Bottom first; the last entry is the one updated and drawn when idle.
		/// </summary>
		[NonSerialized]
		public List<SubMenu> subMenuStack = new List<SubMenu>();
		[NonSerialized]
		public State curState = State.IDLE;
		[NonSerialized]
		protected TransHorMove trans = new TransHorMove();
		/// <summary>
		/// The sub menu moving out during POP_SUB_MENU. It is already off the stack, so it is kept
		/// here for DrawSubMenu until priv_transFin hands it to the hook.
		/// </summary>
		[NonSerialized]
		protected SubMenu popMenu;
		/// <summary>
		/// The sub menu under the top (null means the tab content): the start of a push or the end
		/// of a pop.
		/// </summary>
		[NonSerialized]
		protected SubMenu oldMenu;

		public virtual bool isInSubMenu
		{
			get
			{
				return subMenuStack.Count > 0;
			}
		}

		public override void Init()
		{
			base.Init();
			priv_initState();
			// the head is a part of the menu's prefab that its subclasses use straight after this
			if (menuHead != null)
			{
				menuHead.Init();
			}
		}

		/// <summary>
		/// Creates the stack and the move object when they are null, and puts the menu back on its
		/// first tab with no move running.
		/// </summary>
		private void priv_initState()
		{
			if (subMenuStack == null)
			{
				subMenuStack = new List<SubMenu>();
			}
			if (trans == null)
			{
				trans = new TransHorMove();
			}
			curState = State.IDLE;
			selectedTab = 0;
			lastTab = 0;
		}

		// The composed menu's own part of a subclass's Init: the menu, its head and title tabs;
		// with initTabs, also the tab contents already in tabArray (subclasses that fill tabArray
		// after this call init their tabs themselves).
		public override void Init(bool initTabs)
		{
			base.Init();
			priv_initState();
			if (menuHead != null)
			{
				menuHead.Init();
			}
			if (titleTab != null)
			{
				titleTab.Init();
			}
			if (initTabs && tabArray != null)
			{
				for (int i = 0; i < tabArray.Length; i++)
				{
					if (tabArray[i] != null)
					{
						tabArray[i].Init();
					}
				}
			}
		}

		public override void OnPush(object param)
		{
			base.OnPush(param);
			if (titleTab != null)
			{
				titleTab.selectedIndex = selectedTab;
			}
			// a menu closed on a sub menu (whose stack its OnPop cleared) shows its content again
			if (subMenuStack.Count == 0)
			{
				UIObject content = priv_tabContent();
				if (content != null)
				{
					content.SetVisible(true);
				}
			}
		}

		public override void OnPop()
		{
			base.OnPop();
			// A move still running is finished at once, and its hook fires before the stack is
			// cleared; ClearMenuStack then pops every sub menu that remains.
			if (curState == State.PUSH_SUB_MENU)
			{
				trans.instantFinishTrans(true);
				priv_transFin();
			}
			else if (curState == State.POP_SUB_MENU)
			{
				trans.instantFinishTrans(false);
				priv_transFin();
			}
			ClearMenuStack();
		}

		public virtual void CloseMenu(object param)
		{
			close();
		}

		// The content under the sub menus: the selected tab.
		protected UIObject priv_tabContent()
		{
			if (tabArray == null || selectedTab < 0 || selectedTab >= tabArray.Length)
			{
				return null;
			}
			return tabArray[selectedTab];
		}

		public virtual SubMenu GetTopSubMenu()
		{
			return subMenuStack.Count > 0 ? subMenuStack[subMenuStack.Count - 1] : null;
		}

		public virtual void PushSubMenu(SubMenu menu, object param)
		{
			if (menu == null)
			{
				return;
			}
			if (curState != State.IDLE)
			{
				priv_finishTransition();
			}
			// Read before the new menu is added: the previous top sub menu, or the tab content
			// when the stack is empty.
			UIObject from = subMenuStack.Count > 0 ? (UIObject)subMenuStack[subMenuStack.Count - 1] : priv_tabContent();
			oldMenu = subMenuStack.Count > 0 ? subMenuStack[subMenuStack.Count - 1] : null;
			// A menu that already has a parent keeps it.
			if (menu.m_parent == null)
			{
				menu.m_parent = this;
			}
			subMenuStack.Add(menu);
			menu.SetVisible(true);
			menu.SetDisabled(false);
			// OnPush runs before the move starts, so the sub menu has its data the first time it
			// is drawn.
			menu.OnPush(param);
			curState = State.PUSH_SUB_MENU;
			trans.StartTrans(from, menu);
		}

		public virtual void PopSubMenu()
		{
			if (subMenuStack.Count < 1)
			{
				return;
			}
			if (curState != State.IDLE)
			{
				priv_finishTransition();
			}
			popMenu = subMenuStack[subMenuStack.Count - 1];
			// The menu leaves the stack at once, so isInSubMenu turns false as soon as the last
			// one is popped, even though it is still moving out.
			subMenuStack.RemoveAt(subMenuStack.Count - 1);
			oldMenu = subMenuStack.Count > 0 ? subMenuStack[subMenuStack.Count - 1] : null;
			UIObject to = oldMenu != null ? (UIObject)oldMenu : priv_tabContent();
			if (to != null)
			{
				// Made visible before the move so that it is drawn under the leaving menu.
				to.SetVisible(true);
			}
			// OnPop is called when the move starts, not when it ends.
			popMenu.OnPop();
			curState = State.POP_SUB_MENU;
			trans.StartTrans(popMenu, to);
		}

		// Drops every sub menu at once and shows the tab content.
		public virtual void ClearMenuStack()
		{
			if (curState != State.IDLE)
			{
				priv_finishTransition();
			}
			// Pops from the top down, calling OnPop and hiding each; these menus get no move and
			// no prot_OnSubMenuTransFin.
			for (int i = subMenuStack.Count - 1; i >= 0; i--)
			{
				subMenuStack[i].OnPop();
				subMenuStack[i].SetVisible(false);
			}
			subMenuStack.Clear();
			UIObject content = priv_tabContent();
			if (content != null)
			{
				content.SetVisible(true);
			}
			popMenu = null;
			oldMenu = null;
		}

		// One step of the running sub menu move.
		public virtual void UpdateTransition()
		{
			// Pushes step with FadeinUpdate and pops with FadeoutUpdate; once IsFin reports the
			// end, priv_transFin settles the state.
			if (curState == State.PUSH_SUB_MENU)
			{
				trans.FadeinUpdate();
			}
			else if (curState == State.POP_SUB_MENU)
			{
				trans.FadeoutUpdate();
			}
			if (curState != State.IDLE && trans.IsFin())
			{
				priv_transFin();
			}
		}

		private void priv_finishTransition()
		{
			// Passes true for a push and false for a pop, then runs the same finish as a move that
			// ended by itself.
			trans.instantFinishTrans(curState == State.PUSH_SUB_MENU);
			priv_transFin();
		}

		private void priv_transFin()
		{
			// Read before curState is reset. curState is IDLE before the hook runs, so a push or
			// pop made inside the hook starts a new move instead of finishing this one again.
			bool isPush = curState == State.PUSH_SUB_MENU;
			curState = State.IDLE;
			if (isPush)
			{
				// The push hook gets GetTopSubMenu, which subclasses may override.
				prot_OnSubMenuTransFin(GetTopSubMenu(), true);
			}
			else if (popMenu != null)
			{
				SubMenu popped = popMenu;
				// Cleared before the hook is called, so the pop hook gets the menu through its
				// argument only.
				popMenu = null;
				prot_OnSubMenuTransFin(popped, false);
			}
		}

		// Called when a sub menu has finished coming in (isPush) or going out.
		protected virtual void prot_OnSubMenuTransFin(SubMenu menu, bool isPush)
		{
		}

		public virtual void PlayModalOpen()
		{
			SoundMgr.instance().PlayEffect("modal_open", "Audio/");
		}

		public override void Update()
		{
			base.Update();
			// While a move runs, only the move advances; the Update of neither end is called.
			if (curState != State.IDLE)
			{
				UpdateTransition();
				return;
			}
			SubMenu top = GetTopSubMenu();
			if (top != null)
			{
				top.Update();
				return;
			}
			UIObject content = priv_tabContent();
			if (content != null)
			{
				content.Update();
			}
		}

		public override void FixedUpdate()
		{
			base.FixedUpdate();
			SubMenu top = GetTopSubMenu();
			// Only the top sub menu gets FixedUpdate, and only when no move runs; the tab content
			// gets none here.
			if (curState == State.IDLE && top != null)
			{
				top.FixedUpdate();
			}
		}

		public override void handleNotification(string type, object body)
		{
			// Every sub menu on the stack gets the notification, bottom first. The tab content and
			// a popMenu that is still moving out get none.
			for (int i = 0; i < subMenuStack.Count; i++)
			{
				subMenuStack[i].handleNotification(type, body);
			}
		}

		// The menu's background and its head (menus that draw their head themselves override this).
		public override void DrawBackground()
		{
			base.DrawBackground();
			if (menuHead != null)
			{
				menuHead.Draw();
			}
		}

		public override void DrawTitle()
		{
			if (frameTop != null)
			{
				frameTop.Draw();
			}
			if (titleTab != null)
			{
				// titleTab.Draw returns the chosen index. A change drops all sub menus so that
				// none stays over another tab's content.
				selectedTab = titleTab.Draw();
				if (lastTab != selectedTab)
				{
					ClearMenuStack();
					lastTab = selectedTab;
				}
			}
			prot_drawFrameLine();
		}

		// The line under the title bar.
		protected override void prot_drawFrameLine()
		{
			// titleBack stands in for the line only when there is no frameTop.
			if (frameTop != null || titleBack == null)
			{
				return;
			}
			titleBack.Draw();
		}

		public override void DrawItem()
		{
			// Also taken when the stack is empty but the last sub menu is still moving out, so
			// that both ends are drawn.
			if (subMenuStack.Count > 0 || curState != State.IDLE)
			{
				DrawSubMenu();
				return;
			}
			UIObject content = priv_tabContent();
			if (content != null)
			{
				content.Draw();
			}
		}

		// Draws the top sub menu, or both ends of a running move (the top of the stack itself: a
		// menu's GetTopSubMenu may answer only a page to go back from).
		protected virtual void DrawSubMenu()
		{
			if (curState == State.PUSH_SUB_MENU)
			{
				// For a push, the previous top (or the tab content) is drawn first, under the
				// incoming menu.
				UIObject from = oldMenu != null ? (UIObject)oldMenu : priv_tabContent();
				if (from != null)
				{
					from.Draw();
				}
				SubMenu top = subMenuStack.Count > 0 ? subMenuStack[subMenuStack.Count - 1] : null;
				if (top != null)
				{
					top.Draw();
				}
			}
			else if (curState == State.POP_SUB_MENU)
			{
				// For a pop, the menu now on top (or the tab content) is drawn under the one
				// leaving.
				UIObject to = oldMenu != null ? (UIObject)oldMenu : priv_tabContent();
				if (to != null)
				{
					to.Draw();
				}
				if (popMenu != null)
				{
					popMenu.Draw();
				}
			}
			else
			{
				SubMenu top = subMenuStack.Count > 0 ? subMenuStack[subMenuStack.Count - 1] : null;
				if (top != null)
				{
					top.Draw();
				}
			}
		}

		public override void OnPopOver()
		{
			// A running move is finished before the base handles the menu being covered, so the
			// hooks fire first.
			if (curState != State.IDLE)
			{
				priv_finishTransition();
			}
			base.OnPopOver();
		}

		// Hooks that first-commit subclasses override (the base has nothing to add).

		public virtual int getSelectServeId()
		{
			// Every hook below has an empty body or returns its type's default: 0, false or null.
			return 0;
		}

		public virtual void setNeedItemCount(int count)
		{
		}

		public virtual int getNeedItemCount()
		{
			return 0;
		}

		public virtual long getMigrateTime()
		{
			return 0;
		}

		public virtual bool getCoverSwitch()
		{
			return false;
		}

		public virtual void getWordrList(object param)
		{
		}

		public virtual void wordListSort()
		{
		}

		public virtual void OpenConditionMenu()
		{
		}

		public virtual void UpdateMenu(bool isResetPos)
		{
		}

		public virtual void GoBackMenu()
		{
		}

		public virtual void TweenPositionFinish()
		{
		}

		public virtual void SetUGUIMOnsterTp()
		{
		}

		public virtual void OpenTip(int count)
		{
		}

		public virtual void CloseTip()
		{
		}

		public virtual void GetDummy()
		{
		}

		public virtual void GetHelp()
		{
		}

		public virtual void backFunc()
		{
		}

		public virtual void Attack()
		{
		}

		public virtual void GetOfferList()
		{
		}

		public virtual void refreshOfferList()
		{
		}

		public virtual void afterUpdateSeed()
		{
		}

		public virtual void refreshOfferPaymentData(int offerId)
		{
		}

		public virtual void getPageIndex(int type)
		{
		}

		public virtual void setToPage(int pageIndex)
		{
		}

		public virtual void SetTitle(int curPage)
		{
		}

		public virtual bool OnQuitButton()
		{
			return false;
		}

		public virtual void OpenGamebleAfterPrivetorID()
		{
		}

		public virtual void OpenPrivetorId(object param)
		{
		}

		public virtual void OpenGameCenterId(object param)
		{
		}

		public virtual void SwitchToLoginState()
		{
		}

		public virtual void SwitchToPrivetorID()
		{
		}

		public virtual void SwitchToHelp()
		{
		}

		public virtual void ClickAttackItem(object param)
		{
		}

		protected virtual void handlAttackUpdate(object body)
		{
		}

		public virtual void SetCityName(int plainId)
		{
		}

		public virtual void handleEmpty()
		{
		}

		public virtual void successDeleteMesReportNew()
		{
		}

		public virtual void successDeleteMesInboxNew()
		{
		}

		public virtual void handleCompose()
		{
		}

		public virtual void handleMarkAsRead()
		{
		}

		public virtual void hanldeEdit()
		{
		}

		public virtual bool isEdit()
		{
			return false;
		}

		public virtual void clickShareReport(object param)
		{
		}

		public virtual void PopShareReport()
		{
		}

		public virtual void resetTipAndAlert()
		{
		}

		public virtual void clickCompose(object param)
		{
		}

		public virtual void clickInbox(object param)
		{
		}

		public virtual void clickReport(object param)
		{
		}

		public virtual bool isListItemSelectAll()
		{
			return false;
		}

		public virtual bool isEditable()
		{
			return false;
		}

		public virtual void changePageWhenDelMessage(int deleteNum)
		{
		}

		public virtual void resetComponentsUnclicked()
		{
		}

		public virtual void resetPageInfor()
		{
		}

		public virtual void resetMessageCurPage()
		{
		}

		public virtual void fillView(bool isRefresh)
		{
		}

		public virtual void setEmailItemRead(int type, int index)
		{
		}

		public virtual void resultGetInboxList(HashObject _result, UnityScript.Lang.Array headers)
		{
		}

		public virtual void resultGetSysInboxList(HashObject _result, UnityScript.Lang.Array headers)
		{
		}

		public virtual void resultGetReportList(UnityScript.Lang.Array headers)
		{
		}

		public virtual void resultGetOutBoxList(HashObject rslt, UnityScript.Lang.Array headers)
		{
		}

		public virtual void Search()
		{
		}

		public virtual void ClearKeyword()
		{
		}

		public virtual void toolBarTypes_SelectedIndex_Changed()
		{
		}

		public virtual void toolBarDateTypes_SelectedIndex_Changed()
		{
		}

		public virtual void OnOk(object param)
		{
		}

		public virtual void SetPageSelect(int page)
		{
		}

		public virtual void RefreshOfferPage()
		{
		}

		public virtual void UpdateItemList()
		{
		}

		public virtual void OnPageLeft()
		{
		}

		public virtual void OnPageRight()
		{
		}

		/// <summary>
		/// The new modifier hides the member of the same name inherited from Menu and starts a
		/// separate virtual slot. A call through a Menu reference reaches Menu's own method, not
		/// overrides of this one.
		/// </summary>
		protected new virtual void inputPager_Changed(int pageIndex)
		{
		}

		public virtual void handleDelete()
		{
		}

		public virtual void getInboxList(HashObject _result, UnityScript.Lang.Array headers, MessageCacheType _type)
		{
		}

		protected virtual System.Collections.Generic.List<KBN.Payment.PaymentElement> GetPaymentListForShow()
		{
			// The default of a List is null, not an empty list.
			return default(System.Collections.Generic.List<KBN.Payment.PaymentElement>);
		}

		protected virtual void PrepareItemList(bool needSpecialItem, KBN.Payment.Notice notice)
		{
		}

		public virtual void OpenHeroDetail(HeroInfo heroInfo)
		{
		}

		/// <summary>
		/// An overload of the void getPageIndex(int) above; this one returns an index, 0 here.
		/// </summary>
		public virtual int getPageIndex(PaymentOfferData data)
		{
			return 0;
		}

		protected virtual void AddPayItemsToScrollView(bool needSpecialItem, System.Collections.Generic.List<KBN.Payment.PaymentElement> showList, KBN.Payment.Notice notice)
		{
		}

		protected virtual void RepermutateShowList(System.Collections.Generic.List<KBN.Payment.PaymentElement> showList, KBN.Payment.Notice notice)
		{
		}

		// Overridden with the screen's own return type (covariant return).
		public virtual ListItem GetSelectPageItem(int page)
		{
			return null;
		}
	}
}
