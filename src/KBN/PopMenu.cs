/*
 * Gives every pop-up its base layout on a 640 by 960 reference screen. setLayout centres the menu
 * rect, then ResetLayoutWithRectOffset fits the frame, places the close button and title when the
 * prefab left them without width, and sets contentRect for the body. Drawing uses the frame label
 * when setDefautlFrame is on, plus the title and the close button. Most other members are virtual
 * hooks that do nothing or return a zero, empty or null value here, so a screen that calls one
 * without overriding it gets that default. PushCustomDialog routes confirm dialogs through
 * KBN.MenuMgr.
 */
using System;
using UnityEngine;

namespace KBN
{
	// A menu that pops up over the screen in a frame, with a title and a close button at its
	// top right. MenuMgr shows it through a PopMenuComponent (darkened background, zoom in).
	[Serializable]
	public partial class PopMenu : Menu
	{
		/// <summary>
		/// With these sizes the default layout is rect (20,160,600,640) on the 640 by 960 screen.
		/// </summary>
		protected const int DEFAULT_WIDTH = 600;
		protected const int DEFAULT_HEIGHT = 640;

		public SimpleLabel frameSimpleLabel;
		public float offsetY;
		/// <summary>
		/// Starts true, so pop-ups keep their ratio unless set otherwise.
		/// </summary>
		protected bool m_lockRadio = true;
		protected Rect contentRect;

		// When true the pop-up keeps its width/height ratio on screens of another shape.
		public bool LockRadio
		{
			get
			{
				return m_lockRadio;
			}
			set
			{
				m_lockRadio = value;
			}
		}

		// A pop-up whose prefab gave it no layout gets the default one (centred, its frame, title
		// and close button placed).
		protected override void prot_defaultLayout()
		{
			setDefautLayout();
		}

		// Centres the pop-up on the screen with the given size and lays out its frame.
		public virtual void setLayout(int wid, int hgt)
		{
			// Integer halving: a width of 601 gives x 19, and a size wider or taller than the
			// reference screen gives a negative position.
			rect = new Rect((640 - wid) / 2, (960 - hgt) / 2, wid, hgt);
			resetLayout();
		}

		public virtual void setDefautLayout()
		{
			setLayout(DEFAULT_WIDTH, DEFAULT_HEIGHT);
		}

		/// <summary>
		/// Same as ResetLayoutWithRectOffset with a zero offset, so frame and menu rect match in
		/// size.
		/// </summary>
		public override void resetLayout()
		{
			ResetLayoutWithRectOffset(new RectOffset(0, 0, 0, 0));
		}

		// Puts the frame inside the menu rect less the offset; a close button or title that has
		// no place yet goes to the frame's top right corner / across its top.
		public void ResetLayoutWithRectOffset(RectOffset offset)
		{
			// A null offset acts as no offset.
			if (offset == null)
			{
				offset = new RectOffset(0, 0, 0, 0);
			}
			// Frame coordinates start at offset.left and offset.top rather than at rect.x and
			// rect.y; with zero offset and the default size the frame is (0,0,600,640).
			Rect frame = new Rect(offset.left, offset.top, rect.width - offset.left - offset.right, rect.height - offset.top - offset.bottom);
			if (frameSimpleLabel != null)
			{
				frameSimpleLabel.rect = frame;
			}
			// A width of 0 or less marks an unplaced control, so a layout set in the prefab is
			// kept; by default the close button lands at (530,10,60,60).
			if (btnClose != null && btnClose.rect.width <= 0)
			{
				btnClose.rect = new Rect(frame.xMax - 70, frame.y + 10, 60, 60);
			}
			// By default the title spans (70,15,460,60), leaving 70 on each side for the close
			// button.
			if (title != null && title.rect.width <= 0)
			{
				title.rect = new Rect(frame.x + 70, frame.y + 15, frame.width - 140, 60);
			}
			// Always rewritten, even when the buttons kept their own places: 20 in at the sides
			// and bottom and 80 below the frame's top, giving (20,80,560,540) by default;
			// setContentRect can replace it afterwards.
			contentRect = new Rect(frame.x + 20, frame.y + 80, frame.width - 40, frame.height - 100);
		}

