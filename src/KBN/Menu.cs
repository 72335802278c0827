/*
 * Gives game screens their shared behaviour: a fallback layout, closing through MenuMgr, routing
 * of notifications and an IMGUI draw pass. Draw saves GUI.matrix and GUI.color, applies m_scale
 * and a translucent m_color, and opens a group at rect. It then runs the draw hooks in a fixed
 * order, draws the iPhone X frame outside the group and restores both states. Init and Draw both
 * fall back to prot_defaultLayout when rect has no size. The many empty virtual hooks let callers
 * reach screen-specific actions through a plain Menu reference.
 */
using System;
using System.Collections;
using UnityEngine;

namespace KBN
{
	// A full screen of the game, pushed on and popped off the menu stack by MenuMgr. MenuMgr
	// drives its life: Init (once), OnPush(param), the transition, PushDone/OnPushOver, then
	// Update/FixedUpdate/Draw every frame while it is on the stack, OnPop, OnPopOver when it
	// has left, OnBack when the menu above it has gone. Draw draws the background, the title
	// and the items inside the menu's rect; subclasses fill DrawBackground/DrawTitle/DrawItem.
	[Serializable]
	public partial class Menu : UIObject
	{
		/// <summary>
		/// Used by close: a named menu that is not the current one is popped by this name, while an
		/// empty name always makes close ask MenuMgr to pop with an empty name.
		/// </summary>
		public string menuName = string.Empty;

		/// <summary>
		/// Unity does not serialize this field, so no prefab or scene value reaches it and it stays
		/// null until code sets it.
		/// </summary>
		[NonSerialized]
		public Transition transition;

		public Label title;
		public Button btnClose;
		// Draw the pop-up frame as the background (PopMenu), else the menu's own background.
		public bool setDefautlFrame = true;
		public Label frameTop;
		/// <summary>
		/// The y inside the menu's rect where DrawMiddleBg starts tiling; rows are counted over
		/// rect.height minus this.
		/// </summary>
		public int bgStartY;
		public Tile bgMiddleBodyPic;
		public Tile titleBack;
		public Texture2D marginT;
		public Texture2D background;
		public int repeatTimes;
		public bool showIphoneXFrame = true;
		public Label m_top;
		public Label m_bottom;
		// The busy wheel that building menus hand to their content.
		public UIRotation rotation;

		/// <summary>
		/// Set only by checkIphoneXAdapter, which Init calls; it gates DrawIphoneXFrame together
		/// with showIphoneXFrame.
		/// </summary>
		protected bool adapterIphoneX;
		protected bool canBeBottom;
		/// <summary>
		/// Scale applied to GUI.matrix in Draw; a value of exactly 1 leaves the matrix untouched.
		/// </summary>
		protected float m_scale = 1.0f;

		// When true, the menus under this one are not drawn.
		public virtual bool CanBeBottom
		{
			get
			{
				return canBeBottom;
			}
		}

		public virtual Menu BgMenu
		{
			get
			{
				return null;
			}
		}

		/// <summary>
		/// The steps run in this order because prot_defaultLayout may place btnClose before its
		/// click handler is wired. A handler already on btnClose is kept, so a handler from the
		/// prefab or a subclass wins, and a second Init adds nothing.
		/// </summary>
		public override void Init()
		{
			m_scale = 1.0f;
			// Opaque white, so Draw leaves GUI.color as the caller set it until a subclass lowers
			// the alpha.
			m_color = new Color(1, 1, 1, 1);
			if (bgMiddleBodyPic == null)
			{
				// the paper body that menus draw unless they choose another
				bgMiddleBodyPic = TileSprite.CreateTile(TextureMgr.instance().LoadTexture("ui_paper_bottom", TextureType.BACKGROUND), "ui_paper_bottom");
			}
			if (rect.width <= 0 || rect.height <= 0)
			{
				prot_defaultLayout();
			}
			if (btnClose != null && btnClose.OnClick == null)
			{
				btnClose.OnClick = new OnClickHandle(priv_onCloseClick);
			}
			// The screen size is sampled only here; a later resize or rotation is not seen unless
			// this is called again.
			checkIphoneXAdapter();
		}

