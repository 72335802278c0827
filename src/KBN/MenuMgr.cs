/*
 * An abstract Unity component that every menu call goes through. Its static instance is read
 * through getInstance. The short overloads for PushMenu, SwitchMenu, sendNotification and
 * PushConfirmDialog fill in defaults and forward to abstract members that the subclass implements.
 * Unity runs the subclass's Awake, then Start, which calls InitMainMenu. getConfirmDialog lays out
 * the shared dialog only on the call that finds catch_confirmDialog null. After that it hands back
 * the same object with whatever layout callers gave it.
 */
using System;
using System.Collections;
using Boo.Lang;
using UnityEngine;

namespace KBN
{
	// Base of the menu manager (the global MenuMgr component of level 1 derives from it).
	// It holds the menu stack state that both sides share: the registered instance, the
	// current menu, the network block flag, the confirm dialog. The stack work itself is
	// done by the subclass.
	[Serializable]
	public abstract class MenuMgr : MonoBehaviour
	{
		// The one MenuMgr of the game: the subclass sets it in its Awake.
		public static MenuMgr instance;

		// The Android back key pops menus only while this is set.
		public static bool androidBackEnable = true;

		/// <summary>
		/// getConfirmDialog uses this with no null check, so it must be set before the first
		/// getConfirmDialog call.
		/// </summary>
		public ConfirmDialog confirmDialog;

		// The confirm dialog handed out since the last push: callers lay it out before
		// PushConfirmDialog fetches it again.
		protected ConfirmDialog catch_confirmDialog;

		/// <summary>
		/// Nothing in this base class reads or writes it; the subclass keeps the current menu here.
		/// </summary>
		protected Menu curMenu;

		// While set, the menus wait for the network: the net connect menu is shown instead.
		public bool bNetBlock;

		public bool isAvaWaitingLabelVisible;

		/// <summary>
		/// Only InitIphonexFrame sets it, and IphonexFrame exposes it read-only, so it stays false
		/// until the subclass calls InitIphonexFrame.
		/// </summary>
		protected bool iphonexFrame;

		public static MenuMgr getInstance()
		{
			return instance;
		}

		// Unity calls Start after Awake: the menus of level 1 are set up before GameMain pushes any.
		public virtual void Start()
		{
			// Start is virtual: a subclass that overrides it without calling base.Start never runs
			// InitMainMenu.
			InitMainMenu();
		}

		/// <summary>
		/// The backing field is static, so setting this through any MenuMgr reference changes the
		/// flag for all code.
		/// </summary>
		public bool AndroidBackEnable
		{
			get
			{
				return androidBackEnable;
			}
			set
			{
				androidBackEnable = value;
			}
		}

		/// <summary>
		/// Reads and writes bNetBlock directly; it adds no check and raises no notification.
		/// </summary>
		public bool netBlock
		{
			get
			{
				return bNetBlock;
			}
			set
			{
				bNetBlock = value;
			}
		}

		public bool IphonexFrame
		{
			get
			{
				return iphonexFrame;
			}
		}

		/// <summary>
		/// Only a call that finds catch_confirmDialog null resets the layout and button text and
		/// makes the dialog cancelable. Later calls return the same object untouched, so changes a
		/// caller makes survive until catch_confirmDialog is null again. Nothing in this class sets
		/// it back to null.
		/// </summary>
		public ConfirmDialog getConfirmDialog()
		{
			if (catch_confirmDialog == null)
			{
				confirmDialog.setDefautLayout();
				confirmDialog.setDefaultButtonText();
				confirmDialog.SetCancelAble(true);
				catch_confirmDialog = confirmDialog;
			}
			return catch_confirmDialog;
		}

		// The screens of the iPhone X need the frame around the notch.
		protected void InitIphonexFrame()
		{
			iphonexFrame = _Global.isIphoneX();
		}

		public void SendNotification(string type, object body)
		{
			sendNotification(type, body);
		}

		// A notification of a type alone (no body): sendNotification(object) takes a whole note.
		public void sendNotification(string type)
		{
			// Forwards to the abstract two-argument form with a null body.
			sendNotification(type, null);
		}

		public void PushMenu(string menuName)
		{
			// Same as PushMenu(menuName, null).
			PushMenu(menuName, null);
		}

