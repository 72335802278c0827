/*
 * Runs the chat screen, with a global tab, an alliance tab split into member and officer channels,
 * and a private tab. It polls the server for new chats and shows messages in two stages. getChat's
 * callback sorts the reply into per-channel pending queues through addItem. Update then moves one
 * pending item into the visible ScrollView every 0.2 s through addComponentForScrollView. Outgoing
 * messages are added to the queues as a local copy before reqSendChat runs, and the callbacks
 * later patch titles or append error rows. g_itemsAll collects a cross-channel list that
 * generateMesForMainChrom turns into short lines for the main screen. Init must run before OnPush,
 * because OnPush relies on androidChat, clone_joinAllianceTip and the toolbars it sets up.
 */
using System;
using System.Linq;
using UnityEngine;
using System.Collections;
using Boo.Lang;
using KBN;
using Array = UnityScript.Lang.Array;

///
/// chat UI & logic
///

[System.Serializable]
public class ChatMenu : Menu
{
		public	object IgnoredUsers;
		/// <summary>
		/// Prefab that Init instantiates into g_headMenu; everything after Init draws and updates
		/// only the copy.
		/// </summary>
		public MenuHead	clone_headMenu;
		public	MenuHead	g_headMenu;
		public Button		g_buttonSend;
		public Button		g_buttonRequest;
		public InputBox		g_messageTxt;
		public ToolBar		g_toolBar;
		public NotifyBug[]	notifyBugs;
		public NotifyBug[]	allianceNotifyBugs;
		/// <summary>
		/// Row template that addComponentForScrollView instantiates once per displayed message.
		/// Init also sets its avatar aspect flag when the template is a MessageBalloon.
		/// </summary>
		public	ListItem	tempItem;
		public	Label		allianceAlert;
		public	Button		allianceBtn;
		public	JoinAllianceDes	joinAllianceTip;
		/// <summary>
		/// Copy made in Init from joinAllianceTip. DrawItem shows it on the alliance tab when the
		/// player has no alliance, and OnPopOver clears it.
		/// </summary>
		private	JoinAllianceDes clone_joinAllianceTip;
		public	Button		userSettingBtn;
		public ToolBar		allianceChatToolbar;
		//
		public ScrollView	globalScrollView;
		public ScrollView	allianceScrollView;
		public ScrollView	allianceOfficerScrollView;
		//
		public AspectContainer	globalContainer;
		public AspectContainer	allianceContainer;
		public AspectContainer	allianceOfficerContainer;
		//
		public Label		g_bgMiddleBodyTop;
		public Label		g_bgBottom;
		//
		public Label		inputImply;
		//
		public Label noticeIcon;
		public Label noticeRow;
		public Label noticeTitle;
		public Button noticeButton;
		//
		public	SimpleLabel		toButtonLable;
		public  SimpleButton    toBottonBtn;
		/// <summary>
		/// Set to true whenever addComponentForScrollView adds a row. Update shows the
		/// jump-to-bottom button only while this is true and the current view is scrolled away from
		/// the bottom, and resets it to false in every other case.
		/// </summary>
		private bool			IsTobotton = false;
		//
		public	ComposedUIObj		componentMove;
    	/// <summary>
    	/// Slide state for the input panel on platforms other than Android. moveBottomUpAndDown
    	/// moves componentMove by moveSpeed pixels per call, for up to maxStep calls.
    	/// OriginalYPosition is its resting y, and moveStep counts how far the slide has gone.
    	/// </summary>
    	private int 				moveToYPosition;
		private int					moveSpeed;
		private int					maxStep = 5;
		private int					OriginalYPosition;
		private int 				framePerMove = 2;
		/// <summary>
		/// True while a slide is running. g_buttonSend is disabled for as long as it stays true.
		/// </summary>
		private	bool				isMoveComponent;
		private bool				isMoveUp = true;
		private	int					moveStep;
		private	int					count;
		/// <summary>
		/// Set once an upward slide finishes. setMoveSpeed, handleBtnSend and
		/// AdjustInputLayout_AfterInputModeChanged use it to tell whether the panel is already
		/// raised.
		/// </summary>
		private	bool				componentMoveIsTop = false;
		//
		private	float				keyboardViewHeight;
		/// <summary>
		/// sendChat overwrites this with 1, 2, 3 or 5 to match the channel just used, and getChat
		/// sends its current value as the first request argument.
		/// </summary>
		private int 				chatType = 1;  // => global:1 alliance:2
		private int 				chatTypeId = 1;
		private	int 				timestamp;
		private	int 				chatCounter;
		/// <summary>
		/// Per-channel read cursor, keyed "c" plus the ChatDataType number, starting at -1. getChat
		/// sends the cursors for channels 1, 2, 3 and 5 and stores each channel's nextNewests value
		/// back after a successful reply. ClearAllianceChatInfo puts the alliance cursors back to
		/// -1.
		/// </summary>
		private Hashtable	g_curNewest = new Hashtable () {
			{"c1",-1},
			{"c2",-1},
			{"c3",-1},
			{"c4",-1},
			{"c5",-1}
		};
		[System.NonSerialized]
		public	const	int			NoticeHeight = 78;
		//
		private int g_MessageMaxNum = 30;
		//
		public Array g_itemsGloble;
		public Array g_itemsAlliance;
		/// <summary>
		/// Cross-channel list for the main-screen ticker. addItem caps it at 80 entries when called
		/// with isForMainCrom true, and OnPop trims it down to the three newest displayable
		/// entries.
		/// </summary>
		public Array g_itemsAll;
		public Array g_itemsAllianceOfficer;
		//
		private bool g_isGlobal = true;
		private	bool g_checkiPhoneKeyboard = false;
		//
		//	singleton
		[System.NonSerialized]
		static	private	ChatMenu	g_instance = null;
		private int offset = 10;
		private int userTitle;
		//
		[System.NonSerialized]
		public	static	int			GETTING_CHAT = 0;
		private int 				getChatStatus = GETTED_CHAT;
		//
		private Notice 				currentNotice = null;
		[HideInInspector]
		public AndroidChat androidChat = null;
		public PrivateChatSheet privateChatSheet;
		/// <summary>
		/// Whether the player may use the officer channel. SetAllianceChannelsState computes it,
		/// and it decides whether the member/officer toolbar is shown and how the alliance
		/// containers are sized.
		/// </summary>
		private bool	hasOfficerPermission = false;
		//
		[System.NonSerialized]
		public const int SheetGlobal = 0;
		[System.NonSerialized]
		public const int SheetAlliance = 1;
		[System.NonSerialized]
		public const int SheetPrivate = 2;
		[System.NonSerialized]
		public const int SheetAllianceMember = 0;
		[System.NonSerialized]
		public const int SheetAllianceOfficer = 1;
		/// <summary>
		/// Channel numbers. They are used as keys in the server's newChats and nextNewests data, as
		/// suffixes in g_curNewest, and as the first argument of a send request.
		/// </summary>
		[System.NonSerialized]
		public const int ChatDataTypeGlobal = 1;
		[System.NonSerialized]
		public const int ChatDataTypeAlliance = 2;
		[System.NonSerialized]
		public const int ChatDataTypePrivate = 3;
		[System.NonSerialized]
		public const int ChatDataTypeAllianceHelp = 4;
		[System.NonSerialized]
		public const int ChatDataTypeAllianceOfficer = 5;
		//
		private ScrollView currScrollView;
		/// <summary>
		/// Main tab index for which androidChat.OnIndexChanged was last called. indexChangedFunc
		/// compares against it so the bridge is told only when the tab really changes.
		/// </summary>
		private int oldValue = -1;
		private int temp_counter;
		private float timerToAddComp;
		/// <summary>
		/// Touch-debounce state read by Update. curTouched is whether the current ScrollView is
		/// being dragged this frame, and oldTouched is the state accepted after debouncing.
		/// </summary>
		private bool oldTouched;
		private bool curTouched;
		private float timerForTouchInterval;
		/// <summary>
		/// False while the user is dragging a list. While false, whetherGetChat(true) allows only
		/// one poll until the drag ends.
		/// </summary>
		private bool getChatWhenTouched = true;
		private HashObject seeed;
		private int chatLimitLv;
		private int playerLv;
		/// <summary>
		/// Poll intervals in seconds. whetherGetChat uses FAST_INTERVAL during the
		/// GET_CHAT_DURATION seconds after the last send and SLOW_INTERVAL otherwise, storing the
		/// choice in defaultInterval.
		/// </summary>
		private int FAST_INTERVAL = 5;
		private int SLOW_INTERVAL = 20;
		private int GET_CHAT_DURATION = 30;
		private int defaultInterval = 10;
		private bool isInGetCharDuration;
		private long lastGetChatTime;
		private long lastSendChatTime;
		private long curTime;
		/// <summary>
		/// Polls made since the last touch began, capped at 1. Update sets it back to 0 when a drag
		/// starts.
		/// </summary>
		private int timesGetChat;
		private bool g_isJoinAlliance;
		private bool g_isNeedUpdateMes;
		private int g_messageNoForMainChrom = 2;
		private int wordsLength = 480;
		private GUIStyle wordsStyle;
		private bool g_isFirstLoginChat;
		//
		public	string	m_ReportShareTxt = string.Empty;
		public	string	m_StandShareTxt = string.Empty;
		//
		private string helperNames;
		private string helpItemName;
		private string helpItemIevel;
		private bool hasGetInfor = false;
		private HashObject helpItem;
		/// <summary>
		/// Count of consecutive CLIENT_EXCEPTION poll failures. An error row is posted once it
		/// reaches exceptionNumLimit, and it resets on a successful poll or after that row is
		/// posted.
		/// </summary>
		private	int exceptionNum = 0;
		private int exceptionNumLimit = 3;
		private	int maxNumForChatSaved = 0;
		//
		[System.NonSerialized]
		private static int VIEW_HEIGHT = 700;
		[System.NonSerialized]
		private static int VIEW_HEIGHT_ALLIANCE = 700;
		[System.NonSerialized]
		public	static	int			TimeSeparatorInterval1 = 60;
		[System.NonSerialized]
		public	static	int			TimeSeparatorInterval2 = 300;
		[System.NonSerialized]
		public	static	int			GETTED_CHAT = 1;
		[System.NonSerialized]
		private static Hashtable tabNameToIndex = new Hashtable() {
			{"normal",0},
			{"alliance",1},
			{"private",2}
		};
		//
    public override void Init ()
    {
				g_headMenu = (MenuHead)GameObject.Instantiate (clone_headMenu);
				//
				HashObject seed = GameMain.instance().getSeed();
				// A missing server setting keeps the 60 s and 300 s defaults. A present one is
				// converted with _Global.INT32.
				TimeSeparatorInterval1 = (null == seed["serverSetting"]["chatTimeLabelInterval1"]) ? 60 : _Global.INT32(seed["serverSetting"]["chatTimeLabelInterval1"]);
				TimeSeparatorInterval2 = (null == seed["serverSetting"]["chatTimeLabelInterval2"]) ? 300 : _Global.INT32(seed["serverSetting"]["chatTimeLabelInterval2"]);
				//
				currentNotice = ChatNotices.instance().GetCurrentNotice();
				userTitle = 6;
				inputImply.Init();
				allianceScrollView.Init();
				globalScrollView.Init();
				g_itemsGloble = new Array ();
				g_itemsAlliance = new Array ();
				g_itemsAll = new Array ();
				// Tapping the text box arms the Android slide flags. The static OnOutInputBox hook
				// calls InputBoxKeyboard_OnOut when focus leaves any input box, which restores the
				// layout.
				g_messageTxt.ActiveClick = new CallableAction(this.handleClickText);
				g_messageTxt.Guid = 1;
				InputBox.OnOutInputBox = new CallableAction(this.InputBoxKeyboard_OnOut);
				// Limits typed input to 140 characters. Text passed in through SetText, such as
				// share tags, is set separately.
				g_messageTxt.SetInputBoxMaxChars (140);
				g_messageTxt.Init ();
				g_messageTxt.SetText (string.Empty);
				wordsStyle = g_messageTxt.mystyle;
				g_bgMiddleBodyTop.Init();
				g_bgBottom.Init ();
				g_headMenu.Init ();
				g_toolBar.Init ();
				g_toolBar.SetDefaultNormalTxtColor(FontColor.Constant_Text_Title_Blue);
				g_toolBar.SetDefaultOnNormalTxtColor(FontColor.Constant_Text_Title_Blue);
				userSettingBtn.Init();
				// Width of the user-settings button for large-resolution screens, for iPhone X,
				// and for everything else.
				if(_Global.IsLargeResolution())
        	{
					userSettingBtn.rect.width = 92;
				}
        	else if(_Global.isIphoneX())
			{
				userSettingBtn.rect.width = 115;
			}
        	else
			{
				userSettingBtn.rect.width = 105;
			}
				userSettingBtn.OnClick = new System.Action(this.handleUserSetting);
				// moveSpeed is computed here only on Android. On other platforms it stays 0 until
				// setMoveSpeed derives it from the keyboard height.
				if(RuntimePlatform.Android == Application.platform)
				{
					moveSpeed = _Global.CalculateKeyboardSpeed(maxStep);
				}
				getChatStatus = GETTED_CHAT;
				allianceAlert.Init();
				allianceBtn.Init();
				// Later layout changes, such as the y set in displayNoticeSetting and the width
				// set in OnPush, go to this instance and leave the serialized joinAllianceTip
				// untouched.
				clone_joinAllianceTip  = (JoinAllianceDes)GameObject.Instantiate(joinAllianceTip);
				clone_joinAllianceTip.Init();
				g_toolBar.indexChangedFunc = this.indexChangedFunc;
				//
				g_isFirstLoginChat = true;
				// Registers the singleton. The restart callback returns null only to satisfy the
				// Func signature.
				g_instance = this;
				GameMain.instance().resgisterRestartFunc(new System.Func<object>(delegate(){
					g_instance = null;
					return null;
				}));
				// Resting y of the input panel, placed near the bottom of a 960-unit-tall layout.
				// For example, a panel 120 high rests at 960 - 120 + 5 = 845.
				OriginalYPosition = (int)(960 - componentMove.rect.height + 5);
				//
				g_bgMiddleBodyTop.useTile = false;
				g_bgMiddleBodyTop.tile = null;
				g_bgMiddleBodyTop.mystyle.normal.background = TextureMgr.instance().LoadTexture ("frame_metal_top", TextureType.DECORATION);
				g_bgMiddleBodyTop.mystyle.border = new RectOffset (27, 27, 0, 0);
				g_bgBottom.useTile = true;
				g_bgBottom.drawTileByGraphics = true;
				//
				displayNoticeSetting();

				// The BI event is sent on every click, but the notice rotator opens only when
				// there is a current notice and the notice list is non-empty.
				noticeButton.OnClick = new System.Action(delegate(){
			        UnityNet.SendNoticeBI(1);
			        System.Collections.Generic.List<Notice> notices = ChatNotices.instance().GetNoticesList();
				    if(null != currentNotice && null != notices && notices.Count > 0)
					{
					    MenuMgr.getInstance ().PushMenu ("ChatRotator", currentNotice,"trans_zoomComp");
					}
				});
				toBottonBtn.OnClick = this.OnToBottonBtnClick;
				toBottonBtn.SetVisible(false);
				toButtonLable.SetVisible(false);
				g_buttonRequest.OnClick = new System.Action(this.allianceRequestPop);
				g_buttonRequest.mystyle.normal.background = TextureMgr.instance().LoadTexture("button_+_normal",TextureType.DECORATION);
				g_buttonRequest.mystyle.active.background = TextureMgr.instance().LoadTexture("button_+_down",TextureType.DECORATION);

		        // Bridge for the Android native chat input. Its delegates call back into this menu
		        // for sending, resizing, view geometry and plus/bar visibility.
		        androidChat = new AndroidChat();
		        androidChat.allianceRequestPop = new CallableAction(this.allianceRequestPop);
		        // The Android path sends the given text through SendChat, which uses g_isGlobal
		        // and passes an empty addition.
		        androidChat.sendChat = new CallableDelegate(args => this.SendChat((string)args[0]));
		        androidChat.SetChatHistoryHeight = new CallableDelegate(args => this.SetChatHistoryHeight(_Global.INT32(args[0])));
		        androidChat.CanShowPlus = new CallableFunc(args => this.CanShowPlus());
		        androidChat.GetViewY = new CallableFunc(args => this.GetViewY());
		        androidChat.GetViewHeight = new CallableFunc(args => this.GetViewHeight());
		        androidChat.TargetMenu = this;
		        androidChat.CanShowBar = new CallableFunc(args => CanShowBar((string)args[0]));
		        androidChat.OnInit();
		        androidChat.SetText(string.Empty);

				//
				allianceAlert.txt = KBN.Datas.getArString ("Common.NoAlliance");
				allianceBtn.txt = KBN.Datas.getArString ("Common.JoinAlliance");
				allianceBtn.OnClick = new System.Action(this.handleAlliance);
				//
				g_headMenu.setTitle (KBN.Datas.getArString ("ModalTitle.Chat"));
				g_buttonSend.txt = KBN.Datas.getArString ("Common.Send_button");
				g_toolBar.toolbarStrings = new string[] { KBN.Datas.getArString ("Common.Global") as string, KBN.Datas.getArString ("Common.Alliance") as string, KBN.Datas.getArString ("Chat.PrivateTab") as string};
				//
				InitAllianceChat();
				InitPrivateChat();
				globalContainer.Init();
				allianceContainer.Init();
				allianceOfficerContainer.Init();
				MessageBalloon item = tempItem as MessageBalloon;
				// On screens taller than the logical layout, the three chat containers are fitted
				// to the real screen size.
				if(_Global.IsTallerThanLogicScreen())
				{
					globalContainer.SetAspect(Screen.width,Screen.height,AspectContainer.AspectType.Resource_Height_Larger);
					allianceContainer.SetAspect(Screen.width,Screen.height,AspectContainer.AspectType.Resource_Height_Larger);
					allianceOfficerContainer.SetAspect(Screen.width,Screen.height,AspectContainer.AspectType.Resource_Height_Larger);
				}
				if(null != item)item.avatar.inScreenAspect = _Global.IsShorterThanLogicScreen();
				//
				if(null!=notifyBugs && notifyBugs.Length == g_toolBar.toolbarStrings.Length)
				{
					int offset = 2;
					int width = (int)((g_toolBar.rect.width - offset*(g_toolBar.toolbarStrings.Length - 1))/g_toolBar.toolbarStrings.Length);
					for(int i=0;i<notifyBugs.Length;i++)
					{
							int centerX = (int)(g_toolBar.rect.x + (i + 1)*(width + offset));
							notifyBugs[i].rect = new Rect(centerX - notifyBugs[i].rect.width,g_toolBar.rect.y,notifyBugs[i].rect.width,notifyBugs[i].rect.height);
							notifyBugs[i].mystyle.normal.background = TextureMgr.instance().LoadTexture("task_list_number_bottom",TextureType.ICON);
							notifyBugs[i].SetCnt(0);
					}
				}
    }
		public	override void ClearAllianceChatInfo()
		{
			// Empties the pending alliance and officer queues and returns their cursors, including
			// the help channel, to the initial -1. Rows already in the ScrollViews are left alone;
			// clearAllianceChat removes those.
			g_itemsAlliance = new Array ();
			g_itemsAllianceOfficer = new Array ();
			g_curNewest["c"+ChatDataTypeAlliance] = -1;
			g_curNewest["c"+ChatDataTypeAllianceHelp] = -1;
			g_curNewest["c"+ChatDataTypeAllianceOfficer] = -1;
		}
		private	void	InitAllianceChat()
		{
				hasOfficerPermission = false;
				// Officer permission starts false, and the member/officer toolbar starts hidden
				// until SetAllianceChannelsState confirms the right.
				allianceOfficerScrollView.Init();
				g_itemsAllianceOfficer = new Array ();
				allianceChatToolbar.Init();
				allianceChatToolbar.indexChangedFunc = this.OnAllianceChatIndexChanged;
				allianceChatToolbar.toolbarStrings = new string[] { KBN.Datas.getArString ("Common.Member") as string, KBN.Datas.getArString ("Common.Officer") as string};
				allianceChatToolbar.SetVisible(false);
				allianceChatToolbar.SetDefaultNormalTxtColor(FontColor.Constant_Text_Title_Blue);
				allianceChatToolbar.SetDefaultOnNormalTxtColor(FontColor.Constant_Text_Title_Blue);
				for(int i=0;i<allianceChatToolbar.toolbarStrings.Length;i++)
					allianceChatToolbar.resetColorByIndex(i);
				//
				placeAllianceNotifyBugs(true);
				//
				{
					// The seed is fetched once and cached in seeed. chatLimitLv becomes 0 when no
					// seed is available, and then every level passes the check.
					seeed = (null != seeed)?seeed:GameMain.instance().getSeed();
					chatLimitLv  = (null != seeed)? _Global.INT32( seeed["chatLimitLevel"]) : 0;
					//
					playerLv = GameMain.instance().getPlayerLevel();
					// Below chatLimitLevel, the send button turns grey and both the button handler
					// and the Android send delegate are set to null, so neither path can send. The
					// hint text shows the required level instead of the character limit.
					if(playerLv >= chatLimitLv)
					{
			            inputImply.txt = KBN.Datas.getArString("Common.MaxCharacters");
						g_buttonSend.mystyle.normal.background = TextureMgr.instance().LoadTexture("button_60_blue_normalnew",TextureType.BUTTON);
						g_buttonSend.mystyle.active.background = TextureMgr.instance().LoadTexture("button_60_blue_downnew",TextureType.BUTTON);
						g_buttonSend.OnClick = new System.Action(this.handleBtnSend);
					    androidChat.sendChat = new CallableDelegate(args => this.SendChat((string)args[0]));
					}
			        else
			        {
			            inputImply.txt = Datas.getArString("Error.err_1202", new string[] {chatLimitLv.ToString()});
						g_buttonSend.mystyle.normal.background = TextureMgr.instance().LoadTexture("button_60_grey_normalnew",TextureType.BUTTON);
						g_buttonSend.mystyle.active.background = TextureMgr.instance().LoadTexture("button_60_grey_normalnew",TextureType.BUTTON);
						g_buttonSend.OnClick = null;
					    androidChat.sendChat = null;
			        }
				}
		}
		private	void	placeAllianceNotifyBugs(bool init)
		{
				// Repositions the member/officer badges over allianceChatToolbar with the same
				// segment arithmetic Init uses for notifyBugs. With init false, as in
				// displayNoticeSetting after the toolbar moves, only the rects change and counts
				// are kept.
				if(null!=allianceNotifyBugs && allianceNotifyBugs.Length == allianceChatToolbar.toolbarStrings.Length)
				{
					int offset = 2;
					int width = (int)((allianceChatToolbar.rect.width - offset*(allianceChatToolbar.toolbarStrings.Length - 1))/allianceChatToolbar.toolbarStrings.Length);
					for(int i=0;i<allianceNotifyBugs.Length;i++)
					{
							int centerX = (int)(allianceChatToolbar.rect.x + (i + 1)*(width + offset));
							allianceNotifyBugs[i].rect = new Rect(centerX - allianceNotifyBugs[i].rect.width,allianceChatToolbar.rect.y,allianceNotifyBugs[i].rect.width,allianceNotifyBugs[i].rect.height);
							if(init)
							{
								allianceNotifyBugs[i].mystyle.normal.background = TextureMgr.instance().LoadTexture("task_list_number_bottom",TextureType.ICON);
								allianceNotifyBugs[i].SetCnt(0);
							}
					}
				}
		}
		private void InitPrivateChat()
		{
			privateChatSheet.Init();
		}
		private bool CanShowBar(string topMenuName)
		{
			// Reports whether the Android bar may show for the given top menu. It needs this menu
			// to be on top, and then allows the global tab, the alliance tab only after joining,
			// and the private tab only on its one-to-one list page.
			bool canShow = true;
			bool canNotShow = false;
			bool isAffect = false;
			isAffect = topMenuName.Equals(menuName);
			if(g_toolBar.selectedIndex == 0)
			{
				isAffect &= canShow;
			}
			else if(g_toolBar.selectedIndex == 1)
			{
				if(g_isJoinAlliance == canShow)
				{
					isAffect &= canShow;
				}
				else
				{
					isAffect &= canNotShow;
				}
			}
			else if(g_toolBar.selectedIndex == 2)
			{
				isAffect &= privateChatSheet.CurrPageIndex == PrivateChatSheet.PrivatePageOne2OneList;
			}
			return isAffect;
		}