		public virtual void setTitleY(int y)
		{
			// Only the title's y changes; its x, width and height stay as laid out, and with no
			// title nothing happens.
			if (title != null)
			{
				title.rect.y = y;
			}
		}

		public virtual void setContentRect(Rect _contentRect)
		{
			// Replaces the rect computed by ResetLayoutWithRectOffset until the next layout reset
			// writes it again.
			contentRect = _contentRect;
		}

		public virtual void setButtonText(string confirmTxt, string cancelTxt)
		{
		}

		public virtual void setDefaultButtonText()
		{
		}

		public override void DrawBackground()
		{
			// When setDefautlFrame is off or there is no frame label, the base background is drawn
			// instead.
			if (setDefautlFrame && frameSimpleLabel != null)
			{
				frameSimpleLabel.Draw();
			}
			else
			{
				base.DrawBackground();
			}
		}

		public override void DrawTitle()
		{
			if (title != null)
			{
				title.Draw();
			}
		}

		// The close button, drawn after the pop-up's own items whatever they draw (a pop-up that
		// draws it itself draws it twice at one place, as the game does).
		protected override void DrawCloseButton()
		{
			if (btnClose != null)
			{
				btnClose.Draw();
			}
		}

		// Hooks that first-commit subclasses override (the base has nothing to add).

		protected int _minMight;
		/// <summary>
		/// Returns the backing field, 0 unless a subclass sets it; MinLevel, TargetRect and
		/// MemberUserID work the same way.
		/// </summary>
		public virtual int MinMight
		{
			get
			{
				return _minMight;
			}
		}

		protected int _minLevel;
		public virtual int MinLevel
		{
			get
			{
				return _minLevel;
			}
		}

		protected virtual void checkAllianceHelp()
		{
		}

		/// <summary>
		/// Base answers are neutral: no time left here and, from GetInstantFinishCost, a cost of 0.
		/// </summary>
		public virtual long getTimeLeft()
		{
			return 0;
		}

		public virtual int GetInstantFinishCost()
		{
			return 0;
		}

		public virtual void useInstantSpeedUp()
		{
		}

		public virtual void SetItems()
		{
		}

		public virtual void useTechInstantSpeedUp()
		{
		}

		public virtual void SetTechnologyItems()
		{
		}

		public virtual void SetRallyItems()
		{
		}

		public virtual void SetCollectItems()
		{
		}

		public virtual void UpdateTechItems()
		{
		}

		public virtual void UpdateItems()
		{
		}

		protected virtual void handler_AllianceHelp_NotFit(object param)
		{
		}

		protected virtual void handler_AllianceHelp(object param)
		{
		}

		protected virtual void requestHelp()
		{
		}

		protected virtual void requestOk(HashObject result)
		{
		}

		public virtual void handleBuyAndUse()
		{
		}

		protected virtual void setButtonStatus(bool isself)
		{
		}

		protected virtual void mote_result1(int newType)
		{
		}

		protected virtual void removeM_result()
		{
		}

		public virtual void MigrateWait(System.Collections.Hashtable param)
		{
		}

		public virtual void MigrateSuccess(System.Collections.Hashtable param)
		{
		}

		public virtual void MigrateFailed(System.Collections.Hashtable param)
		{
		}

		public virtual void SetDefault()
		{
		}

		public virtual void OnCancelClick()
		{
		}

		public virtual void shareOkClick()
		{
		}

		public virtual void shareCancelClick()
		{
		}

		public virtual void OnCloseClick()
		{
		}

		public virtual void SetCollectResourceItems()
		{
		}

		public virtual void handleReset()
		{
		}

		protected virtual void senderFunc(string toStr, string subject, string message)
		{
		}

		protected virtual void sendOk()
		{
		}

		public virtual void SetScrollData(int vipLevel)
		{
		}