		// The layout of a menu whose prefab gave it none: the whole screen, the close button at
		// the top right.
		protected virtual void prot_defaultLayout()
		{
			// With this 640x960 rect, an unsized close button lands at x 560, y 10 with size
			// 70x70, leaving a 10-pixel margin on the right.
			rect = new Rect(0, 0, 640, 960);
			// A button the prefab already sized keeps its rect.
			if (btnClose != null && btnClose.rect.width <= 0)
			{
				btnClose.rect = new Rect(rect.width - 80, 10, 70, 70);
			}
		}

		private void priv_onCloseClick(object param)
		{
			close();
		}

		// Pops this menu (and what lies above it) off the menu stack.
		public virtual void close()
		{
			KBN.MenuMgr menuMgr = KBN.MenuMgr.instance;
			if (menuMgr == null)
			{
				return;
			}
			Menu top = menuMgr.GetCurMenu();
			// The empty-name path is taken when this menu is the top, when the top's GetPopMenu
			// returns it, or when menuName is empty. Because the base GetPopMenu returns the menu
			// itself, a plain top menu passes both of the first two tests. Otherwise menuName is
			// passed.
			if (top == this || (top != null && top.GetPopMenu() == this) || string.IsNullOrEmpty(menuName))
			{
				menuMgr.PopMenu(string.Empty);
			}
			else
			{
				menuMgr.PopMenu(menuName);
			}
		}

		/// <summary>
		/// Routes to close, so overriding close changes both entry points.
		/// </summary>
		public virtual void CloseMenu()
		{
			close();
		}

		public virtual void PushDone()
		{
		}

		public virtual void OnPushOver()
		{
		}

		public virtual void OnPop()
		{
		}

		/// <summary>
		/// Forwards to the parameterless overload; an override of this one that skips base never
		/// reaches OnBack().
		/// </summary>
		public virtual void OnBack(string preMenuName)
		{
			OnBack();
		}

		public virtual void OnBack()
		{
		}

		// Android back key: true when the menu handled it, false to let MenuMgr pop it.
		public virtual bool OnBackButton()
		{
			return false;
		}

		// A notification sent by MenuMgr.sendNotification: { "type": ..., "body": ... }.
		public void handleNotification(Hashtable note)
		{
			if (note == null)
			{
				return;
			}
			handleNotification(note["type"] as string, note["body"]);
		}

		public virtual void handleNotification(string type, object body)
		{
		}

		public virtual void UpdateData()
		{
		}

		// Sends a notification to every menu on the stack (MenuMgr.sendNotification).
		protected void sendNotification(string type, object body)
		{
			if (KBN.MenuMgr.instance != null)
			{
				KBN.MenuMgr.instance.sendNotification(type, body);
			}
		}

		public override void UpdateData(object param)
		{
			UpdateData();
		}

		public virtual void SetPopMenu(Menu _menu)
		{
		}

		/// <summary>
		/// Returning the menu itself is what lets close treat a top-of-stack menu as current. An
		/// override that returns another menu sends that menu's close down the empty-name path
		/// while this menu is on top.
		/// </summary>
		public virtual Menu GetPopMenu()
		{
			return this;
		}

		public virtual NavigatorController getmyNacigator()
		{
			return null;
		}

		/// <summary>
		/// Only stored; it takes effect at the next Draw, where 1 means no scaling.
		/// </summary>
		public virtual void SetScale(float scale)
		{
			m_scale = scale;
		}

		// Where the menu is drawn in GUI space: its content is drawn in a group at this rect, under
		// the GUI matrix that carries the menu's scale (Draw), so drawings made with their own
		// matrices translate by this rect's corner.
		public virtual Rect GetRenderRect()
		{
			return rect;
		}

		public virtual void checkIphoneXAdapter()
		{
			// A screen counts as tall when height divided by width exceeds 2: 1125x2436 gives 2.17
			// and is tall, 640x1136 gives 1.78 and is not. The width check stops a zero width,
			// whose float division would give infinity, from counting as tall.
			adapterIphoneX = Screen.width > 0 && (float)Screen.height / Screen.width > 2.0f;
		}