    public override bool CanShowPlus()
    {
    		// The plus (alliance request) button is offered only on the alliance tab, and only
    		// when the player has joined and is either without officer rights or on the member
    		// sub-tab.
    		bool canShow = true;
    		bool res = false;
    		if(g_toolBar.selectedIndex == 0)
			{
				res = false;
			}
			else if(g_toolBar.selectedIndex == 1)
			{
				if(g_isJoinAlliance == canShow)
				{
					if(hasOfficerPermission)
					{
						if(allianceChatToolbar.selectedIndex == 1)
						{
							res = false;
						}
						else
						{
							res = true;
						}
					}
					else
					{
						res = true;
					}
				}
			}
			else if(g_toolBar.selectedIndex == 2)
			{
				res = false;
			}
			return res;
    }

    public override int GetViewHeight ()
    {
        // Android uses a fixed 800. Other platforms use the VIEW_HEIGHT that displayNoticeSetting
        // last set.
        return Application.platform != RuntimePlatform.Android?VIEW_HEIGHT:800;
    }
    public override int GetViewY()
    {
		// g_isGlobal is also false on the private tab, so that tab reports the alliance
		// container's y.
		if(g_isGlobal)
			return (int)globalContainer.rect.y;
		else
			return (int)allianceContainer.rect.y;
    }

    /// <summary>
    /// Called by androidChat with the space left above the native keyboard. All three tabs are
    /// resized so a later tab switch doesn't show a stale height.
    /// </summary>
    public override void SetChatHistoryHeight(int height)
    {
			SetGlobalHeight(height);
			SetAllianceHeight(height);
			SetPrivateHeight(height);
    }

    private void SetAllianceHeight(int height)
    {
    			// With officer rights, the member list gives up the toolbar's height. The officer
    			// list gives up the toolbar height plus 12 in both cases. For example, height 600
    			// and toolbar 40 give 560 for members and 548 for officers.
    			if(hasOfficerPermission)
    			{
					float param = height - allianceChatToolbar.rect.height;
					allianceContainer.rect = new Rect(allianceContainer.rect.x, allianceContainer.rect.y, allianceContainer.rect.width, param);
    			}
    			else
    			{
					int param = height;
					allianceContainer.rect = new Rect(allianceContainer.rect.x, allianceContainer.rect.y, allianceContainer.rect.width, param);
    			}
				allianceScrollView.AutoLayout();
				allianceScrollView.MoveToBottom();
				float thisOtherHeight = (height - allianceChatToolbar.rect.height - 12);
				allianceOfficerContainer.rect = new Rect(allianceOfficerContainer.rect.x, allianceOfficerContainer.rect.y, allianceOfficerContainer.rect.width, thisOtherHeight);
				allianceOfficerScrollView.AutoLayout();
				allianceOfficerScrollView.MoveToBottom();
    }

    private void SetPrivateHeight(int height)
    {
				// The private history fills the height left under the back-to-list button and is
				// capped at 635. For example, 700 - 50 = 650, which is clamped to 635.
				int param = (int)(height - privateChatSheet.chatDetailMenu.gotoConvListBtn.rect.height);
				if(param > 635)
					param = 635;
				Rect containerRect = privateChatSheet.chatDetailMenu.one2oneMsgsContainer.rect;
				containerRect.height = param;
				privateChatSheet.chatDetailMenu.one2oneMsgsContainer.rect = containerRect;
				privateChatSheet.chatDetailMenu.one2oneMsgsScrollView.AutoLayout();
				privateChatSheet.chatDetailMenu.one2oneMsgsScrollView.MoveToBottom();
    }

    private void SetGlobalHeight(int height)
    {
				float param = height;
				// Global has no sub-toolbar, so it takes the full height. Each resize is followed
				// by AutoLayout and MoveToBottom so the newest row stays visible.
				globalContainer.rect = new Rect(globalContainer.rect.x, globalContainer.rect.y, globalContainer.rect.width, param);
				globalScrollView.AutoLayout();
				globalScrollView.MoveToBottom();
    }
    private void handleUserSetting()
    {
        // Opens the user settings menu with barIndex 1 preselected.
        Hashtable param = new Hashtable();
        param["barIndex"] = 1;
        MenuMgr.getInstance().PushMenu("UserSettingMenu", param);
    }

    public override void allianceRequestPop()
    {
        MenuMgr.getInstance().PushMenu ("AllianceRequestPopup", null, "trans_zoomComp");
        // Hide starts the input panel sliding back down while the request popup opens on top.
        Hide();
    }

    private void displayNoticeSetting()
    {
        // Two fixed layouts. With a notice, views are 610 high and start at y 254 with the
        // alliance toolbar at 258. Without one, views are 700 high and start at y 164 with the
        // toolbar at 170. Heights are rewritten only when VIEW_HEIGHT actually changes, but
        // positions are reapplied on every call.
        if(currentNotice != null)
        {
			if(VIEW_HEIGHT != 610)
			{
				VIEW_HEIGHT = 610;
				int param = VIEW_HEIGHT;
				globalContainer.rect = new Rect(globalContainer.rect.x, globalContainer.rect.y, globalContainer.rect.width, param);
				int param1 = VIEW_HEIGHT;
				allianceContainer.rect = new Rect(allianceContainer.rect.x, allianceContainer.rect.y, allianceContainer.rect.width, param1);
				float thisOtherHeight1 = (VIEW_HEIGHT - allianceChatToolbar.rect.height - 12);
				allianceOfficerContainer.rect = new Rect(allianceOfficerContainer.rect.x, allianceOfficerContainer.rect.y, allianceOfficerContainer.rect.width, thisOtherHeight1);
				// With officer rights, the member list takes the officer list's reduced height so
				// both sub-tabs line up under the toolbar.
				if(hasOfficerPermission)
				{
					float param2 = allianceOfficerContainer.rect.height;
					allianceContainer.rect = new Rect(allianceContainer.rect.x, allianceContainer.rect.y, allianceContainer.rect.width, param2);
				}
			}
        globalContainer.rect = new Rect(globalContainer.rect.x, 254, globalContainer.rect.width, globalContainer.rect.height);
        allianceContainer.rect = new Rect(allianceContainer.rect.x, 254, allianceContainer.rect.width, allianceContainer.rect.height);
        allianceChatToolbar.rect.y = 258;
        // The toolbar's y has just changed, so its badges are moved without resetting their
        // counts.
        placeAllianceNotifyBugs(false);
        // The officer list starts 6 units below the alliance toolbar. With officer rights, the
        // member list then takes the same y.
        allianceOfficerContainer.rect = new Rect(allianceOfficerContainer.rect.x, allianceChatToolbar.rect.yMax + 6, allianceOfficerContainer.rect.width, allianceOfficerContainer.rect.height);
        if(hasOfficerPermission)
        {
            allianceContainer.rect = new Rect(allianceContainer.rect.x, allianceOfficerContainer.rect.y, allianceContainer.rect.width, allianceContainer.rect.height);
        }
        allianceAlert.rect.y = noticeButton.rect.yMax;
        // Vertically centres the join button on the no-alliance text. For example, a button 60
        // high next to text 40 high starts 10 above the text.
        allianceBtn.rect.y = noticeButton.rect.yMax - (allianceBtn.rect.height - allianceAlert.rect.height)/2;
        clone_joinAllianceTip.rect.y = allianceBtn.rect.y + 55;
        noticeIcon.visible = true;
        noticeTitle.visible = true;
        noticeRow.visible = true;
        noticeButton.visible = true;
        // On iPhone X the alliance toolbar sits 18 units higher than in the normal layout.
        if(_Global.isIphoneX())
        {
            allianceChatToolbar.rect.y -= 18;
        }
        }
        else
        {
			// Same steps as the notice branch, using the 700-high layout and hiding the notice
			// row, icon, title and button.
			if(VIEW_HEIGHT != 700)
			{
				VIEW_HEIGHT = 700;
				int param = VIEW_HEIGHT;
				globalContainer.rect = new Rect(globalContainer.rect.x, globalContainer.rect.y, globalContainer.rect.width, param);
				int param1 = VIEW_HEIGHT;
				allianceContainer.rect = new Rect(allianceContainer.rect.x, allianceContainer.rect.y, allianceContainer.rect.width, param1);
				float thisOtherHeight1 = (VIEW_HEIGHT - allianceChatToolbar.rect.height - 12);
				allianceOfficerContainer.rect = new Rect(allianceOfficerContainer.rect.x, allianceOfficerContainer.rect.y, allianceOfficerContainer.rect.width, thisOtherHeight1);
				if(hasOfficerPermission)
				{
					float param2 = allianceOfficerContainer.rect.height;
					allianceContainer.rect = new Rect(allianceContainer.rect.x, allianceContainer.rect.y, allianceContainer.rect.width, param2);
				}
			}
        globalContainer.rect = new Rect(globalContainer.rect.x, 164, globalContainer.rect.width, globalContainer.rect.height);
        allianceContainer.rect = new Rect(allianceContainer.rect.x, 164, allianceContainer.rect.width, allianceContainer.rect.height);
        allianceChatToolbar.rect.y = 170;
        placeAllianceNotifyBugs(false);
        allianceOfficerContainer.rect = new Rect(allianceOfficerContainer.rect.x, allianceChatToolbar.rect.yMax + 6, allianceOfficerContainer.rect.width, allianceOfficerContainer.rect.height);
        if(hasOfficerPermission)
        {
            allianceContainer.rect = new Rect(allianceContainer.rect.x, allianceOfficerContainer.rect.y, allianceContainer.rect.width, allianceContainer.rect.height);
        }
        allianceAlert.rect.y = 200;
        allianceBtn.rect.y = 200 - (allianceBtn.rect.height - allianceAlert.rect.height)/2;
        clone_joinAllianceTip.rect.y = allianceBtn.rect.y + 55;
        noticeIcon.visible = false;
        noticeTitle.visible = false;
        noticeRow.visible = false;
        noticeButton.visible = false;
        if(_Global.isIphoneX())
        {
            allianceChatToolbar.rect.y -= 18;
        }
        }
    }