		/// <summary>
		/// Empty in the base, like the hooks around it: the delegate passed is dropped unless a
		/// subclass stores it.
		/// </summary>
		public virtual void setAction(MulticastDelegate func)
		{
		}

		public virtual void OnConfirmClick()
		{
		}

		protected virtual void valueChangedFunc(bool b)
		{
		}

		protected virtual void openMyItem(object clickParam)
		{
		}

		protected Rect _targetRect;
		public virtual Rect TargetRect
		{
			get
			{
				return _targetRect;
			}
		}

		public virtual void handleClickLeft()
		{
		}

		public virtual void handleClickRight()
		{
		}

		public virtual void UpdateMenu()
		{
		}

		public virtual void CalcCost()
		{
		}

		protected override ConfirmDialog PushCustomDialog(string content, string title, System.Action<object> okFun, System.Action<object> cancelFun)
		{
			// With no MenuMgr instance no dialog is shown and null is returned.
			KBN.MenuMgr menuMgr = KBN.MenuMgr.instance;
			if (menuMgr == null)
			{
				return null;
			}
			// The dialog object is taken from getConfirmDialog before the push and returned to the
			// caller.
			ConfirmDialog dialog = menuMgr.getConfirmDialog();
			menuMgr.PushConfirmDialog(content, title, okFun, cancelFun);
			return dialog;
		}

		public virtual void SetCombatStatsVisible(bool _value)
		{
		}

		public virtual void SetAllianceFiveBtnAtMap()
		{
		}

		public virtual void SetFiveBtnAtMap()
		{
		}

		public virtual void SetTwoBtnAtRank()
		{
		}

		public virtual void SetOneBtnAtChat()
		{
		}

		public virtual void PopOKFunc(HashObject result)
		{
		}

		public virtual void okFunc(HashObject result)
		{
		}

		public virtual void errorFunc(string msg, string errorCode)
		{
		}

		protected virtual void OnN(object param)
		{
		}

		/// <summary>
		/// Empty here: calling it on a base PopMenu leaves the close button as it is.
		/// </summary>
		public virtual void SetCloseAble(bool b)
		{
		}

		protected virtual void OnClose(object param)
		{
		}

		protected virtual void OnY(object param)
		{
		}

		public virtual void SetListData()
		{
		}

		protected virtual void layout()
		{
		}

		public virtual void setMsgLayout(int x, int y, int w, int h)
		{
		}

		public virtual void setLine1Layout(int x, int y, int w, int h)
		{
		}

		public virtual void setLine2Layout(int x, int y, int w, int h)
		{
		}

		public virtual void setextraLabeLayout(int x, int y, int w, int h)
		{
		}

		public virtual void setextraLabe2Layout(int x, int y, int w, int h)
		{
		}

		public virtual void setextraLabe3Layout(int x, int y, int w, int h)
		{
		}

		public virtual void setextraLabe4Layout(int x, int y, int w, int h)
		{
		}

		public virtual void setextraLabe6Layout(int x, int y, int w, int h)
		{
		}

		public virtual void setextraLabe5Layout(int x, int y, int w, int h)
		{
		}

		public virtual void settimeRemainingLayout(int x, int y, int w, int h)
		{
		}

		public virtual void setIconLayout(int x, int y, int w, int h)
		{
		}

		public virtual void setBG1Layout(int x, int y, int w, int h)
		{
		}

		public virtual void setBG2Layout(int x, int y, int w, int h)
		{
		}

		public virtual void setBG3Layout(int x, int y, int w, int h)
		{
		}

		public virtual void setLighticonLayout(int x, int y, int w, int h)
		{
		}

		public virtual void SetExtraLabeTxtColor(FontColor color)
		{
		}

		public virtual void setMsgTxtColor(FontColor color)
		{
		}

		public virtual void OnDestroy()
		{
		}

		public virtual void newInitComponent(bool isInit)
		{
		}

		public virtual void setAnimation()
		{
		}

		public virtual void RefreshReturnGems()
		{
		}

		public virtual void RefreshButtons()
		{
		}