		/// <summary>
		/// Returns -1 for a hidden menu, and 0 once it has drawn or has been skipped while
		/// disabled.
		/// </summary>
		public override int Draw()
		{
			if (!visible)
			{
				return -1;
			}
			// A disabled menu still paints on Repaint but returns on layout and input events, so
			// its IMGUI controls never see clicks.
			if (disabled && Event.current != null && Event.current.type != EventType.Repaint)
			{
				return 0;
			}
			if (rect.width <= 0 || rect.height <= 0)
			{
				// a menu whose own Init does not reach Menu.Init, with no layout from its prefab
				prot_defaultLayout();
			}
			Matrix4x4 oldMatrix = GUI.matrix;
			Color oldColor = GUI.color;
			if (m_scale != 1.0f)
			{
				// The scale is multiplied on the right, so it scales about the GUI origin and
				// moves the rect too: with m_scale 0.5 and rect.x 100, the menu is drawn from x
				// 50.
				GUI.matrix = oldMatrix * Matrix4x4.Scale(new Vector3(m_scale, m_scale, 1.0f));
			}
			// GUI.color is replaced only for a translucent m_color; at alpha 1 its RGB values are
			// ignored.
			if (m_color.a < 0.9999f)
			{
				GUI.color = m_color;
			}
			// Inside the group, coordinates start at rect's corner and drawing is clipped to rect,
			// which is why the draw hooks use 0,0 as the menu's top left.
			GUI.BeginGroup(rect);
			DrawBackground();
			DrawTitle();
			DrawItem();
			DrawLastItem();
			DrawCloseButton();
			GUI.EndGroup();
			// Drawn after EndGroup, so the frame labels use coordinates outside the menu's group
			// and are not clipped by rect, though they are still under the scale and color.
			DrawIphoneXFrame();
			// Restoring both states keeps this menu's scale and tint from carrying over into
			// whatever draws next.
			GUI.color = oldColor;
			GUI.matrix = oldMatrix;
			return 0;
		}

		public override void DrawBackground()
		{
			// A background texture is stretched over the whole rect; without one, the tiled paper
			// body is drawn.
			if (background != null)
			{
				GUI.DrawTexture(new Rect(0, 0, rect.width, rect.height), background);
			}
			else
			{
				DrawMiddleBg();
			}
		}

		public virtual void DrawTitle()
		{
			if (frameTop != null)
			{
				frameTop.Draw();
			}
		}

		public virtual void DrawItem()
		{
		}

		// Drawn over everything else of the menu.
		public virtual void DrawLastItem()
		{
		}

		// What the base draws over the menu's own items: a pop-up's close button (a full-screen
		// menu draws its own).
		protected virtual void DrawCloseButton()
		{
		}

		// Darkens the whole screen behind a menu.
		public virtual void DrawMask()
		{
			Color oldColor = GUI.color;
			GUI.color = new Color(0, 0, 0, 0.5f);
			// When drawn inside the group, the -rect.x, -rect.y offset puts the quad at the
			// screen's top left; its size is the raw Screen size, not adjusted for m_scale.
			GUI.DrawTexture(new Rect(-rect.x, -rect.y, Screen.width, Screen.height), Texture2D.whiteTexture);
			GUI.color = oldColor;
		}

		public virtual void DrawMiddleBg()
		{
			DrawMiddleBg((int)rect.width, 0);
		}

		public void DrawMiddleBg(int width)
		{
			DrawMiddleBg(width, 0);
		}

		// The body of the menu: bgMiddleBodyPic tiled down from bgStartY, repeatTimes rows
		// (as many as fill the rect when 0 or less, less that many), with the marginT
		// ornament at its top.
		public virtual void DrawMiddleBg(int width, int startx)
		{
			// Draws only during Repaint; Event.current is null outside OnGUI.
			if (bgMiddleBodyPic == null || Event.current == null || Event.current.type != EventType.Repaint)
			{
				return;
			}
			float height = bgMiddleBodyPic.rect.height;
			// A tile without height is stretched over the rest of the rect below bgStartY. With
			// repeatTimes 0, the formula below then gives 2 rows, and the second falls below the
			// rect.
			if (height <= 0)
			{
				height = rect.height - bgStartY;
			}
			if (height <= 0)
			{
				return;
			}
			int rows = repeatTimes;
			if (rows <= 0)
			{
				// Example: rect.height 960, bgStartY 100, tile height 200 and repeatTimes 0 give
				// (int)(860/200)=4, plus 1, so 5 rows ending at y 1100, with the overflow clipped
				// by the group. With repeatTimes -2 the same numbers give 3 rows.
				rows = (int)((rect.height - bgStartY) / height) + 1 + repeatTimes;
			}
			// The tile's own rect is saved and restored, since each row overwrites it to position
			// the draw.
			Rect old = bgMiddleBodyPic.rect;
			for (int i = 0; i < rows; i++)
			{
				bgMiddleBodyPic.rect = new Rect(startx, bgStartY + i * height, width, height);
				bgMiddleBodyPic.Draw();
			}
			bgMiddleBodyPic.rect = old;
			if (marginT != null)
			{
				// Drawn after the rows so the ornament sits over the first row, at its texture's
				// pixel height.
				GUI.DrawTexture(new Rect(startx, bgStartY, width, marginT.height), marginT);
			}
		}