    //
    // handle touch text panel
    private void handleClickText()
    {
	    // Arms the upward slide only on Android. Update runs moveBottomUpAndDown only on other
	    // platforms, while g_buttonSend.SetDisabled reads isMoveComponent on every platform.
	    if(RuntimePlatform.Android == Application.platform)
	    {
	    	isMoveUp = true;
	    	isMoveComponent = true;
	    }
    }
		public	static	ChatMenu	getInstance()
		{
				// Returns null before Init and after a game restart.
				return g_instance;
		}
		///
		private void	indexChangedFunc(int _value)
		{
			// Opening a tab clears its badge. Opening the alliance tab also clears the badge of
			// the member or officer sub-tab that is currently selected.
			if(_value < notifyBugs.Length && null!=notifyBugs[_value])
			{
				notifyBugs[_value].SetCnt(0);
    			if(_value == 1)
    				allianceNotifyBugs[allianceChatToolbar.selectedIndex].SetCnt(0);
			}
			// Input controls are shown by default, and the branches below hide whatever the chosen
			// tab must not show.
			privateChatSheet.SetVisible(false);
			g_headMenu.setPaymentContentsVisible (true);
			g_messageTxt.SetVisible(true);
			g_buttonSend.SetVisible(true);
			inputImply.SetVisible(true);
			g_bgBottom.SetVisible(true);
			ScrollView tempScrollView = null;
      AspectContainer tempContainer = null;
		    if(_value == 0)
		    {
						tempScrollView = globalScrollView;
						tempContainer = globalContainer;
						g_isGlobal = true;
						// Send width 195 fills the row when the request button is hidden, and 120
						// leaves room for it.
						g_buttonSend.rect.width = 195;
						g_buttonRequest.SetVisible(false);
		    }
		    else if(_value == 1)
		    {
						inputImply.visible = false;
						tempScrollView = allianceScrollView;
						tempContainer = allianceContainer;
						g_isGlobal = false;
					if(g_isJoinAlliance == true)
					{
								// Rechecks officer rights each time the alliance tab opens,
								// because they can change while the menu is closed.
								SetAllianceChannelsState();
								if(hasOfficerPermission)
								{
			     				if(allianceChatToolbar.selectedIndex == 1)
			     				{
												g_buttonSend.rect.width = 195;
												g_buttonRequest.SetVisible(false);
												tempScrollView = allianceOfficerScrollView;
												tempContainer = allianceOfficerContainer;
			     				}
			     				else if(allianceChatToolbar.selectedIndex == 0)
			     				{
												g_buttonSend.rect.width = 120;
												//
												g_buttonRequest.SetVisible(true);
			     				}
								}
		    				else
		    				{
											g_buttonSend.rect.width = 120;
											//
											g_buttonRequest.SetVisible(true);
		    				}
					}
					else
					{
						// Without an alliance, the whole input row is hidden, and DrawItem shows
						// the join prompt instead of a list.
						_Global.Log("not join alliance");
						g_buttonSend.rect.width = 195;
						g_buttonRequest.SetVisible(false);
						//
						g_messageTxt.SetVisible(false);
						g_buttonSend.SetVisible(false);
						inputImply.SetVisible(false);
						g_bgBottom.SetVisible(false);
					}
		 			//
		    }
		    else if(_value == 2)
		    {
						// The private tab hides all three lists and hands display to
						// privateChatSheet. tempScrollView stays null, so no container is resized
						// below.
						g_isGlobal = false;
						globalScrollView.SetAllVisible(false);
						allianceScrollView.SetAllVisible(false);
						allianceOfficerScrollView.SetAllVisible(false);
						privateChatSheet.SetVisible(true);
		    }
				//
				if(-1 == oldValue || oldValue != _value)
				{
					oldValue = _value;
					androidChat.OnIndexChanged();
				}
				//
			float viewH = VIEW_HEIGHT;
			if(g_messageTxt.OnFocus)
			{
    			viewH = VIEW_HEIGHT - moveSpeed*maxStep;
			}
			if(_value == 1 && hasOfficerPermission)
			{
				viewH -= allianceChatToolbar.rect.height;
			}
			if(null != tempScrollView)
			{
				tempScrollView.SetAllVisible(true);
				tempContainer.rect = new Rect(tempContainer.rect.x, tempContainer.rect.y, tempContainer.rect.width, viewH);
				tempScrollView.AutoLayout();
				// The list is pinned to the bottom only if the user has not scrolled away from it.
				if(!tempScrollView.IsOutScorllView())
				{
					tempScrollView.MoveToBottom();
				}
			}
		}
		private void	OnAllianceChatIndexChanged(int _value)
		{
			// Switching member/officer clears that sub-tab's badge and shows only the matching
			// list.
			if(_value < allianceNotifyBugs.Length && null!=allianceNotifyBugs[_value])
			{
				allianceNotifyBugs[_value].SetCnt(0);
			}
				allianceScrollView.SetAllVisible(_value == 0);
				allianceOfficerScrollView.SetAllVisible(_value == 1);
				//
				ScrollView tempScrollView = null;
				AspectContainer tempContainer = null;
				if(0 == _value)
				{
					tempScrollView = allianceScrollView;
					tempContainer = allianceContainer;
					// The member channel makes room for the request button, but only after
					// joining. The officer channel hides the button and widens send to 195.
					g_buttonSend.rect.width = 120;
					if(g_isJoinAlliance)
					{
						g_buttonRequest.SetVisible(true);
					}
				}
				else if(1 == _value)
				{
					tempScrollView = allianceOfficerScrollView;
					tempContainer = allianceOfficerContainer;
					g_buttonSend.rect.width = 195;
					g_buttonRequest.SetVisible(false);
				}
				//
				float viewH = VIEW_HEIGHT;
				if(g_messageTxt.OnFocus)
				{
	    			viewH = VIEW_HEIGHT - moveSpeed*maxStep;
				}
				if(hasOfficerPermission)
				{
					viewH -= allianceChatToolbar.rect.height;
				}
				if(null != tempScrollView)
				{
					tempContainer.rect = new Rect(tempContainer.rect.x, tempContainer.rect.y, tempContainer.rect.width, viewH);
					tempScrollView.AutoLayout();
					if(!tempScrollView.IsOutScorllView())
					{
						tempScrollView.MoveToBottom();
					}
				}
				androidChat.OnIndexChanged();
		}