		public virtual void Lingqu()
		{
		}

		public virtual void HelpInfo()
		{
		}

		public virtual void okFun(HashObject result)
		{
		}

		public virtual void RequestBoost(int heroItemType)
		{
		}

		/// <summary>
		/// Both RequestBoost overloads are empty here; a call with or without a count does nothing
		/// unless overridden.
		/// </summary>
		public virtual void RequestBoost(int heroItemType, int times)
		{
		}

		public virtual void OnPrestige()
		{
		}

		public virtual void OnCancel()
		{
		}

		protected virtual void openPayment(object clickParam)
		{
		}

		public virtual void SetMsg(string txt)
		{
		}

		public virtual void lockScreen(bool isTimeType, long time)
		{
		}

		public virtual void setAction(string str, MulticastDelegate func)
		{
		}

		public virtual void setButtonName(string str)
		{
		}

		public virtual bool IsCloseVisible()
		{
			// False when there is no close button, else whatever isVisible reports.
			return btnClose != null && btnClose.isVisible();
		}

		public virtual void SetTip(string txt)
		{
		}

		public virtual void SetMightValue()
		{
		}

		public virtual void allHide()
		{
		}

		public virtual void StartTeleport()
		{
		}

		public virtual void updateTimeBase()
		{
		}

		public virtual void SetContent(string msg, Boo.Lang.ICallable okFunc)
		{
		}

		protected int _memberUserID;
		public virtual int MemberUserID
		{
			get
			{
				return _memberUserID;
			}
		}

		public virtual void SetData(int usrID, int userOfficerType, bool isReadOnly, Boo.Lang.ICallable onOKClick)
		{
		}

		public virtual void GotoOfferMenu(object clickParam)
		{
		}

		public virtual void ShowMsg()
		{
		}

		public virtual string getMessageKey(int type, int step)
		{
			// Empty string by default, so a caller building text from it gets nothing until a
			// subclass overrides it.
			return string.Empty;
		}

		public virtual void nextStep()
		{
		}

		public virtual void InitFullClickBtn()
		{
		}

		protected virtual void setLayout()
		{
		}

		public virtual void handleArrawClick()
		{
		}

		public virtual void initComponent(int type, bool isInit)
		{
		}

		public virtual void setAnimation(string type)
		{
		}

		public virtual void ReturnBack()
		{
		}

		public virtual void InitProvinceData()
		{
		}

		protected virtual void memberLoaded(object[] list)
		{
		}

		public virtual bool HeroCanUseLevelUpItem(InventoryInfo heroItem)
		{
			// The base says no hero item can be used.
			return false;
		}

		protected virtual System.Collections.Generic.List<KBN.Payment.PaymentElement> GetPaymentListForShow()
		{
			// The default of a List type is null, so callers get null, not an empty list, from the
			// base.
			return default(System.Collections.Generic.List<KBN.Payment.PaymentElement>);
		}

		public virtual void SetPaymentItem(string Description, string ProductName, KBN.Payment.PaymentElement PayItem)
		{
		}

		protected virtual void PrepareItemList(bool needSpecialItem, KBN.Payment.Notice notice)
		{
		}

		protected virtual void AddPayItemsToScrollView(bool needSpecialItem, System.Collections.Generic.List<KBN.Payment.PaymentElement> showList, KBN.Payment.Notice notice)
		{
		}

		protected virtual void RepermutateShowList(System.Collections.Generic.List<KBN.Payment.PaymentElement> showList, KBN.Payment.Notice notice)
		{
		}

		protected virtual void info_loaded(GeneralUserInfoVO gvo)
		{
		}

		/// <summary>
		/// A second SetData overload, separate from the four-argument one above, taking a
		/// technology.
		/// </summary>
		public virtual void SetData(global::TechnologyInfo temp)
		{
		}

		// Overridden with the screen's own return type (covariant return).
		public virtual object GetCellDisplayDataAtIndex(int index)
		{
			// A caller gets null unless the screen overrides it.
			return null;
		}
	}
}