		public void PushConfirmDialog(string strContent, string titleContent, Action okFunc)
		{
			// The wrapper drops the argument the dialog passes. If okFunc is null, the dialog
			// still gets a non-null handler that does nothing. There is no cancel handler, and
			// autoClose is true.
			PushConfirmDialog(strContent, titleContent, delegate(object param)
			{
				if (okFunc != null)
				{
					okFunc();
				}
			}, null, true);
		}

		// okFunc without argument; cancelFunc: an Action or null (object, so that an argument
		// that fits both forms keeps to the Action<object> one).
		public void PushConfirmDialog(string strContent, string titleContent, Action okFunc, object cancelFunc)
		{
			// as yields null for null and for any value that is not a plain Action, such as an
			// Action<object>. In that case the dialog is given no cancel handler.
			Action cancel = cancelFunc as Action;
			PushConfirmDialog(strContent, titleContent, delegate(object param)
			{
				if (okFunc != null)
				{
					okFunc();
				}
			}, cancel == null ? null : new Action<object>(delegate(object param)
			{
				cancel();
			}), true);
		}

		/// <summary>
		/// Works like the four-argument form above, except that autoClose is passed through instead
		/// of being fixed to true.
		/// </summary>
		public void PushConfirmDialog(string strContent, string titleContent, Action okFunc, object cancelFunc, bool autoClose)
		{
			Action cancel = cancelFunc as Action;
			PushConfirmDialog(strContent, titleContent, delegate(object param)
			{
				if (okFunc != null)
				{
					okFunc();
				}
			}, cancel == null ? null : new Action<object>(delegate(object param)
			{
				cancel();
			}), autoClose);
		}

		public void SwitchMenu(string menuName)
		{
			// Same as SwitchMenu(menuName, null).
			SwitchMenu(menuName, null);
		}

		/// <summary>
		/// Action&lt;object&gt; handlers go straight to the abstract five-argument form with
		/// autoClose true.
		/// </summary>
		public void PushConfirmDialog(string strContent, string titleContent, Action<object> okFunc, Action<object> cancelFunc)
		{
			PushConfirmDialog(strContent, titleContent, okFunc, cancelFunc, true);
		}

		public MainChrom MainChrom
		{
			get
			{
				// as yields null when the main chrome menu is missing or is not a MainChrom, so
				// callers must check for null.
				return GetMainChromeMenu() as MainChrom;
			}
		}