    /// <summary>
    /// Per-frame driver. It picks the visible list, debounces touch, drips queued messages into the
    /// list, decides whether to poll, syncs the notice banner, runs the slide, and sets the input
    /// hint.
    /// </summary>
    public override void Update ()
    {
        g_headMenu.Update ();
		//
		g_toolBar.Update();
		allianceChatToolbar.Update();
		// currScrollView stays null on the private tab and on the alliance tab before joining,
		// which turns off the jump button and touch handling.
		currScrollView = null;
		if(g_toolBar.selectedIndex == 0)
		{
			globalScrollView.Update();
			currScrollView = globalScrollView;
		}
		else if(g_toolBar.selectedIndex == 1)
		{
			if(g_isJoinAlliance)
			{
				if(allianceChatToolbar.selectedIndex == 0)
				{
					allianceScrollView.Update();
					currScrollView = allianceScrollView;
				}
				else if(allianceChatToolbar.selectedIndex == 1)
				{
					allianceOfficerScrollView.Update();
					currScrollView = allianceOfficerScrollView;
				}
			}
		}
		if(currScrollView!=null && currScrollView.IsOutScorllView() && IsTobotton)
		{
			toBottonBtn.SetVisible(true);
			toButtonLable.SetVisible(true);
		}
		else
		{
			toBottonBtn.SetVisible(false);
			toButtonLable.SetVisible(false);
			IsTobotton = false;
		}
		// Touch debounce. A new drag immediately blocks polling and resets timesGetChat. After
		// release, the change is accepted only once timerForTouchInterval has built up 2 s. While
		// untouched and stable, one queued item is added every 0.2 s, at most about five rows per
		// second.
		if(currScrollView != null)
		curTouched = currScrollView.IsMoved();
		else curTouched = false;
		if(curTouched != oldTouched)
		{
			if(!curTouched)
			{
				timerForTouchInterval += Time.deltaTime;
				if(timerForTouchInterval >= 2.0f)
				{
					timerForTouchInterval = 0;
					oldTouched = curTouched;
					getChatWhenTouched = true;
				}
			}
			else
			{
				timerForTouchInterval = 0;
				timesGetChat = 0;
				oldTouched = curTouched;
				getChatWhenTouched = false;
			}
		}
		else
		{
			if(!curTouched)
			{
				 timerToAddComp += Time.deltaTime;
				 getChatWhenTouched = true;
				 if(timerToAddComp > 0.2f)
				 {
				 	addComponentForScrollView();
				 	timerToAddComp = 0;
				 }
			}
			else
			{
				timerForTouchInterval = 0;
				getChatWhenTouched = false;
			}
		}
		//
		if(whetherGetChat(true))
		{
			getChat(false);
			temp_counter = 0;
		}
		// The current notice is fetched every frame. The layout is rebuilt only when banner
		// visibility and notice presence disagree.
		currentNotice = ChatNotices.instance().GetCurrentNotice();
		if((!noticeButton.isVisible() && null != currentNotice)
    	 ||(noticeButton.isVisible() && null == currentNotice))
		{
	        displayNoticeSetting();
		}

		if(null != currentNotice)
		{
			noticeTitle.txt = currentNotice.Title;
		    noticeIcon.useTile=true;
		    noticeIcon.tile = TextureMgr.instance().GeneralSpt().GetTile(currentNotice.Image);
		}
		// The slide animation runs here only off Android, one step per frame.
		if(isMoveComponent && Application.platform != RuntimePlatform.Android)
		{
			moveBottomUpAndDown();
		}
		g_buttonSend.SetDisabled(isMoveComponent);
		// The hint is hidden on the private conversation list, while typing or with text present,
		// and on the alliance tab before joining.
		if(2 == g_toolBar.selectedIndex && privateChatSheet.CurrPageIndex == PrivateChatSheet.PrivatePageConvList)
		{
			inputImply.visible = false;
		}
		else if(g_messageTxt.OnFocus || g_messageTxt.GetText() != string.Empty)
		{
			inputImply.visible = false;
		}
		else if(1 == g_toolBar.selectedIndex && !g_isJoinAlliance)
		{
			inputImply.visible = false;
		}
		else
		{
			inputImply.visible = true;
		}
		privateChatSheet.Update();
    }
    private void	resetBottomOriginalPos()
    {
    	// Puts the input panel back at OriginalYPosition and every list back at VIEW_HEIGHT. With
    	// officer rights, the member list again takes the officer height VIEW_HEIGHT - toolbar -
    	// 12, for example 700 - 40 - 12 = 648. privateChatSheet resets too.
    	componentMoveIsTop= false;
		isMoveComponent= false;
		isMoveUp = true;
		moveStep=0;
		count = 0;
		componentMove.rect.y = OriginalYPosition;
			int viewH = VIEW_HEIGHT;
			int param = viewH;
			globalContainer.rect = new Rect(globalContainer.rect.x, globalContainer.rect.y, globalContainer.rect.width, param);
			int param1 = viewH;
			allianceContainer.rect = new Rect(allianceContainer.rect.x, allianceContainer.rect.y, allianceContainer.rect.width, param1);
			float thisOtherHeight1 = (viewH - allianceChatToolbar.rect.height - 12);
			allianceOfficerContainer.rect = new Rect(allianceOfficerContainer.rect.x, allianceOfficerContainer.rect.y, allianceOfficerContainer.rect.width, thisOtherHeight1);
			if(hasOfficerPermission)
			{
				float param2 = allianceOfficerContainer.rect.height;
				allianceContainer.rect = new Rect(allianceContainer.rect.x, allianceContainer.rect.y, allianceContainer.rect.width, param2);
			}
		globalScrollView.AutoLayout();
		globalScrollView.MoveToBottom();
		allianceScrollView.AutoLayout();
		allianceScrollView.MoveToBottom();
		allianceOfficerScrollView.AutoLayout();
		allianceOfficerScrollView.MoveToBottom();
		privateChatSheet.resetBottomOriginalPos();
    }
    private void	moveBottomUpAndDown()
    {
    	// One step per call. Going up, calls 1 to maxStep each shrink the active list and raise
    	// the panel by moveSpeed. The next call ends the slide and moves the native input box to
    	// the panel's new screen rect. With maxStep 5, that is five moving frames and one
    	// finishing frame.
    	if(isMoveUp)
    	{
				moveStep += 1;
				if(moveStep > maxStep)
				{
					isMoveComponent = false;
					isMoveUp = false;
					componentMoveIsTop = true;
					Rect rect = RealInputRect();
					g_messageTxt.ChangeInputBoxAt(rect.x,rect.y,rect.width,rect.height);
				}
				else
				{
					// Only the selected tab is resized during the slide. On the alliance tab, the
					// member and officer lists both shrink so switching sub-tabs mid-slide keeps
					// them in step.
					if(g_toolBar.selectedIndex == 0)
					{
						float param = globalContainer.rect.height - moveSpeed;
						globalContainer.rect = new Rect(globalContainer.rect.x, globalContainer.rect.y, globalContainer.rect.width, param);
					  globalScrollView.AutoLayout();
						globalScrollView.MoveToBottom();
					}
					else if(g_toolBar.selectedIndex == 1)
					{
						float param = allianceContainer.rect.height - moveSpeed;
						allianceContainer.rect = new Rect(allianceContainer.rect.x, allianceContainer.rect.y, allianceContainer.rect.width, param);
						allianceScrollView.AutoLayout();
						allianceScrollView.MoveToBottom();

						float thisOtherHeight = (allianceOfficerContainer.rect.height - moveSpeed);
						allianceOfficerContainer.rect = new Rect(allianceOfficerContainer.rect.x, allianceOfficerContainer.rect.y, allianceOfficerContainer.rect.width, thisOtherHeight);
						allianceOfficerScrollView.AutoLayout();
						allianceOfficerScrollView.MoveToBottom();
					}
					else if(g_toolBar.selectedIndex == 2)
					{
						privateChatSheet.AdjustRectByInputboxMoving(-moveSpeed);
					}
					componentMoveIsTop = false;
					componentMove.rect.y -= moveSpeed;
				}
			}
			else
			{
				// Going down, moveStep counts back from maxStep + 1. Steps 5 to 1 grow the list
				// and lower the panel, and reaching 0 snaps everything back through
				// resetBottomOriginalPos.
				moveStep -=1;
				componentMoveIsTop = false;
				if(moveStep <= 0)
				{
					isMoveComponent = false;
					isMoveUp = true;
					resetBottomOriginalPos();
				}
				else
				{
					if(g_toolBar.selectedIndex == 0)
					{
						float param = globalContainer.rect.height + moveSpeed;
						globalContainer.rect = new Rect(globalContainer.rect.x, globalContainer.rect.y, globalContainer.rect.width, param);
						globalScrollView.AutoLayout();
						globalScrollView.MoveToBottom();
					}
					else if(g_toolBar.selectedIndex == 1)
					{
						float param = allianceContainer.rect.height + moveSpeed;
						allianceContainer.rect = new Rect(allianceContainer.rect.x, allianceContainer.rect.y, allianceContainer.rect.width, param);
						allianceScrollView.AutoLayout();
						allianceScrollView.MoveToBottom();

						float thisOtherHeight = (allianceOfficerContainer.rect.height + moveSpeed);
						allianceOfficerContainer.rect = new Rect(allianceOfficerContainer.rect.x, allianceOfficerContainer.rect.y, allianceOfficerContainer.rect.width, thisOtherHeight);
						allianceOfficerScrollView.AutoLayout();
						allianceOfficerScrollView.MoveToBottom();
					}
					else if(g_toolBar.selectedIndex == 2)
					{
						privateChatSheet.AdjustRectByInputboxMoving(moveSpeed);
					}
					componentMove.rect.y += moveSpeed;
				}
			}
    }
    private	Rect	RealInputRect()
    {
    		// Screen rect of the text field inside the raised panel, inset 10 on the left, 15 on
    		// top and 20 narrower. _Global.UnitySizeToReal converts it from layout units to real
    		// pixels for the native input box.
    		float x = componentMove.rect.x + g_messageTxt.rect.x + 10;
    		float y = componentMove.rect.y + g_messageTxt.rect.y + 15;
    		float w = g_messageTxt.rect.width - 20;
    		float h = g_messageTxt.rect.height;
    		return _Global.UnitySizeToReal(new Rect(x,y,w,h));
    }
    public override bool whetherGetChat(bool inChatMenu)
    {
    		// Poll gate. It refuses while a request is in flight, while in-menu touch rules block
    		// a second poll, and while FTE disallows content touch. It allows a poll once more
    		// than defaultInterval seconds have passed since the last reply. For example, a send
    		// 10 s ago selects FAST_INTERVAL 5, so a poll runs 6 s after the previous reply.
    		curTime = GameMain.unixtime();
				if(getChatStatus == GETTING_CHAT || (inChatMenu && !getChatWhenTouched && timesGetChat >= 1))
				{
					return false;
				}
				if( !FTEMgr.getInstance().isAllowContentTouch)
				{
					return false;
				}
				if(curTime - lastSendChatTime <= GET_CHAT_DURATION)
					defaultInterval = FAST_INTERVAL;
				else
					defaultInterval = SLOW_INTERVAL;
				if(curTime - lastGetChatTime > defaultInterval)
				{
					// The counter stops at 1, which is enough to block repeat polls during a drag
					// until Update resets it.
					if(timesGetChat < 1)
						timesGetChat++;
					return true;
				}
				else
					return false;
    }
    private void	handleBtnSend()
    {
			// No send happens while the panel is still sliding, which matches the disabled send
			// button.
			if(!isMoveComponent)
				sendChat(g_isGlobal);
			if(Application.platform != RuntimePlatform.Android && g_isJoinAlliance)
			{
				if(componentMoveIsTop)
				{
					// Off Android, after joining, the member list is resized for the raised or
					// lowered panel, minus the officer toolbar when it is shown.
					float thisOtherHeight = VIEW_HEIGHT - moveSpeed*maxStep - (hasOfficerPermission?allianceChatToolbar.rect.height:0);
					allianceContainer.rect = new Rect(allianceContainer.rect.x, allianceContainer.rect.y, allianceContainer.rect.width, thisOtherHeight);
				}
				else
				{
					float thisOtherHeight = VIEW_HEIGHT  - (hasOfficerPermission?allianceChatToolbar.rect.height:0);
					allianceContainer.rect = new Rect(allianceContainer.rect.x, allianceContainer.rect.y, allianceContainer.rect.width, thisOtherHeight);
				}
				allianceScrollView.AutoLayout();
				allianceScrollView.MoveToBottom();
        	}

				// Dismisses the Android native keyboard whether or not a send happened.
				androidChat.ShowKeyboard(false);
    }
    public override void OnPop ()
    {
        base.OnPop ();
				oldTouched = false;
				curTouched = false;
				g_messageTxt.Done();

				// Trims g_itemsAll to its three newest entries that are not "rule" or "noUser",
				// keeping their original order. The backward scan stops on the fourth match, and
				// popping the collected array reverses it back. For example, [r, m1, m2, m3, m4]
				// becomes [m2, m3, m4].
				if(g_itemsAll.length > 0)
				{
					Hashtable messageItem = null;
					int messageNoForMainChrom = 0;
					Array arr = new Array();
					for(int i = g_itemsAll.length - 1; i >= 0; i--)
					{
						messageItem = (Hashtable)g_itemsAll[i];
						if((""+messageItem["type"] == "rule") || ("" + messageItem["type"] == "noUser"))
						{
							continue;
						}
						if(messageNoForMainChrom++ > 2)
						{
							break;
						}
						arr.push(messageItem);
					}
					g_itemsAll.clear();
					while(arr.length > 0)
					{
						g_itemsAll.push(arr.pop());
					}
					// Forces the main screen to rebuild its chat lines from the trimmed list.
					g_isNeedUpdateMes = true;
				}
    }
		public override	void	OnPopOver()
		{
				base.OnPopOver();
				// Releases the join-tip copy and the private sheet's content when the menu
				// finishes closing.
				clone_joinAllianceTip.Clear();
				if(privateChatSheet) privateChatSheet.OnClear ();
		}
		public override bool 	isNeedUpdateMes
		{
			get { return g_isNeedUpdateMes;}
		}
		public override Array	generateMesForMainChrom()
		{
			// Builds the main-screen ticker from the head of g_itemsAll. At most
			// g_messageNoForMainChrom + 1 entries are processed, which is 3 with the default of 2.
			Hashtable messageItem = null;
			string	realMessage = string.Empty;
			string messageType = null;
			Hashtable messageForDisPlay = null;
			Array mesArray = new Array ();
			int messageNoForMainChrom = 0;
			g_isNeedUpdateMes = false;
			//
			for(int i=0 ; i<g_itemsAll.length; i++)
			{
				messageItem = g_itemsAll[i] as Hashtable;
				messageType = ""+messageItem["type"];
				// Entries typed "rule" or "noUser" are not shown. The loop shifts the queue and
				// steps i back before continuing.
				if(messageType == "rule" || messageType == "noUser")
				{
					g_itemsAll.shift();//remove lv can chat message
					i--;
					continue;
				}
				if(messageNoForMainChrom++ > g_messageNoForMainChrom)
				{
					break;
				}
				messageItem = g_itemsAll[i] as Hashtable;
				string dateTimeStr = "  " + _Global.HourTime24WithoutSecond(_Global.INT64(messageItem["time"]));
				string mesageStr = messageItem["message"].ToString ();
				// A shared battle report stores "enemy:user:flag:id" as its message. When the
				// third field is 1, the names are formatted in user, enemy order, and otherwise
				// swapped. An empty name becomes the localized Common.Enemy text.
				if(messageItem["shareReport"] != null)
				{
					string _mesage = messageItem["message"].ToString();
					Array _messages = _mesage.Split(new char[]{":"[0]});
					if(_messages.length > 2)
					{
						string enemyName = _messages[0].ToString();
						string userName = _messages[1].ToString();
						bool isAtk = _Global.INT32(_messages[2]) == 1;
						if(string.IsNullOrEmpty(userName))
						{
							userName = KBN.Datas.getArString("Common.Enemy");
						}
						if(string.IsNullOrEmpty(enemyName))
						{
							enemyName = KBN.Datas.getArString("Common.Enemy");
						}
						if(isAtk)
						{
							mesageStr = String.Format(KBN.Datas.getArString("BattleReprotShare.Text"),userName,enemyName);
						}
						else
						{
							mesageStr = String.Format(KBN.Datas.getArString("BattleReprotShare.Text"),enemyName,userName);
						}
					}
				}
				// Produces "username:message" with line breaks flattened, clipped to wordsLength
				// pixels in wordsStyle with "...", and followed by the 24-hour post time.
				realMessage = _Global.GUIClipToWidth(wordsStyle,string.Format("{0}:{1}",messageItem["username"],mesageStr.Replace("\n", " ").Replace("\r",string.Empty)),Convert.ToSingle(wordsLength),"...",dateTimeStr);
				messageForDisPlay =
					new Hashtable(){
						{"type",messageItem["type"]},
						{"message",realMessage}
					};
				// Officer-channel lines are counted but dropped for players without officer
				// rights.
				if(messageType == "allianceOfficer" && !hasOfficerPermission)
				{
					continue;
				}
				mesArray.push(messageForDisPlay);
			}
			// While more than two entries remain, the oldest is removed and another update is
			// flagged, so the ticker advances by one message per rebuild.
			if(g_itemsAll.length > 2)
			{
				g_itemsAll.shift();
				g_isNeedUpdateMes = true;
			}
			return mesArray;
		}
		//
		public override int	MainChromChatTextWidth{
			set{
				// Set by the main screen so clipping in generateMesForMainChrom matches the width
				// of its label.
				wordsLength = (int)value;
				}
		}
		public override object	MainChromChatTextGUIStyle{
			set{
				wordsStyle = (GUIStyle)value;
				}
		}
		private void CheckPushParam(Hashtable paramDict)
		{
			if(null == paramDict)
				return;
			// Selects a tab from the "tabName" push parameter. A missing, null or unknown name
			// leaves the current tab as it is.
			string tabName = paramDict["tabName"] as string;
			int tabIndex = -1;
			if(null != tabName && tabNameToIndex.Contains(tabName))
				tabIndex = (int)tabNameToIndex[tabName];
			if(tabIndex >= 0)
				g_toolBar.SelectTab(tabIndex);
		}
		///
		/// setup ui contents
		///
		public override void OnPush (object param)
		{
				// Pushing the menu refreshes the level gate, places the notice row, checks
				// alliance membership, selects a tab, resets the input layout, and applies any
				// share text passed in.
				base.OnPush(param);
				//
				seeed = (null != seeed)?seeed:GameMain.instance().getSeed();
				chatLimitLv  = (null != seeed)? _Global.INT32( seeed["chatLimitLevel"]) : 0;
				playerLv = GameMain.instance().getPlayerLevel();
				// Below the chat level, the Android input shows the level requirement as its text.
				if(playerLv < chatLimitLv)
				{
					androidChat.SetText(Datas.getArString("Error.err_1202", new string[] {chatLimitLv.ToString()}));
				}
	        // The notice row sits 7 units lower on devices other than iPhone X.
	        if(_Global.isIphoneX())
	        {
	            noticeIcon.rect.y = 141;
	            noticeRow.rect.y = 137;
	            noticeTitle.rect.y = 150;
	            noticeButton.rect.y = 137;
	        }
	        else
	        {
	            noticeIcon.rect.y = 141 + 7;
	            noticeRow.rect.y = 137 + 7;
	            noticeTitle.rect.y = 150 + 7;
	            noticeButton.rect.y = 137 + 7;
	        }
		Hashtable hash = param as Hashtable;
		Texture2D texture = TextureMgr.instance().LoadTexture("ui_paper_bottomSystem", TextureType.BACKGROUND);
    	bgMiddleBodyPic = TileSprite.CreateTile(texture, "ui_paper_bottomSystem");
				//
				CheckIsInAlliance();
				clone_joinAllianceTip.rect.width = this.rect.width;
				clone_joinAllianceTip.SetLayout("ChatMenu");
				// The requested tab is selected before indexChangedFunc applies that tab's layout.
				CheckPushParam(hash);
				//
	      indexChangedFunc(g_toolBar.selectedIndex);
	      if(g_toolBar.selectedIndex == 1)OnAllianceChatIndexChanged(allianceChatToolbar.selectedIndex);
				//
	        g_headMenu.setPaymentContentsVisible (true);
		    getChatWhenTouched = true;
		    oldTouched = false;
		    curTouched = false;
		    if(g_toolBar.selectedIndex == 0)
		    {
					g_toolBar.selectedIndex = 0;
					g_buttonSend.rect.width = 195;
					g_buttonRequest.SetVisible(false);
		    }else if(g_toolBar.selectedIndex == 1)
		    {
		    	if(g_isJoinAlliance == true)
				{
					SetAllianceChannelsState();
		    	}
		    	else
		    	{
					g_buttonSend.rect.width = 195;
					g_buttonRequest.SetVisible(false);
		    	}
		    }
			else if(g_toolBar.selectedIndex == 2)
			{
				privateChatSheet.SetVisible(true);
			}
		        // Any raised panel left from a previous visit is put back at rest.
		        resetBottomOriginalPos();
		        userTitle = Alliance.getInstance().MyOfficerType();
        // On the first open after Init, a "rule" item is queued for the global list.
        // generateMesForMainChrom and OnPop exclude this type from the ticker.
        if(g_isFirstLoginChat)
        {
            Hashtable ruleItem = new Hashtable(){
                {"type","rule"},
                {"time",KBN.GameMain.unixtime().ToString()}
            };
            g_itemsGloble.push (ruleItem);
            g_isFirstLoginChat = false;
        }
		        // Pretends a message was just sent, so polls during the first GET_CHAT_DURATION
		        // seconds use FAST_INTERVAL.
		        lastSendChatTime = KBN.GameMain.unixtime();
		        if(null!=hash)
					{
		        	{
						// A march share only pre-fills the input, and the early return skips the
						// report-share handling below.
						if(!string.IsNullOrEmpty(hash["marchShare"] as string))
						{
							g_messageTxt.SetText(hash["marchShare"] as string);
							androidChat.SetText(hash["marchShare"] as string);
							return;
						}
			        }
		        }
        if(null!=hash)
        {
        	{
						// A report share pre-fills the visible tag and remembers both the tag and
						// the hidden payload. sendChat swaps the payload in when the sent text
						// still starts with the tag.
						if(!string.IsNullOrEmpty(hash["ReportShare"] as string))
						{
							g_messageTxt.SetText(hash["ReportShare"] as string);
							androidChat.SetText(hash["ReportShare"] as string);
							m_StandShareTxt = hash["ReportShare"].ToString();
							m_ReportShareTxt = hash["ReportShareTxt"].ToString();
						}
        	}
        }
	}
		private void CheckIsInAlliance()
		{
			// An alliance id of 0 or below counts as not joined.
			if(Alliance.getInstance().MyAllianceId() <= 0)
			{
				g_isJoinAlliance = false;
			}
			else
			{
				g_isJoinAlliance = true;
			}
		}

		private void SetAllianceChannelsState()
		{
			// Officer rights need the alliance info. If it has not loaded yet, it is requested and
			// rights stay false. The "alliance_info_loaded" notification calls this method again.
			hasOfficerPermission = false;
			if(g_isJoinAlliance)
			{
				if(Alliance.getInstance().hasGetAllianceInfo)
		     		hasOfficerPermission = AllianceRights.IsHaveRights(Alliance.getInstance().MyOfficerType(),AllianceRights.RightsType.MailSendSingle);
				else
					Alliance.getInstance().reqAllianceInfo();

			}
			allianceChatToolbar.SetVisible(hasOfficerPermission);
			if(g_toolBar.selectedIndex == 1)
			{
					SyncAllianceScrollViewRect();
			}
		}