		protected virtual void DrawIphoneXFrame()
		{
			if (!adapterIphoneX || !showIphoneXFrame)
			{
				return;
			}
			if (m_top != null)
			{
				m_top.Draw();
			}
			if (m_bottom != null)
			{
				m_bottom.Draw();
			}
		}

		/// <summary>
		/// Only sets the flag; Draw reads it on its next call.
		/// </summary>
		public override void SetVisible(bool _isVisible)
		{
			visible = _isVisible;
		}

		public override void SetDisabled(bool _isDisabled)
		{
			disabled = _isDisabled;
		}

		// Hooks that first-commit subclasses override (the base has nothing to add).

		public virtual void refreshData()
		{
		}

		/// <summary>
		/// Most hooks from here on do nothing in the base, or return 0, false, null or an empty
		/// string, so calling one on a menu without an override has no effect.
		/// </summary>
		protected virtual void changeTab(int index)
		{
		}

		protected virtual void updateBlankTip()
		{
		}

		public virtual void resetLayout()
		{
		}

		public virtual void UpdateVerifyTime()
		{
		}

		public virtual void UpdateBossLeftTime()
		{
		}

		public virtual void getMenuType()
		{
		}

		public virtual void OnClickAttack()
		{
		}

		public virtual void handleClickDialog()
		{
		}

		public virtual void handleClickInfo()
		{
		}

		public virtual void OnClickLeft()
		{
		}

		public virtual void OnClickRight()
		{
		}

		public virtual void OnClickSpeedUp()
		{
		}

		public virtual void SelectTab(int index)
		{
		}

		// Overridden with the screen's own return type (covariant return).
		public virtual object getTestDate()
		{
			return null;
		}

		protected virtual void prot_drawFrameLine()
		{
		}

		public virtual System.Collections.ArrayList getTestListDate()
		{
			return default(System.Collections.ArrayList);
		}

		public virtual void SetItemsVisable(bool isVisable)
		{
		}

		public virtual void MenuStateBegin()
		{
		}

		public virtual void OnMenuStateOver()
		{
		}

		public virtual void OnPveStarOver()
		{
		}

		public virtual void OnFadeinEnd()
		{
		}

		public virtual void OnLeft()
		{
		}

		public virtual void OnRight()
		{
		}

		public virtual void OpenTempVIPMenu()
		{
		}

		public virtual void SetCurrentAndNextLevelPoint()
		{
		}

		protected virtual void ChangeMainTab(int index)
		{
		}

		protected virtual void ChangeSubTab(int index)
		{
		}

		public virtual void UpdateList()
		{
		}

		public virtual void UpdateCraftData()
		{
		}

		public virtual void showCraftList(int param)
		{
		}

		protected virtual void showStudyContent(object param)
		{
		}

		protected virtual void showCraftContent(object param)
		{
		}

		protected UIObject _curShowObject;
		/// <summary>
		/// Virtual, so a subclass can react when its shown object is swapped; the base only stores
		/// it.
		/// </summary>
		protected virtual UIObject curShowObject
		{
			get
			{
				return _curShowObject;
			}
			set
			{
				_curShowObject = value;
			}
		}

		public virtual bool hasSatisfyItem(UnityScript.Lang.Array list)
		{
			return false;
		}

		public virtual HashObject getDatas()
		{
			return default(HashObject);
		}

		public virtual void setBackButtonMotif_Back()
		{
		}

		public virtual void RefreshSharedPageData()
		{
		}

		public virtual void RefreshRankedPageData()
		{
		}

		public virtual void RequestAndInitSharedData()
		{
		}

