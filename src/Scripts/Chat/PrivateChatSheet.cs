/*
 * Runs the private chat tab of the chat menu, which has a conversation list page and a one-to-one
 * detail page handled by chatDetailMenu. Conversation data lives in conversationDatas: it is first
 * read from the ChatMsgDB local cache, then refreshed by a server request every FixedReqInterval
 * seconds while the list page is shown and not in edit mode. Each response is merged in, sorted by
 * newest chat id (highest first), trimmed to ConvListToplimit and saved back to the cache with
 * only the latest few messages per conversation. Scroll view rows are created gradually from the
 * data, a few at a time, and convListDrawIndex tracks how far that has got. Edit mode lets the
 * player select and delete conversations, and the Empty button removes all of them.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using KBN;

[Serializable]
public class PrivateChatSheet : KBN.PrivateChatSheet {

	/// <summary>
	/// Recomputed by TrimConvDatas as the highest newestChatId among the kept conversations, and -1
	/// when the list is empty.
	/// </summary>
	[HideInInspector]
	public int NewestChatId = -1;	//最新消息的Id
	
	/// <summary>
	/// Caps both the number of entries in conversationDatas (TrimConvDatas) and the number of rows
	/// in the scroll view (AddListItem); it is also shown in the count label, which turns red once
	/// the cap is reached.
	/// </summary>
	public static int ConvListToplimit = 20;	//对话列表上限
	/// <summary>
	/// Used only by SaveConvDatas: each cached conversation keeps just its last this-many messages.
	/// </summary>
	public static int One2OneMsgRecordCnt = 5;	//单次对话缓存保留的消息记录上限
	public static int ChatingMsgTopLimit = 100;	//单次对话消息上限
	
	/// <summary>
	/// Seconds between automatic conversation list requests, accumulated in fixedReqTiming.
	/// </summary>
	public static float FixedReqInterval = 30.0f;
	/// <summary>
	/// Upper bound on how many scroll rows one AsynAddConvItems tick may create.
	/// </summary>
	public static int SynCntPerFrame = 2;
	/// <summary>
	/// Seconds between AsynAddConvItems ticks.
	/// </summary>
	public static float FixedAysnAddItemInterval = 0.1f;
	
	public ListItem prefabChatRecordItem;
	public PrivateChatDetail chatDetailMenu;
	public Label blankConvListPrompt;
	public ScrollView conversationScrollView;
	public Label msgCountLabel;
	public Label newMsgCountLabel;
	public Label msgCountSuffix;
	public Label newMsgCountSuffix;
	public CheckBox selectAllConvs;
	public Button editBtn;
	public Button cancelBtn;
	public Button emptyBtn;
	public Button deleteBtn;
	public Label bottomBGLabel;//聊天框下面的一块没有图片的区域，用黑色盖上以免露出按钮
	public ConversationItem tmpConvItem;
	
	/// <summary>
	/// Page indices compared against CurrPageIndex; any other value leaves both pages inactive in
	/// Update.
	/// </summary>
	public static int PrivatePageConvList = 0;
	public static int PrivatePageOne2OneList = 1;
	
	private int currPage = PrivatePageConvList;
	
	/// <summary>
	/// Kept sorted by newestChatId, highest first, after every server merge, while locally added
	/// conversations are inserted at index 0. Row i of the scroll view is rebound to entry i by
	/// SynConvItemsDisplay.
	/// </summary>
	private List<SingleConvData> conversationDatas;
	private SingleConvData currDetailConvData;
	/// <summary>
	/// How many conversationDatas entries already have a scroll row; AsynAddConvItems creates rows
	/// starting at this index.
	/// </summary>
	private int convListDrawIndex;
	private float fixedReqTiming;
	private float fixedAysnAddConvItemTiming;
	
	/// <summary>
	/// While true, timed requests and row creation stop and GetConvDatasOk discards responses, so
	/// the list is not reordered under the player's selection.
	/// </summary>
	private bool isInEdit;
	/// <summary>
	/// Notice state from the previous frame, so the 78-pixel rect shift is applied once per change
	/// rather than every frame.
	/// </summary>
	private bool lastHasNotice;
	
	/// <summary>
	/// Drives the push and pop of sub menus; it must be ticked every frame from Update.
	/// </summary>
	private SingleObjTransition objTrans = new SingleObjTransition();
	
	/// <summary>
	/// Order matters: InitVariables creates conversationDatas, so LoadConvDatasFromLocalCaches must
	/// come after it, and the scroll view is cleared before any rows are added from the loaded
	/// data.
	/// </summary>
	public override void Init() {
		active = true;
		enabled = true;
		
		// Init Children
		chatDetailMenu.Init(this);
		
		conversationScrollView.Init();
		conversationScrollView.clearUIObject();
		// Init Variables
		InitVariables();
		// Localize Words
		LocalizeWords();
		// Register Controls Events
		RegisterControlsEvent();
		DefaultRectNoNotice();
		LoadConvDatasFromLocalCaches();

        ShowConversationControls(true);
        ShowEditStatusControls(false);
		// Stays hidden until CalcConvListMsgsCount decides from the conversation count.
		blankConvListPrompt.SetVisible(false);
	}
	
	public override void Draw()
	{
		chatDetailMenu.Draw();
		conversationScrollView.Draw();
		blankConvListPrompt.Draw();		
		bottomBGLabel.Draw();
		msgCountLabel.Draw();
		newMsgCountLabel.Draw();
		newMsgCountSuffix.Draw();
		selectAllConvs.Draw();
		editBtn.Draw();
		cancelBtn.Draw();
		emptyBtn.Draw();
		deleteBtn.Draw();
	}
	
	/// <summary>
	/// Only the active page is ticked; the notice layout and sub-menu transitions are ticked on
	/// both pages.
	/// </summary>
	public override void Update()
	{
		if( false == enabled ) return;
		
		if( PrivatePageConvList == CurrPageIndex ){
			conversationScrollView.Update();
		
			if( false == isInEdit ){
				FixedRequestGetConvDatas();
				AsynAddConvItems();
			}
		} else if( PrivatePageOne2OneList == CurrPageIndex ){
			chatDetailMenu.Update();
		}
		
		AdjustRectByChatNotice();
		objTrans.Update();
	}
	
	public override void OnClear()
	{
		chatDetailMenu.OnClear();
	}
	
	/// <summary>
	/// Showing the list page requests fresh data right away and rebinds the existing rows to the
	/// current data order. enabled is set last, so hiding the sheet stops Update without any other
	/// teardown.
	/// </summary>
	public override void SetVisible( bool visible )
	{
		if( visible ){
			var chatMenu = MenuMgr.getInstance().getChatMenu();
			if( PrivatePageConvList == CurrPageIndex ){
				RequestGetConvDatas();
				ShowTextField(false);
				CalcConvListMsgsCount();
				SynConvItemsDisplay();
				
				chatMenu.g_headMenu.setPaymentContentsVisible(false);
			}
			else if( PrivatePageOne2OneList == CurrPageIndex ){
				ShowTextField(true);
				chatDetailMenu.SetVisible(visible);
				
				chatMenu.g_headMenu.setPaymentContentsVisible(true);
			}
		}
		enabled = visible;
	}
	
	public override int CurrPageIndex{
		get { return currPage; }
		// currPage is assigned first so the page checks below see the new value. Unlike
		// SetVisible, the setter also toggles every conversation control and leaves edit mode
		// visuals off.
		set {
			currPage = value;
			
			var chatMenu = MenuMgr.getInstance().getChatMenu();
			if( PrivatePageConvList == CurrPageIndex ){
				RequestGetConvDatas();
				ShowTextField(false);
				ShowConversationControls(true);
				ShowEditStatusControls(false);
				
				chatMenu.g_headMenu.setPaymentContentsVisible(false);
			}
			else if( PrivatePageOne2OneList == CurrPageIndex ){
				ShowTextField(true);
				ShowConversationControls(false);
				chatDetailMenu.SetVisible(true);

				chatMenu.g_headMenu.setPaymentContentsVisible(true);
			
				// NEW BAR
				chatMenu.androidChat.OnIndexChanged();
			}
		}
	
	}
	
	public override void PopSubMenu(UIObject subMenu, Boo.Lang.ICallable endDel)
	{
		objTrans.BeginPop(subMenu, endDel);
	}
	
	// Init Variables
	private void InitVariables()
	{
		currPage = PrivatePageConvList;
		conversationDatas = new List<SingleConvData>();
		convListDrawIndex = 0;
		fixedReqTiming = 0;
		fixedAysnAddConvItemTiming = 0;
		isInEdit = false;
		lastHasNotice = false;
	}
	
	// Localize Words
	private void LocalizeWords()
	{
		blankConvListPrompt.txt = Datas.getArString("Chat.BlankConversationList");
		editBtn.txt = Datas.getArString("Common.Edit");
		cancelBtn.txt = Datas.getArString("Common.Cancel");
		emptyBtn.txt = Datas.getArString("Common.Empty");
		deleteBtn.txt = Datas.getArString("MessagesModal.Delete_button");
		
		msgCountSuffix.txt = Datas.getArString("Common.New");
		newMsgCountSuffix.txt = Datas.getArString("Common.New");
	}
	
	// Register Controls Events
	private void RegisterControlsEvent()
	{
		// Skips any scroll object that is not a ConversationItem.
		selectAllConvs.OnSelectChanged = delegate(CheckBox self, bool isSelected) {
			ConversationItem conv = null;
			for( int i=0; i<conversationScrollView.numUIObject; i++ ){
				conv = conversationScrollView.getUIObjectAt(i) as ConversationItem;
				
				if( null == conv ) continue;
				
				conv.SetSelect(isSelected);
			}
			
		};
		
		// Entering edit mode clears every selection, so a leftover selection from an earlier
		// cancel cannot be deleted by mistake.
		editBtn.OnClick = new Action(delegate() {
			isInEdit = true;			
			selectAllConvs.IsSelect = false;
			
			ShowEditStatusControls(true);
			
			ConversationItem conv = null;
			for( int i=0; i<conversationScrollView.numUIObject; i++ ){
				conv = conversationScrollView.getUIObjectAt(i) as ConversationItem;
				
				if( null == conv ) continue;
				
				conv.SetSelect(false);
			}
		});
		
		cancelBtn.OnClick = new Action(delegate() {
			isInEdit = false;
			ShowEditStatusControls(false);
		});
		
		// Does nothing on an empty list; otherwise it asks for confirmation first.
		emptyBtn.OnClick = new Action(delegate() {
			if( conversationDatas.Count == 0 ) return;
			
			Action<object> okFunc = delegate(object param) {
				// This must run before Clear: the same list instance is passed in, and clearing it
				// first would send a delete request for zero conversations.
				RequestDeleteConvDatas( conversationDatas );
				
				convListDrawIndex = 0;
				conversationDatas.Clear();
				conversationScrollView.clearUIObject();
				
				selectAllConvs.IsSelect = false;
				CalcConvListMsgsCount();
				ChatMsgDB.GetInstance().DeleteDBFile();
			};
			
			OpenDialog(Datas.getArString("Chat.DeleteAllConversation"), okFunc, null);
		});
		
		// Data entries are looked up and removed by target name during the scan, but the views are
		// only removed afterwards, so indices into the scroll view stay valid while scanning.
		deleteBtn.OnClick = new Action(delegate() {
			ConversationItem convitem = null;
			int convUICount = conversationScrollView.numUIObject;
			if( convUICount == 0 ) return;
			
			List<ConversationItem> deleteViews = new List<ConversationItem>();
			List<SingleConvData> deleteList = new List<SingleConvData>();
			for( int i=0; i<convUICount; i++ ){
				convitem = conversationScrollView.getUIObjectAt(i) as ConversationItem;
				
				if( null == convitem ) continue;
				
				if( convitem.IsSelected() ){
					deleteViews.Add(convitem);
					deleteList.Add( GetSingleConvData(convitem.Data.targetName) );
					RemoveSingleConvData(convitem.Data.targetName);
				}
			}
			
			for( int i=0; i<deleteViews.Count; i++ ){
				conversationScrollView.removeUIObject(deleteViews[i]);
				deleteViews[i].OnClear ();
				UIObject.TryDestroy (deleteViews[i]);
			}
			conversationScrollView.AutoLayout();
			conversationScrollView.MoveToTop();
			
			RequestDeleteConvDatas(deleteList);
			// Keeps the draw index in step with the remaining data. For example, with 5 rows drawn
			// and 2 deleted the index becomes 3, matching the 3 rows left, so no entry is skipped
			// or drawn twice.
			convListDrawIndex -= deleteList.Count;
			
			isInEdit = false;
			selectAllConvs.IsSelect = false;
			ShowEditStatusControls(false);
			CalcConvListMsgsCount();
			SaveConvDatas();
			
			deleteViews.Clear();
			deleteViews = null;
			deleteList.Clear();
			deleteList = null;
		});
	}
	
	//公告出现与否
	private void DefaultRectNoNotice()
	{
		// Baseline layout with no notice; AdjustRectByChatNotice restores it when a notice
		// disappears.
		blankConvListPrompt.rect.y = 172;
		
		conversationScrollView.rect.y = 170;
		conversationScrollView.rect.height = 705;
	}
	/// <summary>
	/// On a change from no notice to a notice, the prompt and the list move down 78 and the list
	/// shrinks by 78 (705 becomes 627). On the change back, the defaults are reapplied instead of
	/// reversing the shift, so repeated changes cannot drift.
	/// </summary>
	private void AdjustRectByChatNotice()
	{
		Notice currNotice = ChatNotices.instance().GetCurrentNotice();
		bool hasNotice = ( null != currNotice );
		
		if( false == lastHasNotice && true == hasNotice ){
			blankConvListPrompt.rect.y += 78;
		
			conversationScrollView.rect.y += 78;
			conversationScrollView.rect.height -= 78;
		}
		else if( true == lastHasNotice && false == hasNotice ){
			DefaultRectNoNotice();
		}
		
		chatDetailMenu.AdjustRectByChatNotice();
		lastHasNotice = hasNotice;
	}
	
	/// <summary>
	/// Input box movement only affects the detail page.
	/// </summary>
	public override void AdjustRectByInputboxMoving( int moveSpeed ){
		if( PrivatePageOne2OneList == CurrPageIndex ){
			chatDetailMenu.AdjustRectByInputboxMoving(moveSpeed);
		}
	}
	
	public override void resetBottomOriginalPos(){
		chatDetailMenu.resetBottomOriginalPos();
	}
	
	/// <summary>
	/// Toggles the shared ChatMenu input controls. The chat bar is shown for the top menu's name
	/// only when that menu is a Menu. The request button is hidden in both cases, and when hiding,
	/// Done is called on the message field.
	/// </summary>
	private void ShowTextField( bool show )
	{
		ChatMenu.getInstance().g_messageTxt.SetVisible(show);
		ChatMenu.getInstance().g_buttonSend.SetVisible(show);
		ChatMenu.getInstance().inputImply.SetVisible(show);
		ChatMenu.getInstance().g_bgBottom.SetVisible(show);
		if( show ){
			//语言按钮重置按钮状态
			ChatMenu.getInstance().androidChat.OnIndexChanged();
			
			// 添加语言按钮
			Menu menu = MenuMgr.getInstance().Top() as Menu;
			if( null != menu ) ChatMenu.getInstance().androidChat.ShowChatBar(menu.menuName);
		}else{
			ChatMenu.getInstance().androidChat.CloseChatBar();
		}

		ChatMenu.getInstance().g_buttonRequest.SetVisible(false);
		
		if( show ) ChatMenu.getInstance().g_buttonSend.rect.width = 170;
		else ChatMenu.getInstance().g_messageTxt.Done();
	}
	
	private void ShowConversationControls( bool show )
	{
		conversationScrollView.SetAllVisible(show);
		msgCountLabel.SetVisible(show);
		newMsgCountLabel.SetVisible(show);
		msgCountSuffix.SetVisible(show);
		newMsgCountSuffix.SetVisible(show);
		
		selectAllConvs.SetVisible(show);
		editBtn.SetVisible(show);
		cancelBtn.SetVisible(show);
		emptyBtn.SetVisible(show);
		deleteBtn.SetVisible(show);
		bottomBGLabel.SetVisible(show);
	}
	
	/// <summary>
	/// true shows selection boxes, Cancel, Delete and select-all and hides Edit, Empty and the
	/// counters; false does the reverse.
	/// </summary>
	private void ShowEditStatusControls( bool show )
	{
		ConversationItem conv = null;
		for( int i=0; i<conversationScrollView.numUIObject; i++ ){
			conv = conversationScrollView.getUIObjectAt(i) as ConversationItem;
			
			if( null == conv ) continue;
			
			conv.ShowSelect(show);
		}
		
		editBtn.SetVisible(!show);
		emptyBtn.SetVisible(!show);
		
		cancelBtn.SetVisible(show);
		deleteBtn.SetVisible(show);
		
		selectAllConvs.SetVisible(show);
		msgCountLabel.SetVisible(!show);
		newMsgCountLabel.SetVisible(!show);
		msgCountSuffix.SetVisible(!show);
		newMsgCountSuffix.SetVisible(!show);
	}
	
	//////////////////////////////
	private void OnConvItemGotoDetail( ConversationItem item )
	{
		if( null != item.Data ){
			SingleConvData convdata = GetSingleConvData(item.Data.targetName);
			if( null != convdata ){
				convdata.MarkReaded(0, convdata.Count);
			}
			
			CurrPageIndex = PrivatePageOne2OneList;
			
			Hashtable hash = new Hashtable();
			hash["targetName"] = item.Data.targetName;
			hash["targetBadge"] = item.Data.targetBadge;
			objTrans.BeginPush(chatDetailMenu, hash, null);
		}

	}
	
	/// <summary>
	/// For example, 20 conversations with a limit of 20 and 3 unread gives a red label formatted
	/// with 20 and 20, "3" in the new-count label, and a hidden blank prompt.
	/// </summary>
	private void CalcConvListMsgsCount()
	{
		int cnt = conversationDatas.Count;
		int newMsgCnt = 0;
		for(int i=0; i<cnt; i++) if( conversationDatas[i].HasUnreadMsg() ) ++newMsgCnt;
		
		msgCountLabel.txt = String.Format( Datas.getArString("Chat.ConversationNumber"), cnt, ConvListToplimit );
		newMsgCountLabel.txt = newMsgCnt.ToString();
		
		if( cnt >= ConvListToplimit ) SetTextColor(msgCountLabel, Color.red );
		else SetTextColor(msgCountLabel, Color.white );
		blankConvListPrompt.SetVisible(cnt <= 0);
	}
	
	private void CalcOne2OneMsgsCount()
	{
		int cnt = 20;
		int newMsgCnt = 10;
		msgCountLabel.txt = cnt.ToString();
		newMsgCountLabel.txt = newMsgCnt.ToString();
	}
	
	/// <summary>
	/// Sizes the shared confirm dialog, then pushes it with an empty title.
	/// </summary>
	private void OpenDialog( string content, Action<object> okFunc, Action<object> cancelFunc )
	{
		ConfirmDialog confdialog = MenuMgr.getInstance().getConfirmDialog();
		confdialog.setLayout(600, 380);
		confdialog.setTitleY(60);
		confdialog.setContentRect(70, 140, 0, 100);
		MenuMgr.getInstance().PushConfirmDialog(content, string.Empty, okFunc, cancelFunc, true);
	}
	
	public override void SendChat(string message, bool isshare, string realMsg)
	{
		chatDetailMenu.SendChat(message, isshare, realMsg);
	}
	
	//////////////////////////////
	private void RequestGetConvDatas()
	{
		UnityScript.Lang.Array @params = new UnityScript.Lang.Array();
		for( int i=0; i<conversationDatas.Count; i++ ){
			@params.Add( conversationDatas[i].targetId );
			@params.Add( conversationDatas[i].newestChatId );
		}
		UnityNetGetConversationDatas(@params);
		@params = null;
	}
	
	private void RequestDeleteConvDatas( List<SingleConvData> deleteList )
	{
		UnityScript.Lang.Array @params = new UnityScript.Lang.Array();
		for( int i=0; i<deleteList.Count; i++ ){
			@params.Add( deleteList[i].targetId );
			@params.Add( deleteList[i].newestChatId );
		}
		UnityNetDeleteConversationDatas(@params);
		@params = null;
	}
	
	/// <summary>
	/// Subtracts the interval instead of resetting to zero, so leftover time carries over; for
	/// example, 30.4 seconds becomes 0.4 after a request.
	/// </summary>
	private void FixedRequestGetConvDatas()
	{
		fixedReqTiming += Time.deltaTime;
		if( fixedReqTiming < FixedReqInterval ) return;
		fixedReqTiming -= FixedReqInterval;
		RequestGetConvDatas();
	}
	
	/// <summary>
	/// Entries past the limit sit at the tail and are deleted on the server as well as locally. For
	/// example, 23 entries with a limit of 20 sends indices 20 to 22 for deletion and removes 3.
	/// </summary>
	private void TrimConvDatas()
	{
		if( conversationDatas.Count > ConvListToplimit ){
			List<SingleConvData> deleteList = new List<SingleConvData>();
			for( int i=ConvListToplimit; i<conversationDatas.Count; i++ ){
				deleteList.Add(conversationDatas[i]);
			}

			RequestDeleteConvDatas(deleteList);
			deleteList = null;

			int removeCnt = conversationDatas.Count - ConvListToplimit;
			conversationDatas.RemoveRange(ConvListToplimit, removeCnt);
		}
		
		NewestChatId = -1;
		for( int j=0; j<conversationDatas.Count; j++ ) NewestChatId = NewestChatId >= conversationDatas[j].newestChatId ? NewestChatId : conversationDatas[j].newestChatId;
	}
	
	////////////////////////////// Conv
	public override void CombineConvDatasAndSort( GetConversationsReponse newDatas )
	{
		if( null == newDatas.playerInfos || null == newDatas.playerChats || newDatas.playerChats.Count == 0 ) return;
		
		HashObject seed = GameMain.instance().getSeed();
		string myname = seed["players"][ "u" + Datas.instance().tvuid() ]["n"].Value as string;
		int myuid = Datas.instance().tvuid();
		
		foreach( DictionaryEntry item in newDatas.playerInfos ){
			int userId = _Global.INT32(item.Key);
			GetConversationsReponse.PlayerInfo playerinfo = item.Value as GetConversationsReponse.PlayerInfo;
			
			if( userId == myuid ) continue; // Filter MySelf.
			
			bool isNewToConvDatas = false;
			foreach( DictionaryEntry item1 in newDatas.playerChats ){
				// object.Equals compares boxed keys, so both tables must use the same key type for
				// a match.
				if( !object.Equals(item1.Key, item.Key) ) continue;
			
				SingleConvData convdata = null;
				GetConversationsReponse.PlayerChatInfo playerchat = item1.Value as GetConversationsReponse.PlayerChatInfo;
				
				string targetname = playerinfo.userName;
				convdata = GetSingleConvData(userId);
				
				//檢查是否有忽略該用戶
				bool isIgnored = UserSetting.getInstance().isIgnoredUser(userId);
				// An ignored user with no existing conversation gets no new one; break leaves the
				// chat scan for that player. An existing conversation still receives the messages,
				// flagged isIgnored.
				if( null == convdata && true == isIgnored ) break;
				
				if( null == convdata ){
					isNewToConvDatas = true;
					convdata = new SingleConvData();
				}
				
				List<ChatItemData> temp = new List<ChatItemData>();
				foreach( DictionaryEntry chatmsgitem in playerchat.newChats ){
					int chatmsgkey = _Global.INT32(chatmsgitem.Key);
					GetConversationsReponse.PlayerChatInfo.NewChat chatmsg = chatmsgitem.Value as GetConversationsReponse.PlayerChatInfo.NewChat;
					
					ChatItemData chatdata = ChatItemData.GetChatItemData(
					userId,
					playerinfo.userName,
					playerinfo.allianceName,
					chatmsg.avatar, //avatar
					chatmsg.badge, //badge
					chatmsgkey,
					chatmsg.message,
					chatmsg.dateTime,
					chatmsg.transLate,
					chatmsg.shareReport
					);
					
					chatdata.chatState = 2;
					chatdata.isIgnored = isIgnored;
					
					temp.Add(chatdata);
				}
				
				// Messages are sorted by chat id before they are appended, so each batch goes in
				// ascending order.
				temp.Sort( SingleConvData.SortCompareByChatId );
				
				for( int i=0; i<temp.Count; i++ ) convdata.Add(temp[i]);
				
				if( isNewToConvDatas ) conversationDatas.Add(convdata);
			}
		}
		
		SortConvDatas();
		TrimConvDatas();
	}
	
	/// <summary>
	/// Same merge for a single user's response, except that messages get chatState 1 instead of 2,
	/// and an ignored user with no conversation ends the whole call.
	/// </summary>
	public override void CombineConvDatasAndSort( GetOne2OneChatReponse newDatas )
	{
		if( null == newDatas.newChats || newDatas.newChats.Count == 0 ) return;
		
		//檢查是否有忽略該用戶
		bool isIgnored = UserSetting.getInstance().isIgnoredUser(newDatas.userId);
		bool isNewToConvDatas = false;
		SingleConvData convdata = GetSingleConvData(newDatas.userId);
		if( null == convdata && true == isIgnored ) return;
		
		if( null == convdata ){
			isNewToConvDatas = true;
			convdata = new SingleConvData();
		}
		
		List<ChatItemData> temp = new List<ChatItemData>();
		foreach( var item in newDatas.newChats ){
			ChatItemData chatdata = ChatItemData.GetChatItemData(
			newDatas.userId,
			newDatas.userName,
			newDatas.allianceName,
			item.Value.avatar, //avatar
			item.Value.badge, //badge
			item.Key,
			item.Value.message,
			item.Value.dateTime,
			item.Value.transLate,
			item.Value.shareReport
			);
			
			chatdata.chatState = 1;
			chatdata.isIgnored = isIgnored;
			
			temp.Add(chatdata);
		}
		
		temp.Sort( SingleConvData.SortCompareByChatId );
		
		for( int i=0; i<temp.Count; i++ ) convdata.Add(temp[i]);
		
		if( isNewToConvDatas ) conversationDatas.Add(convdata);
		
		SortConvDatas();
		TrimConvDatas();
	}
	
	/// <summary>
	/// Needs conversationDatas to exist already, so it runs after InitVariables.
	/// </summary>
	private void LoadConvDatasFromLocalCaches()
	{
		conversationDatas.Clear();
		ChatMsgDB.GetInstance().ReadData(conversationDatas);
	}
	
	private void SortConvDatas()
	{
		conversationDatas.Sort(SortConvDataByChatId);
	}
	
	/// <summary>
	/// Nulls rank below non-null entries, and the result is negated so the sort is descending. For
	/// example, ids 50 and 80 give -30, returned as 30, so 80 sorts first and nulls end up last.
	/// </summary>
	private int SortConvDataByChatId( SingleConvData obj1, SingleConvData obj2 )
	{
		int ret = 0;
		if( null == obj1 && null == obj2 ) ret = 0;
		else if( null != obj1 && null == obj2 ) ret = 1;
		else if( null == obj1 && null != obj2 ) ret = -1;
		else ret = obj1.newestChatId - obj2.newestChatId;
		return -ret;
	}
	
	/// <summary>
	/// Same null handling as SortConvDataByChatId, but orders by string comparison of
	/// newestDateTime, latest first.
	/// </summary>
	private int SortConvDataByDateTime( SingleConvData obj1, SingleConvData obj2 )
	{
		int ret = 0;
		if( null == obj1 && null == obj2 ) ret = 0;
		else if( null != obj1 && null == obj2 ) ret = 1;
		else if( null == obj1 && null != obj2 ) ret = -1;
		else ret = string.Compare(obj1.newestDateTime, obj2.newestDateTime);
		return -ret;
	}
	
	/// <summary>
	/// -1 is treated as "no id" and never matches; otherwise the first entry with that id is
	/// returned.
	/// </summary>
	public override SingleConvData GetSingleConvData( int targetId )
	{
		if( -1 == targetId) return null;
		
		SingleConvData convdata = null;
		foreach( var item in conversationDatas ){
			convdata = item;
			if( null != convdata && convdata.targetId == targetId ) return convdata;
		}
		return null;
	}
	
	/// <summary>
	/// Name matching is ordinal and ignores case, the same rule used by the other name-based
	/// methods.
	/// </summary>
	public override SingleConvData GetSingleConvData( string targetName )
	{
		// Filter by player name.
		if( String.IsNullOrEmpty(targetName) ) return null;
		
		SingleConvData convdata = null;
		foreach( var item in conversationDatas ){
			convdata = item;
			if( null != convdata && System.String.Equals(convdata.targetName,targetName, System.StringComparison.OrdinalIgnoreCase) )
				return convdata;
		}
		return null;
	}
	
	/// <summary>
	/// Finds the conversation or creates one at the front, trims, and only then appends the
	/// message; the new entry survives the trim because it sits at index 0. Always returns null.
	/// </summary>
	public override object AddSingleConvData( int targetId, ChatItemData chatItemData )
	{
		if( -1 == targetId) return null;
		
		SingleConvData curConv = null;
		SingleConvData convdata = null;
		foreach( var item in conversationDatas ){
			convdata = item;
			
			if( null != convdata && convdata.targetId == targetId ){
				curConv = convdata;
				break;
			}
		}
		
		if( null == curConv ){
			curConv = new SingleConvData();
			curConv.targetId = targetId;
			conversationDatas.Insert(0, curConv);
			TrimConvDatas();
		}
		curConv.Add(chatItemData);
		return null;
	}
	
	/// <summary>
	/// A match also takes on the casing of the name passed in, so later displays use the most
	/// recent spelling.
	/// </summary>
	public override object AddSingleConvData( string targetName, ChatItemData chatItemData )
	{
		if( System.String.IsNullOrEmpty(targetName) ) return null;
		
		SingleConvData curConv = null;
		SingleConvData convdata = null;
		foreach( var item in conversationDatas ){
			convdata = item;
			
			if( null != convdata && System.String.Equals(convdata.targetName, targetName, System.StringComparison.OrdinalIgnoreCase) ){
				convdata.targetName = targetName;
				
				curConv = convdata;
				break;
			}
		}
		
		if( null == curConv ){
			curConv = new SingleConvData();
			curConv.targetName = targetName;
			conversationDatas.Insert(0, curConv);
			TrimConvDatas();
		}
		curConv.Add(chatItemData);
		return null;
	}
	
	/// <summary>
	/// Reconciles a conversation known by id with one known by name. If both exist and differ, the
	/// id conversation's messages are inserted at the front of the name conversation, which takes
	/// the id, and the id entry is dropped. Otherwise the id is set on the first entry matching the
	/// name, if any.
	/// </summary>
	public override object UpdateSingleConvData( string targetName, int targetId )
	{
		if( System.String.IsNullOrEmpty(targetName) ) return null;
		
		// Update data with targetId
		SingleConvData curConv = null;
		SingleConvData convdata = null;
		foreach( var item in conversationDatas ){
			convdata = item;
			
			if( null != convdata && convdata.targetId == targetId ){
				curConv = convdata;
				break;
			}
		}
		
		if( null != curConv ){
			// Test Scenario -- Pk to a player which name has been in convlist but the data has not arrive yet.
			SingleConvData nameConv = GetSingleConvData(targetName);
			if( null != nameConv && nameConv.targetId != curConv.targetId ){
				nameConv.targetId = targetId;
				
				nameConv.InsertRange(0, curConv);
				conversationDatas.Remove(curConv);
				return null;
			}
		}
		
		
		foreach( var item in conversationDatas ){
			convdata = item;

			if( null != convdata && System.String.Equals(convdata.targetName, targetName, System.StringComparison.OrdinalIgnoreCase) ){
				convdata.targetId = targetId;
				break;
			}
		}
		
		return null;
	}
	
	/// <summary>
	/// Only the first conversation matching the name is updated.
	/// </summary>
	public override object UpdateSendNewChatId( string targetName, int chatId )
	{
		if( System.String.IsNullOrEmpty(targetName) ) return null;
		
		SingleConvData convdata = null;
		foreach( var item in conversationDatas ){
			convdata = item;
			
			if( null != convdata && System.String.Equals(convdata.targetName, targetName, System.StringComparison.OrdinalIgnoreCase) ){
				convdata.UpdateSendNewChatId(chatId);
				break;
			}
		}
		return null;
	}
	
	/// <summary>
	/// break right after Remove matters: going on with the foreach over a list that was just
	/// changed would throw.
	/// </summary>
	public override void RemoveSingleConvData( int targetId )
	{
		if( -1 == targetId) return;
		
		SingleConvData convdata = null;
		foreach( var item in conversationDatas ){
			convdata = item;
			
			if( null != convdata && convdata.targetId == targetId ){
				conversationDatas.Remove(convdata);
				break;
			}
		}
	}
	
	public override object RemoveSingleConvData( string targetName )
	{
		if( String.IsNullOrEmpty(targetName) ) return null;
		
		SingleConvData convdata = null;
		foreach( var item in conversationDatas ){
			convdata = item;
			if( null != convdata && System.String.Equals(convdata.targetName, targetName, System.StringComparison.OrdinalIgnoreCase) ){
				conversationDatas.Remove(convdata);
				break;
			}
		}
		return null;
	}
	
	/// <summary>
	/// Starts at Count minus the limit so at most the last ConvListToplimit entries are written,
	/// and skips entries whose targetId is still -1. For example, a conversation with 12 messages
	/// drops its first 7 and keeps the last 5. Nothing is written when no entry qualifies.
	/// </summary>
	public override void SaveConvDatas()
	{
		List<SingleConvData> datas = new List<SingleConvData>();
		
		int i = conversationDatas.Count - ConvListToplimit;
		if( i < 0 ) i = 0;
		SingleConvData tarConv = null;
		for( ; i<conversationDatas.Count; i++ ){
			if(conversationDatas[i].targetId == -1 ){
				continue;
			}

			tarConv = new SingleConvData();
			tarConv.CopyFrom( conversationDatas[i] );
			
			int removeCnt = tarConv.Count - One2OneMsgRecordCnt;
			if( removeCnt > 0 ) tarConv.RemoveRange(0, removeCnt);
			
			datas.Add(tarConv);
		}
		
		if( datas.Count > 0 ) ChatMsgDB.GetInstance().WriteData( datas );
		
		datas.Clear();
		datas = null;
	}
	
	//////////////////////////////
	private void UnityNetGetConversationDatas( UnityScript.Lang.Array @params )
	{
		int paramUnitCnt = 2;
		if( @params.Count % paramUnitCnt != 0 ) throw new Exception("The method incoming params is not match with paramUnitCnt, See UnityNetGetConversationDatas");
		
		Hashtable hash = new Hashtable();
		int convCnt = UnityScript.Lang.UnityBuiltins.parseInt( @params.Count * 0.5f );
		hash.Add("type","list");
		hash.Add("conversationCount", convCnt);
		for( int i=0; i<convCnt; i++ ){
			hash.Add("recipient"+i, @params[i*paramUnitCnt]);
			hash.Add("chatId"+i, @params[i*paramUnitCnt+1]);
		}
		
		UnityNet.reqGetConversationDatas(hash, GetConvDatasOk, GetConvDatasError);
	}
	
	/// <summary>
	/// Responses that arrive during edit mode are dropped; the next timed request fetches them
	/// again. After the merge, counts are recalculated, rows are rebound and the cache is saved.
	/// </summary>
	private void GetConvDatasOk( HashObject result )
	{
		if( isInEdit ) return;
		
		GetConversationsReponse response = new GetConversationsReponse();
		JasonReflection.JasonConvertHelper.ParseToObjectOnce( response, result );
		
		CombineConvDatasAndSort(response);
		CalcConvListMsgsCount();
		SynConvItemsDisplay();
		
		SaveConvDatas();
	}
	
	private void GetConvDatasError( string msg, string errorCode )
	{

	}
	
	/// <summary>
	/// Same pair layout as the list request, but with type "delete" and deleteCount, sent through
	/// the same request method.
	/// </summary>
	private void UnityNetDeleteConversationDatas( UnityScript.Lang.Array @params )
	{
		int paramUnitCnt = 2;
		if( @params.Count % paramUnitCnt != 0 ) throw new Exception("The method incoming params is not match with paramUnitCnt, See UnityNetDeleteConversationDatas");
		
		Hashtable hash = new Hashtable();
		int convCnt = UnityScript.Lang.UnityBuiltins.parseInt( @params.Count * 0.5f );
		hash.Add("type","delete");
		hash.Add("deleteCount", convCnt);
		for( int i=0; i<convCnt; i++ ){
			hash.Add("recipient"+i, @params[i*paramUnitCnt]);
			hash.Add("chatId"+i, @params[i*paramUnitCnt+1]);
		}
		
		UnityNet.reqGetConversationDatas(hash, DeleteConvDatasOk, DeleteConvDatasError);
	}
	
	private void DeleteConvDatasOk( HashObject result ){
	}
	
	private void DeleteConvDatasError( string msg, string errorCode ){
	}
	
	/// <summary>
	/// Unlike the data lookups, this row match is case-sensitive, and only the first matching row
	/// is removed.
	/// </summary>
	public override void RemoveConvItem( string targetName )
	{
		//先从对话列表里面删除，定时器里以后会再删除convData的
		ConversationItem convitem = null;
		for( int i=0; i<conversationScrollView.numUIObject; i++ ){
			convitem = conversationScrollView.getUIObjectAt(i) as ConversationItem;
			
			if( null != convitem && null != convitem.Data && convitem.Data.targetName.Equals(targetName) ){
				conversationScrollView.removeUIObject(convitem);
				convitem.OnClear();
				UIObject.TryDestroy(convitem);
				break;
			}
		}
		
		conversationScrollView.AutoLayout();
		conversationScrollView.MoveToTop();
	}
	
	/// <summary>
	/// Binds row i to entry i up to the smaller of the two counts, so that after a re-sort the
	/// existing rows show the new order.
	/// </summary>
	private void SynConvItemsDisplay()
	{
		ConversationItem conv = null;
		for( int i=0; i<conversationScrollView.numUIObject && i<conversationDatas.Count; i++ ){
			conv = conversationScrollView.getUIObjectAt(i) as ConversationItem;
			conv.Data = conversationDatas[i];
		}
	}
	
	/// <summary>
	/// Both loops stop at SynCntPerFrame, so each tick adds at most that many rows. For example,
	/// with index 3 and 10 entries, rows for entries 3 and 4 are added and the index becomes 5.
	/// Each new row opens the detail page through OnConvItemGotoDetail.
	/// </summary>
	private void AsynAddConvItems()
	{
		fixedAysnAddConvItemTiming += Time.deltaTime;
		if( fixedAysnAddConvItemTiming < FixedAysnAddItemInterval ) return;
		fixedAysnAddConvItemTiming -= FixedAysnAddItemInterval;
		
		int curSynCnt = 0;
		ConversationItem role = null;
		while( convListDrawIndex < conversationDatas.Count && curSynCnt < SynCntPerFrame ){
			int endCnt = convListDrawIndex + SynCntPerFrame;
			for( int i=convListDrawIndex; i<conversationDatas.Count && i<endCnt; i++ ){
				role = AddListItem( conversationScrollView, ConvListToplimit, conversationDatas[i], prefabChatRecordItem ) as ConversationItem;
				role.SetGotoDetailDelegate(OnConvItemGotoDetail);
				
				++convListDrawIndex;
				++curSynCnt;
			}
			
			conversationScrollView.AutoLayout();
			conversationScrollView.MoveToTop();
		}
	}
	
	/// <summary>
	/// Drops the oldest rows from the front until there is room below topLimit, then creates,
	/// initialises, fills and appends the new row. For example, at 20 rows with a limit of 20, one
	/// row is removed first.
	/// </summary>
	public static ListItem AddListItem( ScrollView scrollView, int topLimit, object itemData, ListItem prefabItem )
	{
		ListItem item = null;
		UIObject removeItem = null;
		while( scrollView.numUIObject >= topLimit ){
			removeItem = scrollView.shiftUIObject();
			removeItem.OnClear();
			UIObject.TryDestroy(removeItem);
		}
		
		item = MonoBehaviour.Instantiate(prefabItem) as ListItem;
		item.Init();
		
		item.SetRowData(itemData);
		
		scrollView.addUIObject(item);
		return item;
	}
	
	/// <summary>
	/// Assigns the color only when it differs from the current one.
	/// </summary>
	public static void SetTextColor( Label text, Color color )
	{
		if( !text.mystyle.normal.textColor.Equals(color) ) text.mystyle.normal.textColor = color;
	}
}