		private	void	SyncAllianceScrollViewRect()
		{
			// With officer rights, the member list takes the officer list's y and height so it
			// sits under the toolbar. Without them, it takes the global list's geometry and the
			// sub-tab is forced back to members.
			if(hasOfficerPermission)
			{
	     				if(g_toolBar.selectedIndex == 1 && allianceChatToolbar.selectedIndex == 0)
	     				{
										g_buttonSend.rect.width = 120;
										//
			     				if(g_isJoinAlliance)
			     				{
												g_buttonRequest.SetVisible(true);
			     				}
	     				}
	     				else if(g_toolBar.selectedIndex == 1 && allianceChatToolbar.selectedIndex == 1)
	     				{
									g_buttonSend.rect.width = 195;
									g_buttonRequest.SetVisible(false);
	     				}
				float otherRectY = allianceOfficerContainer.rect.y;
				allianceContainer.rect = new Rect(allianceContainer.rect.x, otherRectY, allianceContainer.rect.width, allianceContainer.rect.height);
				float thisHeight = allianceOfficerContainer.rect.height;
				allianceContainer.rect = new Rect(allianceContainer.rect.x, allianceContainer.rect.y, allianceContainer.rect.width, thisHeight);
				allianceScrollView.AutoLayout();
			}
			else
			{
				allianceChatToolbar.selectedIndex=0;
				float otherRectY = globalContainer.rect.y;
				allianceContainer.rect = new Rect(allianceContainer.rect.x, otherRectY, allianceContainer.rect.width, allianceContainer.rect.height);
				float thisHeight = globalContainer.rect.height;
				allianceContainer.rect = new Rect(allianceContainer.rect.x, allianceContainer.rect.y, allianceContainer.rect.width, thisHeight);
				allianceScrollView.AutoLayout();
			}
		}
		private void handleAlliance()
		{
			// Opens the main alliance screen so a player without an alliance can join one.
			MenuMgr.getInstance().MainChrom.openAlliance(null);
		}
		// calculate time length with two elements
		public	static	void	InsertTimeSeparator(ScrollView list)
		{
			// Decides separators for the newest row only. Row 0 always shows one. The newest row
			// shows one when it is more than Interval1 after the row before it. Otherwise it shows
			// one when it is more than Interval2 after the last row that has a separator.
			int numChatItems = list.numUIObject;
			if(0 == numChatItems)return;
			//
			MessageBalloon item = null;
			MessageBalloon item1	= null;
			MessageBalloon item2 = null;
			item = list.getUIObjectAt(0 ) as MessageBalloon;
			if(null!=item) item.SetTimeSeparatorVisible(true);
			//
			if(2 > numChatItems)return;

			item = list.getUIObjectAt(numChatItems - 1) as MessageBalloon;
			item1	= list.getUIObjectAt(numChatItems - 2) as MessageBalloon;
			// Rows with timestamp -1, or rows that are not MessageBalloons, get no separator
			// decision.
			if(null == item || -1 == item.timestamp || null==item1 || -1 == item1.timestamp)return;
			//
			if(item.timestamp - item1.timestamp > TimeSeparatorInterval1)
			{
				item.SetTimeSeparatorVisible(true);
			}
			else
			{
				//
				int start = (numChatItems-2);
				// Example with 60 and 300: the separator was last shown at time 1000 and the
				// previous row is at 1290. A new row at 1310 is only 20 after its neighbour, but
				// 310 after 1000, so it gets a separator.
				for(int index = start; index >= 0; index--)
				{
					item2 = list.getUIObjectAt(index) as MessageBalloon;
					if(null != item2 && item2.isTimeSeparatorVisible)
					{
						break;
					}
				}
				//
				if(null != item && null != item2)
					if(!item2.isTimeSeparatorVisible || item.timestamp - item2.timestamp > TimeSeparatorInterval2)
						item.SetTimeSeparatorVisible(true);
			}
		}
		///
		public override void addComponentForScrollView()
		{
			// Moves at most one pending item into the visible list of the current tab or sub-tab.
			// Update calls it every 0.2 s while the list is not being dragged.
			Hashtable tempItem_ = null;
			UIObject tempObj = null;
			ListItem nb = null;
			//
			if(g_toolBar.selectedIndex == 0 )
			{
				if(g_itemsGloble.length > 0)
				{
					tempItem_ = (Hashtable)g_itemsGloble.shift();
					// While the list is within g_MessageMaxNum, the row is simply added. Otherwise
					// the oldest row is shifted out first and destroyed at the end of the method.
					if(globalScrollView.numUIObject <= g_MessageMaxNum)
					{
						nb = (ListItem)(UnityEngine.Object.Instantiate(tempItem));
						nb.SetRowData(tempItem_);
						globalScrollView.addUIObject(nb);
						IsTobotton = true;
					}
					else
					{
						tempObj = globalScrollView.shiftUIObject();
						nb = (ListItem)(UnityEngine.Object.Instantiate(tempItem));
						nb.SetRowData(tempItem_);
						globalScrollView.addUIObject(nb);
						IsTobotton = true;
					}
					// Separators, layout and auto-scroll follow every insert. The list stays where
					// it is if the user has scrolled away.
					InsertTimeSeparator(globalScrollView);
					globalScrollView.AutoLayout();
					if(!globalScrollView.IsOutScorllView())
					{
						globalScrollView.MoveToBottom();
					}
				}
			}
			else if(g_toolBar.selectedIndex == 1 && g_isJoinAlliance)
			{
				// The member list is used when the sub-toolbar is hidden, meaning no officer
				// rights, or when the member sub-tab is selected.
				if( !allianceChatToolbar.isVisible() || allianceChatToolbar.selectedIndex == 0 )
				{
					if(g_itemsAlliance.length > 0)
					{
						tempItem_ = (Hashtable)g_itemsAlliance.shift();
						if(allianceScrollView.numUIObject <= g_MessageMaxNum)
						{
							nb = (ListItem)(UnityEngine.Object.Instantiate(tempItem));
							nb.SetRowData(tempItem_);
							allianceScrollView.addUIObject(nb);
							IsTobotton = true;
						}
						else
						{
							tempObj = allianceScrollView.shiftUIObject();
							nb = (ListItem)(UnityEngine.Object.Instantiate(tempItem));
							nb.SetRowData(tempItem_);
							allianceScrollView.addUIObject(nb);
							IsTobotton = true;
						}
						// Alliance channels hide the alliance emblem on each row, since every
						// sender is in the same alliance.
						SetAllianceEmblemVisible(nb,false);
						InsertTimeSeparator(allianceScrollView);
						allianceScrollView.AutoLayout();
						if(!allianceScrollView.IsOutScorllView())
						{
							allianceScrollView.MoveToBottom();
						}
					}
				}
				else if(allianceChatToolbar.selectedIndex == 1)
				{
					if(g_itemsAllianceOfficer.length > 0)
					{
						tempItem_ = (Hashtable)g_itemsAllianceOfficer.shift();
							if(allianceOfficerScrollView.numUIObject > g_MessageMaxNum)
								tempObj = allianceOfficerScrollView.shiftUIObject();
							nb = (ListItem)(UnityEngine.Object.Instantiate(tempItem));
							nb.SetRowData(tempItem_);
							allianceOfficerScrollView.addUIObject(nb);
							IsTobotton = true;
						SetAllianceEmblemVisible(nb,false);
						InsertTimeSeparator(allianceOfficerScrollView);
						allianceOfficerScrollView.AutoLayout();
						if(!allianceOfficerScrollView.IsOutScorllView())
						{
							allianceOfficerScrollView.MoveToBottom();
						}
					}
				}
			}
			// The removed row is destroyed only after its replacement is in the list.
			if(null!=tempObj)
			{
				UIObject.TryDestroy(tempObj);
			}
		}
		private	void	SetAllianceEmblemVisible(ListItem item,bool visible)
		{
				MessageBalloon item_ = item as MessageBalloon;
				if(item_ != null)
				{
					item_.alliEmblem.SetVisible(visible);
				}
		}
		public override void clearAllianceChat()
		{
		    // Removes drawn alliance rows. ClearAllianceChatInfo handles the pending queue.
		    allianceScrollView.clearUIObject();
		}
		///
		/// report user
		///
		public override void reportUser(object userID , object ctype, object chatID)
		{
			// Asks for confirmation first. On OK, the user id, chat type and chat id are sent as
			// strings. A reply with ok pops the top menu and shows a success toast.
			System.Action activeHandler = delegate()
			{
				Array senderList = new Array();
				senderList.Add("" + userID);
				senderList.Add("" + ctype);
				senderList.Add("" + chatID);

				System.Action<HashObject> resultHandler = delegate(HashObject result)
				{
					if(_Global.ToBool(result["ok"].Value))
					{
						MenuMgr.getInstance().PopMenu("");
						MenuMgr.getInstance().PushMessage(KBN.Datas.getArString ("Common.actionSucess"));
					}
				};

		        UnityNet.reqReportUser(senderList, resultHandler, null);
		    };
			ConfirmDialog confirm = MenuMgr.getInstance().getConfirmDialog ();
			confirm.setButtonText(KBN.Datas.getArString ("Common.OK_Button"),KBN.Datas.getArString ("Common.Cancel"));
		    confirm.setLayout(600,360);
		    confirm.setTitleY(60);
		    confirm.setContentRect(70,140 , 0 , 260);

			MenuMgr.getInstance().PushConfirmDialog(KBN.Datas.getArString ("Common.reportUserConfirm"),KBN.Datas.getArString ("Common.reportUserConfirmTitle"),activeHandler,null);
		}
		///
		/// activeKeyboard
		///
		public override void activeKeyboard(string whisperUserName)
		{
				// An empty or null name does nothing. Otherwise the input is pre-filled with
				// "/name ", which sendChat reads as a private message to that player.
				if(whisperUserName == string.Empty || whisperUserName == null)
				    return;
				indexChangedFunc(g_toolBar.selectedIndex);
				string msg = "/" + whisperUserName + " ";
				g_messageTxt.SetText(msg);
				androidChat.SetText(msg);
		        g_messageTxt.SetFocus();
		}
		//
		private Hashtable createObjForHelp(string str)
		{
			Hashtable obj = null;
			if(str != string.Empty)
			{
				// Turns the comma-separated help request in a chat body into seven named fields,
				// in order: inviterId, inviterName, cityId, type, dataType, dataId and dataLv. An
				// empty string returns null.
				Array arr = str.Split(new char[]{"," [0]});
				obj =
				new Hashtable {
					{"inviterId",arr[0]},
					{"inviterName",arr[1]},
					{"cityId",arr[2]},
					{"type",arr[3]},
					{"dataType",arr[4]},
					{"dataId",arr[5]},
					{"dataLv",arr[6]}
				};
			}
			return obj;
		}
		private MVPArray priv_getMVPsArray(HashObject result)
		{
			// Returns an empty MVPArray when the reply has no mvp list, so Contains checks simply
			// fail.
			MVPArray mvpArray = new MVPArray();
			if(result["data"]["mvp"] != null)
			{
				JasonReflection.JasonConvertHelper.ParseToObjectOnce(mvpArray, result["data"]["mvp"]);
			}
			return mvpArray;
		}
		private void incNotifyBug(int ch)
		{
			// Badges count only messages for tabs that are not open.
			if(g_toolBar.selectedIndex == ch)return;
			if(notifyBugs.Length > ch && null != notifyBugs[ch])
				notifyBugs[ch].SetCnt(notifyBugs[ch].GetCnt()+1);
		}
		private void incAllianceNotifyBug(int ch)
		{
			if(allianceChatToolbar.selectedIndex == ch)return;
			if(allianceNotifyBugs.Length > ch && null != allianceNotifyBugs[ch])
				allianceNotifyBugs[ch].SetCnt(allianceNotifyBugs[ch].GetCnt()+1);
		}
		///
		/// retrieve chat record from server
		///
		public override void getChat(bool isOut)
		{
			// Reply handler. It records the reply time, clears the in-flight flag, syncs the clock
			// to server time, and then sorts channels 1 to 5 into the pending queues.
			System.Action<HashObject> okCB = delegate(HashObject result)
      		{
        		//adjust local time with server's
        		lastGetChatTime = KBN.GameMain.unixtime();
				getChatStatus = GETTED_CHAT;
				if(_Global.ToBool(result ["ok"].Value))
				{
					GameMain.adjustUnixtime(_Global.parseTime(result["resmicrotime"]));
					for (int ch = 1; ch <= 5; ch++) {
						HashObject chats = result["data"]["newChats"]["" + ch];
						Array chatObjs = _Global.GetObjectValues(chats);
						HashObject newChats = result["data"]["newChats"]["" + ch];
				    	string postID = null;
				    	HashObject chat = null;
				    	string additionalInfo = null;
				    	Hashtable send_obj = null;
				    	Hashtable messageTemp = null;
				    	for(int i=0; i < chatObjs.length; i++)
				        {
				       		chat = newChats["a" + i];
				        	// Each chat's "a4" field is read as the sender id. Messages from users
				        	// on the ignore list are dropped before any badge counting.
				        	int chUserId = _Global.INT32(chat["a"+4]);
				        	if(UserSetting.getInstance().isIgnoredUser(chUserId))
				        	{
				        		continue;
				        	}
				        	//
				        	messageTemp = null;
				        	postID = _Global.INT64(chat["a"+7]).ToString();
					        // Private messages raise the private-tab badge and appear in the
					        // global list, and also in the alliance list once joined.
					        if (ch == ChatDataTypePrivate)
					        {
							incNotifyBug(2);
					            //private record
					            messageTemp = NewRecvChatMsgItem(ch, chat);
					            messageTemp["to"] = KBN.Datas.getArString ("Common.You");
					            messageTemp["shareReport"] = (null == chat["a"+17]) ? null : "shareReport";
					            addItem(g_itemsGloble,messageTemp,false);
					            if(g_isJoinAlliance)
									addItem(g_itemsAlliance,messageTemp,false);
					            g_isNeedUpdateMes = true;
					        }
						    // handle incoming alliance help msg here
						    else if(ch == ChatDataTypeAllianceHelp)
						    {
						        // get this incoming help item
						        if(g_isJoinAlliance)
						        {
									incNotifyBug(1);
									incAllianceNotifyBug(0);
						        }
								// Alliance resource requests are built from their own field names
								// and tagged with the sender's officer title and MVP flag.
								messageTemp = NewRecvAllianceHelpMsgItem(ch,chat);
								messageTemp["title"] = getTitleOfOfficer(""+chat["fromUserId"].Value, result["data"]["allianceOfficer"]);
								MVPArray mvpArray = priv_getMVPsArray(result);
								messageTemp["isMVP"] = mvpArray.dat.Contains(_Global.INT32(chat["fromUserId"].Value));
								messageTemp["shareReport"] = (null == chat["a"+17]) ? null : "shareReport";
					            addItem(g_itemsAlliance,messageTemp,false);
					            //
					            g_isNeedUpdateMes = true;
						    }
					        else if(ch == ChatDataTypeAlliance || ch == ChatDataTypeAllianceOfficer)
					        {
						        if(g_isJoinAlliance)
						        {
									incNotifyBug(1);
									if(ch == ChatDataTypeAlliance)
										incAllianceNotifyBug(0);
									else
										incAllianceNotifyBug(1);
						        }
						        //
						        additionalInfo = string.Empty;
						        if(chat["a"+11] != null)
						        	additionalInfo = "" + chat["a"+11].Value;
		                // only show help message "asking for help"
		            	if(_Global.INT32(chat["a"+10]) == 1)
		            	{
			                send_obj = createObjForHelp(chat["a"+3].Value as string);
			                // dont show my help message here
			                if(Datas.instance().tvuid() != _Global.INT32(send_obj["inviterId"]))
			                {
								MVPArray mvpArray = priv_getMVPsArray(result);
								Hashtable temp = new Hashtable {
									{"time",postID},
									{"data",send_obj},
									{"userid",_Global.INT32(chat["a"+4])},
									{"title",getTitleOfOfficer(""+chat["a"+4].Value, result["data"]["allianceOfficer"])},
									{"isMVP",mvpArray.dat.Contains(_Global.INT32(chat["a"+4].Value))},
									{"avatar",_Global.GetString(chat["a"+13])},
									{"type","hConfirm"}
									};
					            string toolName = null;// building's name or research's name
					            // Type "1" names a building and "2" a research. "AllianceSpeedUp"
					            // shows dataLv directly as the text, and other types use the
					            // localized help template with the level and tool name.
					            if((send_obj["type"] as string) == "1")
					            {
					                toolName = KBN.Datas.getArString ("buildingName.b" + send_obj["dataType"]);
					            }
					            else if((send_obj["type"] as string) == "2")
					            {
					                toolName = KBN.Datas.getArString ("techName.t" + send_obj["dataType"]);
					            }
					            if((send_obj["type"] as string) == "AllianceSpeedUp")
					            {
					            		temp["message"] = send_obj["dataLv"];
					            }
					            else
					            {
					            	temp["message"] = Datas.getArString ("AllianceHelp.PleaseHelpMe",new object[]{send_obj["dataLv"],toolName});
					            }
					            temp["username"] = send_obj["inviterName"];
					            temp["shareReport" ] = (null == chat["a"+17]) ? null : "shareReport";
					            //
					            if(ch == ChatDataTypeAlliance)
					            	addItem(g_itemsAlliance,temp,false);
					            else if(ch == ChatDataTypeAllianceOfficer)
					            	addItem(g_itemsAllianceOfficer,temp,false);
					            messageTemp = temp;
					            //
					            g_isNeedUpdateMes = true;
			                }
			                else
			                {
			                		continue;
			                }
		            	}
		            	else
		            	{
							messageTemp = NewRecvChatMsgItem(ch,chat);
							messageTemp["additionalInfo"] = additionalInfo;
							messageTemp["title"] = getTitleOfOfficer(""+chat["a"+4].Value, result["data"]["allianceOfficer"]);
							MVPArray mvpArray = priv_getMVPsArray(result);
							messageTemp["isMVP"] = mvpArray.dat.Contains(_Global.INT32(chat["a"+4].Value));
							messageTemp["shareReport"] = (null == chat["a"+17]) ? null : "shareReport";
							if(ch == ChatDataTypeAlliance)
						    	addItem(g_itemsAlliance,messageTemp,false);
						    else if(ch == ChatDataTypeAllianceOfficer)
						    	addItem(g_itemsAllianceOfficer,messageTemp,false);
					        //
					        g_isNeedUpdateMes = true;
					    }
					}
					else if(ch == ChatDataTypeGlobal)
					{
									incNotifyBug(0);
						// A "monster" post from sender "0" with a positive "a5" is a system kill
						// announcement. Its ":"-separated body fills the template named in its
						// fourth field, defaulting to Chat.WonDI. It goes straight to g_itemsAll
						// and continues past the shared add below.
						if(chat["a"+10] != null && (chat["a"+10].Value as string == "monster"))
						{
			                //monster kill
		                if("0".Equals(chat["a"+4].Value) && _Global.INT32(chat["a"+5]) > 0)
		                {
			                    Array content =(chat["a"+3].Value as string).Split(new char[]{":"[0]});
			                    string tagStr = "Chat.WonDI";

							if(content.length>3)
								tagStr = content[3] as string;
							Hashtable temp = (new Hashtable() {
										{"username",KBN.Datas.getArString(chat["a"+0].Value as string)},
										{"type","monster"},
										{"message",Datas.getArString(tagStr,new string[]{content[0].ToString(),content[1].ToString(),content[2].ToString()})},
										{"time",KBN.GameMain.unixtime().ToString()},
									} );
							addItem(g_itemsGloble,temp,false);
							addItem(g_itemsAll,temp,true);
				            g_isNeedUpdateMes = true;
				            continue;
		                }
						else
						{
							messageTemp = NewRecvChatMsgItem(ch, chat);
							messageTemp["shareReport"] = (null == chat["a"+17]) ? null : "shareReport";
							addItem (g_itemsGloble,messageTemp,false);
				  			g_isNeedUpdateMes = true;
						}
			        	}
			        	else if(chat["a"+10] != null && (chat["a"+10].Value as string == "worldBoss"))
			        	{
		                //world boss kill
		                if("0".Equals(chat["a"+4].Value) && _Global.INT32(chat["a"+5]) > 0)
		                {
		                    Array content =(chat["a"+3].Value as string).Split(new char[]{":"[0]});
		                    string tagStr = "Chat.WonDI";
		                    // For "worldBoss" announcements, with more than two fields the last
		                    // one names the template and the rest are its arguments. A single
		                    // field is itself a localization key. With exactly two fields,
		                    // contentStr stays null.
		                    int length = content.length;
		                    string contentStr = null;
		                    if(length > 2)
	                    	{
	                    		tagStr = content[length-1] as string;
	                    		Array arr = new Array();
	                    		for(int k=0;k<length-1;k++)
	                    			arr.push(""+content[k]);
	                    		contentStr = Datas.getArString(tagStr, arr);
	                    	}
	                        else if(length == 1)
	                    	{
								contentStr = KBN.Datas.getArString(content[0] as string);
	                    	}
							Hashtable temp = new Hashtable() {
								{"username",KBN.Datas.getArString(chat["a"+0].Value as string)},
								{"type","monster"},
								{"message",contentStr},
								{"time",KBN.GameMain.unixtime().ToString()},
							} as Hashtable;
							addItem(g_itemsGloble,temp,false);
							addItem(g_itemsAll,temp,true);
				            g_isNeedUpdateMes = true;
				            continue;
		                }
						else
						{
							messageTemp = NewRecvChatMsgItem(ch, chat);
							addItem (g_itemsGloble,messageTemp,false);
				  			g_isNeedUpdateMes = true;
						}
			        	}
			        	else
			        	{
							//award on world boss
							if("0".Equals(chat["a"+4].Value) && _Global.INT32(chat["a"+5]) > 0)
						    {
						    	Array content =(chat["a"+3].Value as string).Split(new char[]{":"[0]});
								string tagStr = "Chat.WonDI";
								if(content.length>2)
									tagStr = content[2] as string;
								Hashtable temp = (new Hashtable() {
											{"username",chat["a"+0].Value},
											{"type","award"},
											{"itemId",_Global.INT32(content[1]) },
											{"message",Datas.getArString(tagStr,new string[]{content[0].ToString(), KBN.Datas.getArString("itemName.i" + content[1])})},
											{"time",KBN.GameMain.unixtime().ToString()},
											{"shareReport",(null == chat["a"+17]) ? null : "shareReport"},
										} as Hashtable);
								addItem(g_itemsGloble,temp,false);
								continue;
							}
							messageTemp = NewRecvChatMsgItem(ch, chat);
							messageTemp["shareReport"] = (null == chat["a"+17]) ? null : "shareReport";
							addItem (g_itemsGloble,messageTemp,false);
				  			g_isNeedUpdateMes = true;
			        	}
					}
					// Every message that reaches this point also enters the main-screen list,
					// which is capped at 80.
					addItem(g_itemsAll,messageTemp,true);
				    }

					// Stores the server's next cursor for this channel, and getChat sends it on
					// the next poll.
					g_curNewest["c"+ch] = _Global.INT32(result["data"]["nextNewests"]["" + ch]);
	    		}

                exceptionNum = 0;
				// Help progress data triggers toasts for the player and refreshes the alliance
				// help state.
				if(result ["data"]["helpObj"] != null)
				{
					helpInforOfOthers(result ["data"]["helpObj"]);
					Alliance.getInstance().updateAllianceHelpData(result ["data"]["helpObj"]);
				}
			}
		};
			// Failures also count as poll time, so the next attempt waits a full interval. Only
			// CLIENT_EXCEPTION errors are counted: the third consecutive one posts an exception
			// row to every queue and restarts the count.
			System.Action<string, string> errCB = delegate(string erroMsg, string errorCode) {
					lastGetChatTime = KBN.GameMain.unixtime();
					getChatStatus = GETTED_CHAT;
					if (errorCode == "CLIENT_EXCEPTION") {
						exceptionNum++;
						if (exceptionNum >= exceptionNumLimit) {
							Hashtable temp = NewExceptionMsgItem(KBN.Datas.getArString ("Chat.ExceptionMessage"), "exception");
							addItem(g_itemsGloble, temp, false);
							addItem(g_itemsAlliance, temp, false);
							addItem(g_itemsAllianceOfficer, temp, false);
							addItem(g_itemsAll, temp, true);
				            g_isNeedUpdateMes = true;
							exceptionNum = 0;
						}
					}
				};
		// Marked in flight before the request, so whetherGetChat refuses overlapping polls.
		getChatStatus = GETTING_CHAT;
		//
		Array args = new Array ();
		// The request arguments are chatType, chatTypeId, the cursors for channels 1, 2, 3 and 5,
		// then the world id.
		args.Add (chatType);
		args.Add (chatTypeId);
		args.Add (g_curNewest["c1"]);
		args.Add (g_curNewest["c2"]);
		args.Add (g_curNewest["c3"]);
		args.Add (g_curNewest["c5"]);
		args.Add (Datas.instance().worldid());
		UnityNet.reqGetChat (args, okCB, errCB);
	}
	private int getTitleOfOfficer(string uid, HashObject officerData)
	{
		// Officer title from the reply's map for the given uid. A missing map or entry, or a value
		// outside 1 to 6, gives 6. For example, 0 becomes 6 and 3 stays 3.
		int type = 6;
		if(null == officerData || null == officerData[uid])
		{
		}
		else
		{
			int i = _Global.INT32(officerData[uid]);
			type = (i >= 1 && i <= 6)  ? i : 6;
		}
		return type;
	}