		public virtual void RequestAndInitRankData()
		{
		}

		public virtual void UpdateTime()
		{
		}

		public virtual void RequestTouRankSelfAllianData()
		{
		}

		public virtual void setBackButtonMotif_Home()
		{
		}

		public virtual void UpdateTouch()
		{
		}

		protected int _viewIndex;
		protected virtual int viewIndex
		{
			get
			{
				return _viewIndex;
			}
			set
			{
				_viewIndex = value;
			}
		}

		public virtual void gotoCreatBuilding(int typeId)
		{
		}

		protected virtual void btnHandler(object param)
		{
		}

		protected virtual void updateTitle()
		{
		}

		protected virtual void menuLeft()
		{
		}

		public virtual void ClickBuildUpgrade()
		{
		}

		public virtual void skipCurChapter()
		{
		}

		public virtual int getListType()
		{
			return 0;
		}

		public virtual void displayInfor()
		{
		}

		public virtual void RecvEnable_Click(object param)
		{
		}

		protected virtual void updateTList()
		{
		}

		protected virtual void buttonHandler(string clickParam)
		{
		}

		public virtual void toolBarTypes_SelectedIndex_Changed(int index)
		{
		}

		public virtual void AutoLayout()
		{
		}

		public virtual void SetTitle(string title)
		{
		}

		protected virtual void LineAnimate(Rect from, Rect to, UIObject uiobject, double s, double v, double a)
		{
		}

		public virtual void InitTrainItem()
		{
		}

		public virtual void shareSendOk(string str)
		{
		}

		public virtual void shareLogoutOk(string str)
		{
		}

		public virtual void shareLoginOk(string str)
		{
		}

		public virtual void shareLoginFailed(string str)
		{
		}

		public virtual void shareSendInvite(string str)
		{
		}

		public virtual void Login()
		{
		}

		public virtual void LoginSuccess(HashObject result)
		{
		}

		public virtual void OnBossItemClick(int clickLevel, int clickLevelIndex)
		{
		}

		public virtual void ShowCurrentBoss()
		{
		}

		public virtual void SetBgDrawAble(bool b)
		{
		}

		protected virtual void allianceInfoLoaded()
		{
		}

		/// <summary>
		/// Declared new, so it hides any inherited member of this name: a call made through a
		/// base-class reference reaches neither this method nor its overrides.
		/// </summary>
		protected new virtual void indexChangedFunc(int index)
		{
		}

		public virtual void resetArtifacts()
		{
		}

		protected virtual void onBookMarkLoaded()
		{
		}

		public virtual void ResetDataSource()
		{
		}

		public virtual void tabChanged(int index)
		{
		}

		public virtual void handleBack()
		{
		}

		public virtual void setResortEnabled(bool enabled)
		{
		}

		/// <summary>
		/// pos must be in the same space as rect, because neither m_scale nor the group offset is
		/// applied; a hidden menu never reports a hit.
		/// </summary>
		public virtual bool isHitUI(Vector2 pos)
		{
			return visible && rect.Contains(pos);
		}

		public virtual void OnEnterCampaignMap(object param)
		{
		}

		public virtual void OnEnterChapterMap(object param)
		{
		}

		public virtual void OpenChat()
		{
		}

		public virtual Texture2D getTextureByType(string _type)
		{
			return default(Texture2D);
		}

		protected MenuHead _localMenuHead;
		public virtual MenuHead LocalMenuHead
		{
			get
			{
				return _localMenuHead;
			}
		}

		public virtual void priv_drawDoor()
		{
		}

		public virtual void priv_setKeysColor(int keySlotIndex, Color curKeyCol)
		{
		}

		public virtual float priv_adjustWidthToInt(int x)
		{
			return 0;
		}

		public virtual void SetMenuHeadBackButton()
		{
		}

		public virtual void SetMenuHeadHomeButton()
		{
		}

		public virtual void showLoading()
		{
		}

		public virtual void closeLoading()
		{
		}

		public virtual void InitGearEquipmentBackground()
		{
		}

		public virtual void InitGearGeneralBackground()
		{
		}

		public virtual string GetNameByMapppingIndex(int index)
		{
			return string.Empty;
		}

		public virtual void openReWardView()
		{
		}

		protected virtual void resetAll(int noticetype, bool updateNotice)
		{
		}