		public abstract MENUSTATE getState();
		/// <summary>
		/// Abstract, so each concrete manager must provide it; Unity calls it before Start.
		/// </summary>
		public abstract void Awake();
		public abstract int getStackNum();
		public abstract bool hasMenuByName(string _menuName);
		public abstract Menu getMenu(string menuClassName);
		public abstract Menu getMenu(string menuClassName, bool bOrig);
		public abstract void getMenuAndCall(string menuClassName, Action<Menu> func);
		public abstract void InitMainMenu();
		public abstract void InitInGameMenu();
		public abstract void InitInGameMenuAfterChangeCity();
		public abstract ChatMenu getChatMenu();
		public abstract AvaChatMenu getAvaChatMenu();
		/// <summary>
		/// PushMenu(string) above ends here; the longer overloads add a transition, a start
		/// position and needCoolDown.
		/// </summary>
		public abstract void PushMenu(string menuName, object param);
		public abstract void PushMenu(string menuName, object param, bool needCoolDown);
		public abstract void PushMenu(string menuName, object param, string transition);
		public abstract void PushMenu(string menuName, object param, string transition, bool needCoolDown);
		public abstract void PushMenu(string menuName, object param, string transition, Vector2 startPosition);
		public abstract void PushMenu(string menuName, object param, string transition, Vector2 startPosition, bool needCoolDown);
		public abstract void PushMenu(string menuName, object param, Transition transition);
		public abstract void PushMenu(string menuName, object param, Transition transition, bool needCoolDown);
		/// <summary>
		/// The push and pop hooks take Boo callables, not C# delegates.
		/// </summary>
		public abstract void RegisterMenuOnPushPrev(ICallable del);
		public abstract void RegisterMenuOnPush(ICallable del);
		public abstract void RegisterMenuOnPushOver(ICallable del);
		public abstract void RegisterMenuOnPopPrev(ICallable del);
		public abstract void RegisterMenuOnPop(ICallable del);
		public abstract void RegisterMenuOnPopOver(ICallable del);
		public abstract void PopMenu(string menuName);
		public abstract void PopMenu(string menuName, string transition);
		public abstract void PopMenu(string menuName, Transition transition);
		/// <summary>
		/// SwitchMenu(string) above ends here.
		/// </summary>
		public abstract void SwitchMenu(string menuName, object param);
		public abstract void SwitchMenu(string menuName, object param, bool needCoolDown);
		public abstract void SwitchMenu(string menuName, object param, string transition);
		public abstract void SwitchMenu(string menuName, object param, string transition, bool needCoolDown);
		public abstract void SwitchMenu(string menuName, object param, Transition transition);
		public abstract void SwitchMenu(string menuName, object param, Transition transition, bool needCoolDown);
		public abstract void pop2Menu(string menuName);
		/// <summary>
		/// Every PushConfirmDialog convenience overload above ends at this five-argument form.
		/// </summary>
		public abstract void PushConfirmDialog(string strContent, string titleContent, Action<object> okFunc, Action<object> cancelFunc, bool autoClose);
		public abstract void PushConfirmDialog(string strContent, string titleContent, Action<object> okFunc, Action<object> cancelFunc, bool autoClose, int itemId, int itemCount);
		public abstract global::EventDoneDialog getEventDoneDialog();
		public abstract void PushEventDoneDialog(object param);
		public abstract void PushPaymentMenu();
		public abstract void PushPaymentMenu(int biType);
		public abstract Menu GetCurMenu();
		public abstract string GetCurMenuName();
		public abstract void SetCurVisible(bool active);
		/// <summary>
		/// Update, OnGUI and FixedUpdate are Unity messages. Being abstract, the concrete component
		/// has to supply them, and Unity calls them on it every frame or every physics step.
		/// </summary>
		public abstract void Update();
		public abstract Menu Top();
		public abstract void UpdateAndroidBackKey();
		public abstract void OnGUI();
		public abstract void FixedUpdate();
		public abstract void OnStartBuild(QueueItem qItem);
		public abstract void OnStartMarch(QueueItem qItem);
		public abstract void OnAddConqueredWild(QueueItem qItem);
		public abstract void onResearch(QueueItem qItem);
		public abstract void OnTrain();
		public abstract void UpdateTrainProgress();
		public abstract void OnDismiss();
		public abstract int GetStackLength();
		public abstract bool CanTouchMap();
		public abstract void UpdateData();
		/// <summary>
		/// SendNotification and sendNotification(string) above both forward here.
		/// </summary>
		public abstract void sendNotification(string type, object body);
		public abstract void sendNotification(object note);
		public abstract void PushMessage(string msg, Rect position);
		public abstract void PushMessage(string msg);
		public abstract void PushMessage(string msg, float showTime, bool showImage);
		public abstract void PushMessage(string msg, Rect startPosition, Rect endPosition);
		public abstract void PushScenceMessage(string msg, Rect startPosition, Rect endPosition);
		public abstract void PushMessage(string msg, Rect startPosition, Rect endPosition, float showTime, bool withImage, bool withSound);
		public abstract void PushQuestRewardMessage(string msg, int questId);
		public abstract void PushDailyQuestRewardMessage(string msg, DailyQuestDataAbstract quest);
		public abstract void PushMessageWithImage(string msg, Tile tile);
		public abstract void PushMessageWithImage(string msg, Rect startPosition, Rect endPosition, Tile tile, float showTime, bool withSound);
		public abstract void OnDestroy();
		public abstract void ClearAllianceChatInfo();
		public abstract bool isHitUI(Vector2 pos);
		public abstract void setCoordinateBar(string x, string y);
		public abstract float getCoordinateBarHeight();
		public abstract void showSceneMessage(string msg, Rect startPosition, Rect endPosition, float showTime, bool showImage, bool withSound);
		public abstract void setSceneMessage(string msg);
		public abstract void forceFinishSceneMessage();
		public abstract void setWaitingLabelVisiable(bool v);
		public abstract void mainChromHideAllList();
		public abstract void SetWorldBossInfoVis(bool show, object bossInfo);
		/// <summary>
		/// The MainChrom property casts the result of this.
		/// </summary>
		public abstract Menu GetMainChromeMenu();
		public abstract Rect GetCoordinateBarRect();
		public abstract Rect GetCoordinateBarShowMarchLineBtnRect();
		public abstract int GetTopOfferTypeOfMainChrome();
		/// <summary>
		/// Protected, so only the subclass's own stack code can ask it.
		/// </summary>
		protected abstract bool MenuStackIsEmpty();
		public abstract void PushQuitGameConfirmDailog();
	}
}