    /// <summary>
    ///  receive give help success here
    /// </summary>
	public override void giveHelpSuccess(object data)
	{
		Hashtable info = data as Hashtable;
		// Toast naming the player who was helped.
		MenuMgr.getInstance().PushMessage(info["inviterName"]+": "+KBN.Datas.getArString("AllianceHelp.YouHaveHelped"));
	}

    /// <summary>
    ///  receive incoming help msg here
    /// </summary>
	public override void helpInviterItem(object data)
	{
			string ctime = KBN.GameMain.unixtime ().ToString ();
			HashObject seed = GameMain.instance().getSeed ();
			// Local echo of the player's own help request as an "fInitiate" row in the alliance
			// list. It is added to g_itemsAll with isForMainCrom false, so the 40 cap applies
			// here.
			string content = Datas.getArString ("AllianceHelp.RequestSent", new object[]{ (data as Hashtable) ["dlv"], (data as Hashtable) ["dName"] });
			Hashtable messageTemp =
				new Hashtable(){
					{"time",ctime},
					{"userid",Datas.instance().tvuid()},
					{"username",seed["players"]["u"+ Datas.instance().tvuid()]["n"].Value},
					{"title",Alliance.getInstance().MyOfficerType()},
					{"isMVP",Alliance.getInstance().MyIsMVP},
					{"message",content},
					{"type","fInitiate"},
					{"avatar",AvatarMgr.instance().PlayerAvatar},
					{"badge",AvatarMgr.instance().PlayerBadge}};
							addItem(g_itemsAlliance,messageTemp,false);
							addItem(g_itemsAll,messageTemp,false);
				  			g_isNeedUpdateMes = true;
	}
	/// <summary>
	/// receive incoming help msg in other's side
	/// </summary>
	public override void helpInforOfOthers(HashObject data)
	{
		// The help data is keyed by city, then by request group. Group keys containing "b_" are
		// buildings and the rest are research.
		Array dataKeys = _Global.GetObjectKeys(data);
		HashObject dataItem = null;
		Array itemKeys = null;
		string itemKey = null;
		HashObject itemObj = null;
		bool isBuild;
		Array requestItem = null;
		HashObject requestObj = null;
		string helpItemString = null;
		for(int i =0 ;i<dataKeys.length; i++)
		{
			dataItem = data[dataKeys[i]+string.Empty];
			itemKeys = _Global.GetObjectKeys(dataItem);

			for(int j=0;j<itemKeys.length;j++)
			{
				itemKey = ""+itemKeys[j];
				itemObj = dataItem[itemKey];
				helperNames = string.Empty;
				requestItem = _Global.GetObjectKeys(itemObj);
	            if(itemKey.Contains("b_"))
	            {
	                isBuild = true;
	                //building
	            }
	            else
	            {
	                isBuild = false;
	                // tech
	            }
				hasGetInfor = false;
				// The name and level come from the first request of a group only. helperNames also
				// takes only the first helper's name, and the "(cur/max)" text comes from the last
				// request read.
				for(int k=0;k<requestItem.length;k++)
				{
					requestObj = itemObj["a"+k] as HashObject;
					if(!hasGetInfor)
					{
						if(!isBuild)
						{
							helpItemName = Research.instance().getResearchNameById(_Global.INT32(requestObj["tid"]));
							helpItemIevel = Research.instance().getReseachLvlById(_Global.INT32(requestObj["tid"]));
						}
						else
						{
							helpItem = Building.instance().getBuildingObjById(dataKeys[i]+string.Empty,_Global.INT32(requestObj["bid"]));
						    helpItemName = KBN.Datas.getArString ("buildingName.b" + helpItem["a"+0].Value);
						    helpItemIevel = helpItem["a"+1].Value as string;
						}
						hasGetInfor = true;
					}
		            helpItemString = "( "+requestObj["help_cur"].Value+"/"+requestObj["help_max"].Value+" )";
					if(k==0)
						helperNames += requestObj["helperName"].Value;
				}
	            // The displayed level is one above the stored one, so "4" becomes "5". One request
	            // shows the single-helper toast. Several show the first helper plus a count of the
	            // rest, so 3 requests read as the name and 2 others.
	            helpItemIevel = _Global.INT32(helpItemIevel) + 1 + string.Empty;
				if(requestItem.length == 1)
					MenuMgr.getInstance().PushMessage(Datas.getArString ("ToastMsg.Received_Alliance_Help_OK",new string[]{ helperNames,helpItemIevel,helpItemName,helpItemString }));
				else if(requestItem.length > 1)
					MenuMgr.getInstance().PushMessage(Datas.getArString ("ToastMsg.Received_Multiple_Alliance_Help_OK",new object[]{ helperNames,requestItem.length -1,helpItemIevel,helpItemName,helpItemString }));
			}
		}
	}
	private	void	addItem(Array _array, Hashtable messageItem,bool isForMainCrom)
	{
		// Queue cap is 80 for the main-screen list and 40 otherwise. At the cap, the oldest entry
		// is dropped before the push, so the length stays at the cap.
		maxNumForChatSaved = isForMainCrom?80:40;
		if (_array.length >= maxNumForChatSaved)
		{
			_array.shift();
		}
		_array.push(messageItem);
	}
	public override void ignoreUser(int userId , string userName, ICallable resultFunc)
	{
			// After confirmation, the user is handed to UserSetting.IgnoreUser. getChat then drops
			// that user's messages through isIgnoredUser.
			ConfirmDialog confirm = MenuMgr.getInstance().getConfirmDialog ();
			confirm.setButtonText(KBN.Datas.getArString ("Common.OK_Button"),KBN.Datas.getArString ("Common.Cancel"));
		    confirm.setLayout(600,360);
		    confirm.setTitleY(60);
		    confirm.setContentRect(70,140 , 0 , 260);
			System.Action activeHandler = delegate()
			{
				UserSetting.getInstance().IgnoreUser(userId , userName , resultFunc);
		    };
			MenuMgr.getInstance().PushConfirmDialog(KBN.Datas.getArString ("Common.ignoreConfirm"),KBN.Datas.getArString ("Common.ignoreConfirmTitle"),activeHandler,null);
		}
		private	void	fireworkSwitch(string _message)
		{
			// Plays particle effect 3 when the message exactly equals the localized
			// Chat.FireworkTrigger text.
			if(_message == KBN.Datas.getArString ("Chat.FireworkTrigger"))
			{
			    ParticalEffectMgr.getInstance().playEffect(3);
			}
		}
	///
	/// send chat
	///
	private	void	SendChat(string message)
	{
			// Entry point for androidChat. The text comes from the native input, and no addition
			// tag is sent.
			sendChat(g_isGlobal,message,string.Empty);
	}
	///
	/// new message item for display
	///
	private	Hashtable	NewSendMsgItem(string sendMessage, string msgType)
	{
		// Local copy of an outgoing message with chatId 0 and the player's name, avatar and badge.
		// Alliance and officer messages carry no alliance emblem, matching
		// addComponentForScrollView hiding it on those rows.
		string ctime = KBN.GameMain.unixtime ().ToString ();
		GameMain gamemain =GameMain.instance();
		HashObject seed = gamemain.getSeed ();
		string uname = seed ["players"] ["u" + Datas.instance ().tvuid ()] ["n"].Value as string;
		Hashtable messageTemp = new Hashtable ();
		messageTemp =	new Hashtable(){
						{"chatId",0},
						{"username",uname},
						{"userid",Datas.instance().tvuid()},
						{"time",ctime},
						{"message",sendMessage},
						{"type",msgType},
						{"avatar",AvatarMgr.instance().PlayerAvatar},
						{"badge",AvatarMgr.instance().PlayerBadge},
					};
		if(msgType != "alliance" && msgType != "allianceOfficer")
			messageTemp["allianceEmblem"] = AllianceEmblemMgr.instance.playerAllianceEmblem;
			return	messageTemp;
	}
	///
	/// new message item for recive
	///
	private	Hashtable	NewRecvChatMsgItem(int chatDataType, HashObject contentObj)
	{
		// Converts a server chat record into a row Hashtable. Fields a0, a3, a4, a6, a7, a8, a9,
		// a12 and a13 become username, message, userid, chatId, time, allianceID, allianceName,
		// badge and avatar.
		string postID = KBN._Global.INT64(contentObj["a"+7]).ToString();
		string msgType = string.Empty;
		string sendType = string.Empty; //"globle","alliance","alc_help_join","alc_help_speedup"
		switch (chatDataType)
		{
			case ChatDataTypeGlobal:
				msgType = "globle";
				break;
			// In the alliance channel, an "a11" value of "alc_rq_answer" gives the row its own
			// type.
			case ChatDataTypeAlliance:
				msgType = "alliance";
				if(contentObj["a"+11] != null)
				{
					sendType = contentObj["a"+11].Value as string;
				}
				if(sendType == "alc_rq_answer")
				{
					msgType = "alc_rq_answer";
				}
				break;
			case ChatDataTypePrivate:
				msgType = "whisper";
				break;
			case ChatDataTypeAllianceOfficer:
				msgType = "allianceOfficer";
				break;
		}
		string badge = null == contentObj["a"+12] ? string.Empty : "" + contentObj["a"+12].Value;
		string portrait = null == contentObj["a"+13] ? string.Empty : "" + contentObj["a"+13].Value;
		AllianceEmblemData emblemData = null;
		// The emblem is parsed only when "a14" is present and its value is not a plain string.
		if(null != contentObj["a"+14] && null  == (contentObj["a"+14].Value as string))
		{
			emblemData = new AllianceEmblemData();
			JasonReflection.JasonConvertHelper.ParseToObjectOnce(emblemData,contentObj["a"+14]);
		}
		Hashtable item =
			new Hashtable(){
							{"chatId",contentObj["a"+6].Value},
							{"username",contentObj["a" + 0].Value},
							{"userid",contentObj["a"+4].Value},
							{"time",postID},
							{"message",contentObj["a"+3].Value},
							{"type",msgType},
							{"allianceName",contentObj["a"+9].Value},
							{"allianceID",contentObj["a"+8].Value},
							{"avatar",portrait},
							{"badge",badge}
						};
		if(null != emblemData)
			item["allianceEmblem"] = emblemData;
		// Only global rows carry the sender's alliance league. Any channel other than help copies
		// a present "a16" into transLan.
		if(msgType == "globle")
			item["allianceLeague"] = _Global.INT32(contentObj["a"+15]);
        if (chatDataType == ChatDataTypePrivate  && contentObj["a"+16] != null)
            item["transLan"] = contentObj["a"+16].Value.ToString();
        else if (chatDataType == ChatDataTypeGlobal  && contentObj["a"+16] != null)
            item["transLan"] = contentObj["a"+16].Value.ToString();
        else if (chatDataType == ChatDataTypeAlliance  && contentObj["a"+16] != null)
            item["transLan"] = contentObj["a"+16].Value.ToString();
        else if (chatDataType == ChatDataTypeAllianceOfficer  && contentObj["a"+16] != null)
            item["transLan"] = contentObj["a"+16].Value.ToString();
		return	item;
	}
	//
	private	Hashtable	NewRecvAllianceHelpMsgItem(int chatDataType,HashObject contentObj)
	{
		// Alliance resource request row. Slot 0 of the resource array is gold and slots 1 to 4
		// come from resource1 to resource4, which feed the request's text, sum and value list.
		CityInfo cityInfo = new CityInfo()
		{
			Id		= _Global.INT32(contentObj["fromCityId"]),
			Name	= contentObj["fromCityName"].Value as string,
			X		= _Global.INT32(contentObj["fromCityXCoord"]),
			Y		= _Global.INT32(contentObj["fromCityYCoord"])
		};
		long[] resources = new long[5]{
			_Global.INT64(contentObj["gold"]),0,0,0,0
		};
		AllianceRequest request = new AllianceRequest()
		{
			city = cityInfo,
			Type = _Global.INT32(contentObj["requestType"])
		};
		for (int i=1; i<=4; i++)
				resources[i] = _Global.INT64(contentObj["resource" + i]);
		request.Res = resources;
		//
		string postID = _Global.INT64(contentObj["requestTime"]).ToString();
		Hashtable item =
			new Hashtable(){
							{"chatId",contentObj["id"].Value},
							{"requestId",contentObj["id"].Value},
							{"username",contentObj["fromUserName"].Value},
							{"userid",contentObj["fromUserId"].Value},
							{"time",postID},
							{"message",request.ToString()},
							{"type","alliance_req"},
							{"alcrequest",true},
							{"requestX",cityInfo.X},
							{"requestY",cityInfo.Y},
							{"res",request.Sum()},
							{"resArr",request.ResValues()},
							{"requestType",request.Type},
							{"avatar",_Global.GetString(contentObj["portraitname"])},
							{"badge",_Global.GetString(contentObj["badge"])},
						};
		return	item;
	}
	///
	///
	///
	private	Hashtable	NewExceptionMsgItem(string msg, string msgType)
	{
		// System-styled row with a localized sender name and the current time, used for poll, send
		// and unknown-recipient notices.
		Hashtable item = new Hashtable ();
			item =
				new Hashtable(){
								{"username",KBN.Datas.getArString ("Chat.ExceptionName")},
								{"time",KBN.GameMain.unixtime ().ToString ()},
								{"message",msg},
								{"type",msgType},
							} as Hashtable;
		return	item;
	}
	///
	/// send chat message to server
	///
	public override void sendChat(bool isGlobal, string message,string addition)
	{
		// A null or empty message means "send the text box": it is read and both inputs are
		// cleared first. In the editor the text is replaced by a test line naming the channel.
		if (string.IsNullOrEmpty(message))
		{
			message = g_messageTxt.GetText();
      		g_messageTxt.SetText(string.Empty);
      		androidChat.SetText(string.Empty);
		}
		message = message.Trim();
		if(UnityEngine.Application.isEditor)
		{
			message = "Test chat message ";
			if(g_toolBar.selectedIndex == 0)
			{
				message += "GlobalChannel";
			}
			else if(g_toolBar.selectedIndex == 1 && g_isJoinAlliance)
			{
				if(allianceChatToolbar.selectedIndex == 0)
				{
					message += "AllianceMemberChannel";
				}
				else if(allianceChatToolbar.selectedIndex == 1)
				{
					message += "AllianceOfficerChannel";
				}
			}
			message += " "+ _Global.DateTime(GameMain.unixtime());
		}
		if(message.Length < 1)return;
		//
		fireworkSwitch(message);
		//
		if(string.IsNullOrEmpty(m_ReportShareTxt) && message.StartsWith("Report(") && message.Length > 7)
		{
			int end = message.IndexOf(")");
			if(end != -1 && end > 7 && _Global.IsNumber(message.Substring(7,end-7)))
			{
				int id = _Global.INT32(message.Substring(7,end-7));
				if(id != 0)
				{
					HashObject report = Message.getInstance().GetMessageByRid(id);
					if(report != null)
					{
						int marchtype = _Global.INT32(report["marchtype"]);
						bool sharework = marchtype == 20;
						if(marchtype == 20)
						{
							sharework = report["boxContent"] != null && report["boxContent"]["winner"] != null;
						}
						if(sharework
							||marchtype == 4
							||marchtype == 10
							||marchtype == 101)
						{
							int winner = report["boxContent"] != null && report["boxContent"]["winner"] != null ? _Global.INT32(report["boxContent"]["winner"].Value) : 0;
							string username = report["atknm"].Value.ToString();
							string enemyName = report["defnm"].Value.ToString();
							m_ReportShareTxt = enemyName + ":" + username + ":" + winner + ":" + id;
							m_StandShareTxt = "Report(" + id + ")";
						}
					}
				}
			}
		}
		// On the private tab the message goes to privateChatSheet. If it starts with the share
		// tag, the payload is sent and the typed text is passed as the header. The share fields
		// are cleared either way.
		if(g_toolBar.selectedIndex == 2)
		{
			string hearder = null;
			bool isReportShare = false;
			if(!string.IsNullOrEmpty(m_ReportShareTxt) &&  !string.IsNullOrEmpty(m_StandShareTxt) &&  message.StartsWith(m_StandShareTxt))
			{
				hearder = message;
				message = m_ReportShareTxt;
				isReportShare = true;
			}
			//
			m_ReportShareTxt = string.Empty;
			m_StandShareTxt = string.Empty;
			privateChatSheet.SendChat (message,isReportShare,hearder);

			return;
		}

        // Restarts the fast-poll window so replies arrive sooner after the player speaks.
        lastSendChatTime = KBN.GameMain.unixtime();
		Array args = new Array ();
  		string recipient = string.Empty;
		// determine if this is a private message
		if (message.Substring(0, 1) == "@" || message.Substring(0, 1) == "/")
		{
			Array tempArr = message.Split(new char[]{" " [0]});
            if (tempArr.length < 2)
            {
                return;
            }
            chatType = 3;
            args.Add(chatType);
			recipient = (tempArr[0] as string).Substring(1);
            args.Add(-5);
            args.Add(recipient);
            tempArr.shift();
            message = tempArr.join(" ");
            args.Add(message);
			if(recipient == "a")
				args[0] = ChatDataTypeAlliance;
			else if(recipient == "g")
				args[0] = ChatDataTypeGlobal;
	    }
	    else if(g_toolBar.selectedIndex == 0)
	    {
		    // Global sends use type 1 with -3, while alliance sends use 2 (member) or 5 (officer)
		    // with -5 and an empty recipient. All kinds then append chatTypeId, the recipient and
		    // the world id.
		    chatType = 1;
			args.Add (chatType);
			args.Add (-3);
		    args.Add (message);
	    }
		// alliance
	    else if(g_toolBar.selectedIndex == 1)
	    {
			if(g_isJoinAlliance == false)
			{
		      return;
		    }
		    if(allianceChatToolbar.selectedIndex == 0)
		    {
		    	chatType = 2;
		    }
		    else if(allianceChatToolbar.selectedIndex == 1)
		    {
		    	chatType = 5;
			}
			args.Add (chatType);
			args.Add (-5);
	    	args.Add (recipient);
		    args.Add (message);
	    }
	    else if (g_toolBar.selectedIndex == 2)
	    {
		    return;
	    }
			args.Add (chatTypeId);
			args.Add (recipient);
			args.Add (Datas.instance().worldid());
		int sendChatType = (int)args[0];
		Hashtable send_obj =null;
		HashObject seed = GameMain.instance().getSeed();
		string uname = seed ["players"] ["u" + Datas.instance ().tvuid ()]["n"].Value as string;
		bool isMVP = Alliance.getInstance().MyIsMVP;

		// On success, a private send to an unknown recipient (id 0) posts a "noUser" row and
		// removes that conversation. An offline recipient gets a "notOnline" row. Messages to
		// oneself skip both checks.
		System.Action<HashObject> okCB = delegate(HashObject result) {
			if (_Global.ToBool(result ["ok"].Value)) {
				if (sendChatType == ChatDataTypePrivate) {
					if(result["data"] != null)
					{
						string currName = recipient.ToString();
						if (!string.Equals(currName, uname, StringComparison.CurrentCultureIgnoreCase) && result["data"]["recipientId"] != null){
							bool onLineState = false;
							int recipientId = _Global.INT32(result["data"]["recipientId"].Value);
							if(recipientId == 0)
							{
								send_obj = NewExceptionMsgItem(message, "noUser");
								send_obj["to"] = recipient;

								privateChatSheet.RemoveSingleConvData(currName);
								privateChatSheet.RemoveConvItem(currName);

				                g_messageTxt.SetText(string.Empty);
				                androidChat.SetText(string.Empty);
							}
							else
							{
								onLineState = (_Global.INT32(result["data"]["online"]) != 0);
								int newChatId = _Global.INT32(result["data"]["newChatId"].Value);
								if(!onLineState)
								{
									send_obj = NewExceptionMsgItem(message, "notOnline");
									send_obj["to"] = recipient;

									privateChatSheet.UpdateSingleConvData(currName,recipientId);
									privateChatSheet.UpdateSendNewChatId(currName,newChatId);
								}
								else
								{
									privateChatSheet.UpdateSingleConvData(currName,recipientId);
									privateChatSheet.UpdateSendNewChatId(currName,newChatId);
								}
							}
							if(recipientId == 0 || !onLineState)
							{
								addItem(g_itemsGloble,send_obj,false);
								if(hasOfficerPermission && allianceChatToolbar.selectedIndex == 1)
									addItem(g_itemsAllianceOfficer,send_obj,false);
								else
									addItem(g_itemsAlliance,send_obj,false);
							}
						}

					}
				} else if (sendChatType == ChatDataTypeAlliance || sendChatType == ChatDataTypeAllianceOfficer) {
					// After an alliance send, the reply's officer title is compared with
					// userTitle. On a change, the player's drawn rows and queued items in that
					// channel are updated to the new title and MVP flag.
					int title = getTitleOfOfficer(""+Datas.instance().tvuid(),result["allianceOfficer"] as HashObject);
					bool mvper = false;
					if(result["allianceOfficer"]["mvp"] != null)
					{
						mvper = _Global.INT32(result["allianceOfficer"]["mvp"]) == 0 ? false : true;
					}
					if(userTitle != title)
					{
						userTitle = title;
						MessageBalloon item = null;
						Array items = null;
						if(sendChatType == ChatDataTypeAlliance)
						{
							items = allianceScrollView.getUIObject();
						}
						else if(sendChatType == ChatDataTypeAllianceOfficer)
						{
							items = allianceOfficerScrollView.getUIObject();
						}
						for(int i= 0; i<items.length; i++)
						{
							item =  items[i] as MessageBalloon;
							if(item.uid == Datas.instance().tvuid())
							{
								item.changeIconForAlliance(userTitle,mvper);
							}
						}
						Array itemMsgs = null;
						if(sendChatType == ChatDataTypeAlliance)
						{
							itemMsgs = g_itemsAlliance;
						}
						else if(sendChatType == ChatDataTypeAllianceOfficer)
						{
							itemMsgs = g_itemsAllianceOfficer;
						}
						Hashtable	itemMsg = null;
						for(int i=0;i<itemMsgs.length;i++)
						{
							itemMsg = itemMsgs[i] as Hashtable;
							if(_Global.INT32(itemMsg["userid"])==Datas.instance().tvuid()
							 && null != itemMsg["title"])
							{
								itemMsg["title"] = userTitle;
							}
						}
					}
		        }
					if (sendChatType == ChatDataTypeGlobal)
					{
						// A global send returns the player's current badge, which later local
						// copies use.
						AvatarMgr.instance().PlayerBadge = null == result ["badge"] ? string.Empty : "" + result ["badge"].Value;
					}
					g_isNeedUpdateMes = true;
				}
			};
		 // A failed send adds a "Not sent" row to the channel's queue. Failed private sends appear
		 // in both global and alliance, and every failure also reaches the main-screen list.
		 System.Action<string, string> errCB = delegate(string erroMsg, string errorCode) {
					Hashtable temp = NewExceptionMsgItem(KBN.Datas.getArString ("Chat.NotSent"), "exception");
					if(sendChatType == ChatDataTypeGlobal)
					{
						addItem(g_itemsGloble,temp,false);
					}
					else if(sendChatType == ChatDataTypeAlliance )
					{
						addItem(g_itemsAlliance,temp,false);
					}
					else if(sendChatType == ChatDataTypeAllianceOfficer)
					{
						addItem(g_itemsAllianceOfficer,temp,false);
					}
					else	//SPECIAL, show this error message in both alliance and global channel, but not in personal channel.
					{
						addItem(g_itemsGloble,temp,false);
						addItem(g_itemsAlliance,temp,false);
					}
					addItem(g_itemsAll,temp,true);
		            g_isNeedUpdateMes = true;
		    };
	    // The local copy is queued before the request is sent, so the player's message appears
	    // without waiting for the server.
	    if (sendChatType == ChatDataTypePrivate)
	    {
				send_obj = NewSendMsgItem(message, "whisper");
				send_obj["to"] = recipient;
				if( !string.IsNullOrEmpty(m_ReportShareTxt) &&  !string.IsNullOrEmpty(m_StandShareTxt) &&  message.StartsWith(m_StandShareTxt))
				{
					send_obj["message"] = m_ReportShareTxt;
					send_obj["shareReport"] = "shareReport";
				}
				m_ReportShareTxt = string.Empty;
				m_StandShareTxt = string.Empty;
				// After a whisper, the input is refilled with "/recipient " so the next line goes
				// to the same player.
				g_messageTxt.SetText("/" + recipient + " ");
				androidChat.SetText("/" + recipient + " ");
				//
				addItem(g_itemsGloble,send_obj,false);
				if(hasOfficerPermission && allianceChatToolbar.selectedIndex == 1)
					addItem(g_itemsAllianceOfficer,send_obj,false);
				else
					addItem(g_itemsAlliance,send_obj,false);
				//
				string targetName = recipient.ToString();
        		// Whispers to someone other than oneself are also stored in the private sheet,
        		// with a LOCAL state and a chat-formatted time.
        		if(!string.IsNullOrEmpty(targetName) && !string.Equals(targetName,uname,StringComparison.CurrentCultureIgnoreCase))
        		{
	        		Hashtable tempItem = send_obj.Clone() as Hashtable;
	        		tempItem["time"] = _Global.DateTimeChatFormat(KBN.GameMain.unixtime());
	        		ChatItemData data = ChatItemData.GetChatItemData(tempItem);
	        		data.chatState = (int)ChatItemData.ChatItemState.LOCAL;
	        		privateChatSheet.AddSingleConvData(targetName,data);
        		}
	    }
	    else if (sendChatType == ChatDataTypeAlliance)
	    {
	        send_obj = NewSendMsgItem (message, "alliance");
			send_obj["title"] =  userTitle;
			send_obj["isMVP"] =  isMVP;
			if( !string.IsNullOrEmpty(m_ReportShareTxt) &&  !string.IsNullOrEmpty(m_StandShareTxt) &&  message.StartsWith(m_StandShareTxt))
			{
				send_obj["message"] = m_ReportShareTxt;
				send_obj["shareReport"] = "shareReport";
			}
			m_ReportShareTxt = string.Empty;
			m_StandShareTxt = string.Empty;
			addItem (g_itemsAlliance,send_obj, false);
			//
			g_messageTxt.SetText("");
			androidChat.SetText("");
	    }
	    else if (sendChatType == ChatDataTypeAllianceOfficer)
	    {
	        send_obj = NewSendMsgItem (message, "allianceOfficer");
			send_obj["title"] =  userTitle;
			send_obj["isMVP"] =  isMVP;
			if( !string.IsNullOrEmpty(m_ReportShareTxt) &&  !string.IsNullOrEmpty(m_StandShareTxt) &&  message.StartsWith(m_StandShareTxt))
			{
				send_obj["message"] = m_ReportShareTxt;
				send_obj["shareReport"] = "shareReport";
			}
			m_ReportShareTxt = string.Empty;
			m_StandShareTxt = string.Empty;
			addItem (g_itemsAllianceOfficer,send_obj, false);
			g_messageTxt.SetText("");
			androidChat.SetText("");
	    }
	    else if (sendChatType == ChatDataTypeGlobal)
	    {
	        send_obj = NewSendMsgItem (message, "globle");
			if( !string.IsNullOrEmpty(m_ReportShareTxt) &&  !string.IsNullOrEmpty(m_StandShareTxt) &&  message.StartsWith(m_StandShareTxt))
			{
				send_obj["message"] = m_ReportShareTxt;
				send_obj["shareReport"] = "shareReport";
			}
			m_ReportShareTxt = string.Empty;
			m_StandShareTxt = string.Empty;
			addItem (g_itemsGloble,send_obj,false);
			g_messageTxt.SetText("");
			androidChat.SetText("");
	    }
		// Every outgoing kind also enters the main-screen list before the request goes out.
		addItem(g_itemsAll,send_obj,true);
		UnityNet.reqSendChat (args, okCB, errCB, addition);
	}
	/// send alliance chat for alliance request
	public override void AllianceRequestAnswer(int answerType, string requesterName, int diffTime, string countStr, string message)
	{
		// Answers an alliance join request. The arguments follow the alliance send layout and add
		// the answer type, requester, time difference and count. A successful reply adds a local
		// "alc_rq_answer" row; errors are not handled.
		Array args = new Array ();

        string m = message;
	    args.Add (ChatDataTypeAlliance);
	    args.Add (-5);
	    args.Add (string.Empty);// to name, always empty
	    args.Add (m);
	    args.Add (chatTypeId);
	    args.Add (string.Empty); // to idd
	    args.Add (Datas.instance().worldid());
	    args.Add (answerType.ToString());
	    args.Add (requesterName);
	    args.Add (diffTime.ToString());
	    args.Add (countStr);

		System.Action<HashObject> okCB = delegate(HashObject result)
      	{
			if (_Global.GetBoolean(result ["ok"]))
			{
				sendAllianceChat(message,"alc_rq_answer");
			}
		};

		UnityNet.reqSendChat (args, okCB, null, "alc_rq_answer");
	}
	// get chat type 0:global 1:alliance 2:private
	public override int getChatType()
	{
	    // The main tab index doubles as the chat type: 0 global, 1 alliance, 2 private.
	    return g_toolBar.selectedIndex;
	}
	public override void DrawItem()
	{
			g_toolBar.Draw();
			toBottonBtn.Draw();

			// Badges are drawn under the toolbar's aspect matrix so they scale with it, then the
			// previous GUI matrix is restored.
			Matrix4x4 oldMat = GUI.matrix;
			if(g_toolBar.inScreenAspect)
				_Global.MultiplyAspectAdjustMatrix(g_toolBar.rect,g_toolBar.lockWidthInAspect,g_toolBar.lockHeightInAspect);
			if(null != notifyBugs && notifyBugs.Count() == g_toolBar.toolbarStrings.Count())
			{
				for(int i =0; i<notifyBugs.Count(); i++)
				   notifyBugs[i].Draw();
			}
			if(g_toolBar.inScreenAspect)
				GUI.matrix = oldMat;
			userSettingBtn.Draw();
			if (g_toolBar.selectedIndex == 0)
			{
			    globalContainer.Draw ();
			}
			else if (g_toolBar.selectedIndex == 1)
			{
				// The alliance tab draws the sub-toolbar, its badges when visible, and the
				// selected list. Before joining, it draws the join prompt instead.
				if(g_isJoinAlliance)
				{
					allianceChatToolbar.Draw();
					if(allianceChatToolbar.isVisible())
					{
						for(int i =0; i<allianceNotifyBugs.Length; i++)
							allianceNotifyBugs[i].Draw();
					}
					if(allianceChatToolbar.selectedIndex == 0)
					{
				    	allianceContainer.Draw ();
					}
					else if(allianceChatToolbar.selectedIndex == 1)
					{
				    	allianceOfficerContainer.Draw ();
					}
				}
				else
				{
					allianceAlert.Draw();
					allianceBtn.Draw();
				    clone_joinAllianceTip.Draw ();
				}
			}
			noticeIcon.Draw();
			noticeTitle.Draw();
			noticeButton.Draw();
        if(g_toolBar.selectedIndex == 2)
        {
			privateChatSheet.Draw();
        }

			//
			if(RuntimePlatform.Android !=Application.platform)
			{
				componentMove.Draw();
				inputImply.Draw();
			}
			toButtonLable.Draw();
	}
	public	override	void	DrawBackground()
	{
				// Backgrounds are drawn only during Repaint events, skipping layout and input
				// passes.
				if (Event.current.type != EventType.Repaint)
					return;
				DrawMiddleBg();
				noticeRow.Draw();
				g_bgMiddleBodyTop.Draw();
	}
	public	override	void	sendChat(bool isGlobal)
	{
		// Sends whatever is in the text box, with no addition tag.
		sendChat(isGlobal,null,string.Empty);
	}
	///
	/// WRAPPED FUNCTIONS
	///
	public	override	void	DrawTitle()
	{
		g_headMenu.Draw ();
	}
	public override void handleNotification(string type, object body)
	{
		// The Android bridge sees every notification first. A "marchItemRemoved" with status 5
		// toasts arrival and status 0 toasts return.
		androidChat.handleNotification(type, body);
		switch(type){
			case "building_progress_complete":
				pushMessage(KBN.Datas.getArString ("ToastMsg.Building_Completed"));
				break;
			case "research_complte":
				pushMessage(KBN.Datas.getArString ("ToastMsg.Research_Completed"));
				break;
			case "train_complete":
				pushMessage(KBN.Datas.getArString ("ToastMsg.Train_Completed"));
				break;
			case "marchItemRemoved":
				MarchVO marchPvo = body as MarchVO;
				if(marchPvo == null) return;
				int invaid = marchPvo.marchStatus;
				if(invaid == 5)
					pushMessage(KBN.Datas.getArString ("ToastMsg.March_Arrived"));
				else if(invaid == 0)
					pushMessage(KBN.Datas.getArString ("ToastMsg.March_Returned"));
				break;
			case "alliance_info_loaded":
				// When alliance info arrives, membership and the open tab's layout are
				// re-evaluated, and officer rights are rechecked on the alliance tab.
				CheckIsInAlliance();
				indexChangedFunc(g_toolBar.selectedIndex);
				if(g_toolBar.selectedIndex == 1)
				{
					OnAllianceChatIndexChanged(allianceChatToolbar.selectedIndex);
					SetAllianceChannelsState();
				}
				break;
		}
	}
		public	override	void	Return()
		{
			g_messageTxt.Done();

		}
   public override void InputBoxKeyboard_OnOut()
    {
        // Focus left the input box, so the panel snaps back to rest and the box's editing ends.
        resetBottomOriginalPos();
				g_messageTxt.Done();
    }
	public override	void	Hide()
	{
		// Starts a downward slide on the next frames off Android and ends text editing.
		isMoveComponent = true;
		isMoveUp = false;
		g_messageTxt.Done();
	}
		///
		/// replenish service
		///
		private	void	pushMessage(string msg)
		{
			// Toast that slides down from above into a 640-wide strip at the top.
			MenuMgr.getInstance().PushMessage(msg,new Rect(0,-100,640,100),new Rect(0,0,640,100));
		}
		public	override	void	setMoveSpeed(float keyboardHeight)
		{
			// Splits the keyboard height into maxStep slide steps, so 500 gives 100 per step. A
			// slide up starts only if the panel is not raised already. keyboardViewHeight is
			// stored after the adjust call, because that call measures the change against the
			// previous height.
			moveSpeed = (int)(keyboardHeight/maxStep);
			if(!componentMoveIsTop)
			{
				isMoveUp = true;
				isMoveComponent = true;
			}
			AdjustInputLayout_AfterInputModeChanged(keyboardHeight);
			keyboardViewHeight = keyboardHeight;
		}
		public	override	void	sendAllianceChat(string message)
		{
			// Adds a local alliance row without any network request. Callers send to the server
			// separately, as AllianceRequestAnswer does.
			sendAllianceChat(message,"alliance");
		}
		public	override	void	sendAllianceChat(string message,string chatType)
		{
			sendAllianceChat(message,chatType,0);
		}
		public	override	void	sendAllianceChat(string message, string chatType, int requestType)
		{
			Hashtable send_obj = null;
			//
			userTitle = Alliance.getInstance().MyOfficerType();
			bool isMVP = Alliance.getInstance().MyIsMVP;
		    send_obj = NewSendMsgItem (message, chatType);
      		send_obj["username"] = KBNPlayer.Instance().getName();
			send_obj["title"] =  userTitle;
			send_obj["alcrequest"] =  true;
			send_obj["isMVP"] =  isMVP;
			// Only "alliance_req" rows carry requestType.
			if(chatType == "alliance_req")
				send_obj["requestType"] = requestType;
			//

			addItem (g_itemsAlliance,send_obj, false);
			addItem (g_itemsAll,send_obj,true);
			g_isNeedUpdateMes = true;
		}