		protected virtual void removeNotice()
		{
		}

		public virtual void buyClick(object clickParam)
		{
		}

		public virtual void GetList()
		{
		}

		public virtual void InitNormalQuestContent()
		{
		}

		public virtual void resetDisplayInfor(int _id)
		{
		}

		public virtual void popSubMenu(bool isBack)
		{
		}

		public virtual bool whetherGetChat(bool inChatMenu)
		{
			return false;
		}

		protected bool _isNeedUpdateMes;
		public virtual bool isNeedUpdateMes
		{
			get
			{
				return _isNeedUpdateMes;
			}
		}

		public virtual UnityScript.Lang.Array generateMesForMainChrom()
		{
			return default(UnityScript.Lang.Array);
		}

		/// <summary>
		/// Write-only: the value is only stored, for subclasses to read from the field.
		/// </summary>
		protected int _mainChromChatTextWidth;
		public virtual int MainChromChatTextWidth
		{
			set
			{
				_mainChromChatTextWidth = value;
			}
		}

		protected object _mainChromChatTextGUIStyle;
		public virtual object MainChromChatTextGUIStyle
		{
			set
			{
				_mainChromChatTextGUIStyle = value;
			}
		}

		public virtual void addComponentForScrollView()
		{
		}

		public virtual void clearAllianceChat()
		{
		}

		public virtual void reportUser(object userID, object ctype, object chatID)
		{
		}

		public virtual void activeKeyboard(string whisperUserName)
		{
		}

		public virtual void getChat(bool isOut)
		{
		}

		public virtual void giveHelpSuccess(object data)
		{
		}

		public virtual void helpInviterItem(object data)
		{
		}

		public virtual void helpInforOfOthers(HashObject data)
		{
		}

		public virtual void ignoreUser(int userId, string userName, Boo.Lang.ICallable resultFunc)
		{
		}

		public virtual void sendChat(bool isGlobal, string message, string addition)
		{
		}

		public virtual void AllianceRequestAnswer(int answerType, string requesterName, int diffTime, string countStr, string message)
		{
		}

		public virtual int getChatType()
		{
			return 0;
		}

		public virtual void sendChat(bool isGlobal)
		{
		}

		public virtual void Return()
		{
		}

		public virtual void InputBoxKeyboard_OnOut()
		{
		}

		public virtual void setMoveSpeed(float keyboardHeight)
		{
		}

		public virtual void sendAllianceChat(string message)
		{
		}

		public virtual void sendAllianceChat(string message, string chatType)
		{
		}

		public virtual void sendAllianceChat(string message, string chatType, int requestType)
		{
		}

		public virtual void AdjustInputLayout_AfterInputModeChanged(float keyboardHeight)
		{
		}

		public virtual void OnToBottonBtnClick()
		{
		}

		public virtual void ClearAllianceChatInfo()
		{
		}

		public virtual bool CanShowPlus()
		{
			return false;
		}

		public virtual int GetViewHeight()
		{
			return 0;
		}

		public virtual int GetViewY()
		{
			return 0;
		}

		public virtual void SetChatHistoryHeight(int height)
		{
		}

		public virtual void allianceRequestPop()
		{
		}

		public virtual void priv_updateChromeBtnIcon()
		{
		}

		public virtual void UpdateGambleAnimation(bool isPlay)
		{
		}

		public virtual void openAlliance()
		{
		}

		public virtual void OpenGamble()
		{
		}

		public virtual void OpenEmail()
		{
		}

		public virtual void GotoCampaignScene()
		{
		}

		public virtual void OpenMission()
		{
		}

		public virtual void OpenShop()
		{
		}

		public virtual void OpenAcademy()
		{
		}

		public virtual void OpenBarrack()
		{
		}

		public virtual void OpenSetting()
		{
		}

		public virtual void OpenLeaderBoard()
		{
		}

		public virtual void OpenShare()
		{
		}

		public virtual void OpenGear()
		{
		}

		public virtual void SetChromObjCount()
		{
		}

		public virtual HashObject GetBonusByRank(int rank, PBMsgWorldMapEvent.PBMsgWorldMapEvent info, bool isAlliance)
		{
			return null;
		}

		protected virtual void gotoStandardBuilding(global::Building.BuildingInfo buildingInfo)
		{
		}
	}
}