	public override void	AdjustInputLayout_AfterInputModeChanged(float keyboardHeight)
	{
			// When the keyboard height changes while the panel is raised, everything moves by the
			// difference. For example, 500 to 540 raises the panel 40 and shortens the global and
			// officer lists by 40.
			float moveY =  keyboardHeight-keyboardViewHeight;
			//
			if(g_messageTxt.OnFocus && keyboardViewHeight > 0
			&& componentMoveIsTop == true
			&& !(componentMove.rect.y >= OriginalYPosition))
			{
				componentMove.rect.y -= moveY;
				float thisOtherHeight = globalContainer.rect.height - moveY;
				globalContainer.rect = new Rect(globalContainer.rect.x, globalContainer.rect.y, globalContainer.rect.width, thisOtherHeight);
				globalScrollView.AutoLayout();
				globalScrollView.MoveToBottom();

				{
					float thisOtherHeight1 = (allianceOfficerContainer.rect.height - moveY);
					allianceOfficerContainer.rect = new Rect(allianceOfficerContainer.rect.x, allianceOfficerContainer.rect.y, allianceOfficerContainer.rect.width, thisOtherHeight1);
					allianceOfficerScrollView.AutoLayout();
					allianceOfficerScrollView.MoveToBottom();
				}
				//

				SyncAllianceScrollViewRect();

				{
					allianceScrollView.AutoLayout();
					allianceScrollView.MoveToBottom();

					// The native input box follows the panel to its new screen rect.
					Rect rect = RealInputRect();
					g_messageTxt.ChangeInputBoxAt(rect.x,rect.y,rect.width,rect.height);
				}
			}
	}
	public override	void	OnToBottonBtnClick()
	{
		// Scrolls the open list back to its newest row. The private tab and the alliance tab
		// before joining are left alone.
		if(g_toolBar.selectedIndex == 0)
		{
			globalScrollView.AutoLayout();
			globalScrollView.MoveToBottom();
		}
		else if(g_toolBar.selectedIndex == 1)
		{
			if(g_isJoinAlliance)
			{
				if(allianceChatToolbar.selectedIndex == 0)
				{
					allianceScrollView.AutoLayout();
					allianceScrollView.MoveToBottom();
				}
				else if(allianceChatToolbar.selectedIndex == 1)
				{
					allianceOfficerScrollView.AutoLayout();
					allianceOfficerScrollView.MoveToBottom();
				}

			}
		}
	}
}
