/*
 * Shows one private conversation: a header with back buttons, an optional badge and the target's
 * name, and a scroll view of message balloons. OnPush takes the conversation from the parent sheet
 * and splits it into two buffers. currOldDetailConvData is a copy of the stored messages,
 * prepended newest-first. currDetailConvData starts with only the target's fields and receives
 * messages that are sent or fetched later. Each Update polls the server on a timer and moves a few
 * buffered messages into the scroll view. Server replies are merged into the parent sheet's store,
 * and into the detail buffer only while the same target is still shown.
 */
using System.Collections;
using UnityEngine;
using Boo.Lang;
using UnityScript.Lang;

[System.Serializable]
public class PrivateChatDetail : SubMenu
{
	public ListItem prefabOne2oneMsgItem;

	public Button gotoConvListBtn;

	public Button gotoConvListExtBtn;

	public SimpleLabel bgBorder;

	public Button chatingTargetBtn;

	public SimpleLabel cutoffLineLabel;

	public SimpleLabel badge;

	public SimpleLabel target;

	public ScrollView one2oneMsgsScrollView;

	public AspectContainer one2oneMsgsContainer;

	/// <summary>
	/// Index of the next message in currDetailConvData to append to the scroll view;
	/// TrimOne2OneMsgDatas lowers it by the number of messages removed from the front.
	/// </summary>
	private int one2oneMsgForwardAddIndex;

	/// <summary>
	/// Number of messages from currOldDetailConvData already prepended, counted from its newest
	/// end.
	/// </summary>
	private int one2oneMsgUnshiftAddIndex;

	private float fixedReqTiming;

	/// <summary>
	/// Both async adders add Time.deltaTime to this one timer, so it advances twice in a frame
	/// while both buffers are set.
	/// </summary>
	private float fixedAysnAddOne2OneItemTiming;

	private PrivateChatSheet parentPrivateSheet;

	private SingleConvData currDetailConvData;

	/// <summary>
	/// Copy made in OnPush, so prepending reads from data that later merges into the parent sheet
	/// do not change.
	/// </summary>
	private SingleConvData currOldDetailConvData;

	/// <summary>
	/// Whether the 78-pixel notice offset is currently applied to rect; it lets
	/// AdjustRectByChatNotice act only on a change.
	/// </summary>
	private bool lastHasNotice;

	private bool hasBadge;

	public override void Init(PrivateChatSheet parent)
	{
		var self_ = this;
		base.active = true;
		base.enabled = true;
		parentPrivateSheet = parent;
		one2oneMsgsScrollView.Init();
		one2oneMsgsScrollView.clearUIObject();
		ListItem listitem = prefabOne2oneMsgItem;
		MessageBalloon pb = listitem as MessageBalloon;
		one2oneMsgsContainer.Init();
		// On screens taller than the logic screen, the message container scales to the real screen
		// size.
		if (KBN._Global.IsTallerThanLogicScreen())
		{
			one2oneMsgsContainer.SetAspect(Screen.width, Screen.height, AspectContainer.AspectType.Scaled);
		}
		// The setting goes on the prefab, so every balloon later cloned from it by Instantiate
		// carries the same avatar aspect flag.
		if (null != pb)
		{
			pb.avatar.inScreenAspect = KBN._Global.IsShorterThanLogicScreen();
		}
		self_.InitVariables();
		self_.RegisterControlsEvent();
		// Layout starts in the no-notice state, which matches lastHasNotice being false after
		// InitVariables.
		self_.DefaultRectNoNotice();
		gotoConvListBtn.mystyle.normal.background = TextureMgr.instance().LoadTexture("button_moreinfo_small2_left_normal", TextureType.BUTTON);
		gotoConvListBtn.mystyle.active.background = TextureMgr.instance().LoadTexture("button_moreinfo_small2_left_down", TextureType.BUTTON);
		bgBorder.mystyle.normal.background = TextureMgr.instance().LoadTexture("ui_chat_white1", TextureType.DECORATION);
		bgBorder.mystyle.border = new RectOffset(15, 22, 15, 20);
		bgBorder.rect = new Rect(20, 154, 604, 90);
		gotoConvListBtn.rect = new Rect(30, 175, 43, 43);
		gotoConvListExtBtn.rect = new Rect(0, 154, 150, 90);
		chatingTargetBtn.rect = new Rect(150, 154, 490, 90);
		target.normalTxtColor = FontColor.Red;
		target.font = FontSize.Font_26;
		target.SetFont();
		target.SetVisible(true);
		badge.SetVisible(false);
		// Hides the page. Because visible is false, SetVisible sends no request here.
		SetVisible(false);
	}

	public override int Draw()
	{
		if (!visible)
		{
			return 0;
		}
		GUI.BeginGroup(rect);
		bgBorder.Draw();
		gotoConvListBtn.Draw();
		gotoConvListExtBtn.Draw();
		badge.Draw();
		target.Draw();
		chatingTargetBtn.Draw();
		// The container is given the group offset because it draws in coordinates relative to this
		// group.
		one2oneMsgsContainer.SetGroupPos(rect.x, rect.y);
		one2oneMsgsContainer.Draw();
		GUI.EndGroup();
		return 0;
	}

	public override void Update()
	{
		var self_ = this;
		if (!enabled)
		{
			return;
		}
		if (!visible)
		{
			return;
		}
		// The steps run in order: poll the server (only while the list is visible), prepend stored
		// messages, then append new ones.
		one2oneMsgsScrollView.Update();
		if (null != currDetailConvData)
		{
			if (one2oneMsgsScrollView.isVisible())
			{
				self_.FixedRequestGetOne2OneData(currDetailConvData.targetId, currDetailConvData.lastestReadedChatId);
			}
		}
		if (null != currOldDetailConvData)
		{
			self_.AsynUnshiftAddOne2OneMsgItems(currOldDetailConvData);
		}
		if (null != currDetailConvData)
		{
			self_.AsynAddOne2OneMsgItems(currDetailConvData);
		}
	}

	public override void OnClear()
	{
	}

	public override void OnPop()
	{
		base.OnPop();
		currDetailConvData = null;
		currOldDetailConvData = null;
	}

	/// <summary>
	/// Only a Hashtable with "targetName" and optional "targetBadge" is handled. hasBadge is set
	/// before the lookup, so an unknown target name changes only hasBadge and the controls'
	/// visibility.
	/// </summary>
	public override void OnPush(object @params)
	{
		var self_ = this;
		if (null == @params)
		{
			return;
		}
		if (@params is Hashtable)
		{
			self_.ShowOne2OneChatingControls(true);
			string targetName = (@params as Hashtable)["targetName"] as string;
			string targetBadge = (@params as Hashtable)["targetBadge"] as string;
			self_.hasBadge = !string.IsNullOrEmpty(targetBadge);
			SingleConvData singleConvData = parentPrivateSheet.GetSingleConvData(targetName);
			if (null == singleConvData)
			{
				return;
			}
			// Resetting the prepend index and clearing the scroll view makes the stored history
			// redraw from its newest message.
			currOldDetailConvData = new SingleConvData();
			currOldDetailConvData.CopyFrom(singleConvData);
			one2oneMsgUnshiftAddIndex = 0;
			one2oneMsgsScrollView.clearUIObject();
			self_.SetTargetNameAndBadge(targetName, targetBadge);
			// Only the target's fields are copied, not its messages. Stored history therefore
			// reaches the screen only through currOldDetailConvData, and this buffer holds only
			// later messages.
			currDetailConvData = new SingleConvData();
			currDetailConvData.targetId = singleConvData.targetId;
			currDetailConvData.targetName = singleConvData.targetName;
			currDetailConvData.targetAllianceId = singleConvData.targetAllianceId;
			currDetailConvData.targetAllianceName = singleConvData.targetAllianceName;
			currDetailConvData.targetAvatar = singleConvData.targetAvatar;
			currDetailConvData.targetBadge = singleConvData.targetBadge;
			currDetailConvData.lastestReadedChatId = singleConvData.lastestReadedChatId;
			currDetailConvData.newestChatId = singleConvData.newestChatId;
			// Forward appending starts after whatever this fresh buffer already counts.
			one2oneMsgForwardAddIndex = currDetailConvData.Count;
			self_.UnityNetGetOne2OneChat(currDetailConvData.targetId, currDetailConvData.lastestReadedChatId);
		}
	}

	/// <summary>
	/// Centres the name, or the badge plus name, in a 640-wide header. With a text width of 100,
	/// the badge goes at (640-100-50)/2 = 245 and the name at 245+48+2 = 295. The block spans
	/// 245..395, which is centred. Without a badge, the name goes at 270.
	/// </summary>
	private void SetTargetNameAndBadge(string targetName, string targetBadge)
	{
		target.mystyle.alignment = TextAnchor.MiddleCenter;
		target.txt = targetName;
		Vector2 size = target.mystyle.CalcSize(new GUIContent(target.txt));
		if (hasBadge)
		{
			badge.SetVisible(true);
			badge.useTile = true;
			badge.tile = TextureMgr.instance().ElseIconSpt().GetTile(targetBadge);
			badge.rect = new Rect(((640 - size.x) - 50) / 2, 174, 48, 48);
			target.rect = new Rect(badge.rect.xMax + 2, 174, size.x, 48);
		}
		else
		{
			badge.SetVisible(false);
			target.rect = new Rect((640 - size.x) / 2, 174, size.x, 48);
		}
	}

	/// <summary>
	/// Showing the page fetches new messages right away and reapplies the notice and input-box
	/// layout.
	/// </summary>
	public override void SetVisible(bool visible)
	{
		var self_ = this;
		this.visible = visible;
		self_.ShowOne2OneChatingControls(visible);
		if (visible)
		{
			if (null != currDetailConvData)
			{
				self_.UnityNetGetOne2OneChat(currDetailConvData.targetId, currDetailConvData.lastestReadedChatId);
			}
			self_.AdjustRectByChatNotice();
			self_.AdjustRectByInputbox();
		}
	}

	private void InitVariables()
	{
		currDetailConvData = null;
		currOldDetailConvData = null;
		one2oneMsgForwardAddIndex = 0;
		one2oneMsgUnshiftAddIndex = 0;
		fixedReqTiming = 0;
		fixedAysnAddOne2OneItemTiming = 0;
		lastHasNotice = false;
	}

	private void RegisterControlsEvent()
	{
		// Back hides this page and pops it with a setter that switches the parent sheet to the
		// conversation list.
		gotoConvListBtn.OnClick = new System.Action(delegate() {
			SetVisible(false);
			parentPrivateSheet.PopSubMenu(this, new ConvListPageSetter(parentPrivateSheet));
		});
		// The wider button covers the left part of the header (x 0..150) and shares the same
		// handler.
		gotoConvListExtBtn.OnClick = gotoConvListBtn.OnClick;
		chatingTargetBtn.OnClick = new System.Action(delegate() {
			if (null != currDetailConvData)
			{
				UserDetailInfo userDetailInfo = new UserDetailInfo();
				userDetailInfo.userId = currDetailConvData.targetId.ToString();
				userDetailInfo.userName = currDetailConvData.targetName;
				userDetailInfo.allianceId = currDetailConvData.targetAllianceId.ToString();
				userDetailInfo.viewFrom = UserDetailInfo.ViewFromOne2OneChat;
				MenuMgr.getInstance().PushMenu("PlayerProfile", userDetailInfo, "trans_zoomComp");
			}
		});
	}

	/// <summary>
	/// Callback passed to PopSubMenu. Call sets the sheet's page to the conversation list and
	/// returns the assigned value.
	/// </summary>
	private class ConvListPageSetter : ICallable
	{
		private PrivateChatSheet sheet;

		public ConvListPageSetter(PrivateChatSheet sheet)
		{
			this.sheet = sheet;
		}

		public object Call(object[] args)
		{
			return sheet.CurrPageIndex = PrivateChatSheet.PrivatePageConvList;
		}
	}

	/// <summary>
	/// Restores the layout without a notice. The container starts at y 246, just under the header,
	/// which ends at 154+90 = 244.
	/// </summary>
	private void DefaultRectNoNotice()
	{
		rect.y = 20f;
		rect.height = 2888f;
		int initY = 246;
		one2oneMsgsContainer.rect = new Rect(one2oneMsgsContainer.rect.x, initY, one2oneMsgsContainer.rect.width, one2oneMsgsContainer.rect.height);
		one2oneMsgsScrollView.rect.y = 263f;
		one2oneMsgsScrollView.rect.height = 635f;
	}

	/// <summary>
	/// Moves the page only when the notice state changes. No notice to notice moves rect down 78
	/// and shrinks it by 78. Notice to no notice restores the defaults. Repeated calls in the same
	/// state change nothing, so the offset never stacks.
	/// </summary>
	public override void AdjustRectByChatNotice()
	{
		var self_ = this;
		Notice currentNotice = ChatNotices.instance().GetCurrentNotice();
		bool hasNotice = null != currentNotice;
		if (!lastHasNotice && hasNotice != false)
		{
			rect.y = rect.y + 78;
			rect.height = rect.height - 78;
		}
		else if (lastHasNotice && !hasNotice)
		{
			self_.DefaultRectNoNotice();
		}
		lastHasNotice = hasNotice;
	}

	/// <summary>
	/// Changes the container height by moveSpeed (negative shrinks it) with no clamp, then keeps
	/// the newest message in view.
	/// </summary>
	public override void AdjustRectByInputboxMoving(int moveSpeed)
	{
		one2oneMsgsContainer.rect = new Rect(one2oneMsgsContainer.rect.x, one2oneMsgsContainer.rect.y, one2oneMsgsContainer.rect.width, one2oneMsgsContainer.rect.height + moveSpeed);
		one2oneMsgsScrollView.AutoLayout();
		one2oneMsgsScrollView.MoveToBottom();
	}

	/// <summary>
	/// While the input box is visible, the container height fills the space down to the input
	/// component. If the component is at y 800 and the container at y 246, the height is 800-246-24
	/// = 530. With a notice it is 452. The result is clamped to 0..620.
	/// </summary>
	public override void AdjustRectByInputbox()
	{
		if (ChatMenu.getInstance().g_buttonSend.isVisible() || ChatMenu.getInstance().g_messageTxt.isVisible())
		{
			int holder = 620;
			holder = (int)(ChatMenu.getInstance().componentMove.rect.y - one2oneMsgsContainer.rect.y - 24);
			if (null != ChatNotices.instance().GetCurrentNotice())
			{
				holder -= 78;
			}
			holder = Mathf.Clamp(holder, 0, 620);
			one2oneMsgsContainer.rect = new Rect(one2oneMsgsContainer.rect.x, one2oneMsgsContainer.rect.y, one2oneMsgsContainer.rect.width, holder);
		}
		one2oneMsgsScrollView.AutoLayout();
		one2oneMsgsScrollView.MoveToBottom();
	}

	/// <summary>
	/// Reapplies both layout adjustments; the final layout and scroll repeat what
	/// AdjustRectByInputbox has already done.
	/// </summary>
	public override void resetBottomOriginalPos()
	{
		AdjustRectByChatNotice();
		AdjustRectByInputbox();
		one2oneMsgsScrollView.AutoLayout();
		one2oneMsgsScrollView.MoveToBottom();
	}

	/// <summary>
	/// The target label is not toggled here; it stays visible from Init. The badge shows only when
	/// hasBadge is set.
	/// </summary>
	private void ShowOne2OneChatingControls(bool show)
	{
		gotoConvListBtn.SetVisible(show);
		gotoConvListExtBtn.SetVisible(show);
		badge.SetVisible(hasBadge && show);
		chatingTargetBtn.SetVisible(show);
		cutoffLineLabel.SetVisible(show);
		one2oneMsgsScrollView.SetAllVisible(show);
	}

	private void FixedRequestGetOne2OneData(int talkingTargetId, int lastestChatId)
	{
		var self_ = this;
		// Subtracting the interval, not zeroing, keeps the remainder. With an interval of 5, a
		// frame reaching 5.2 sends a request and carries 0.2 over. One long frame sends only one
		// request.
		fixedReqTiming += Time.deltaTime;
		if (fixedReqTiming < PrivateChatSheet.FixedReqInterval)
		{
			return;
		}
		fixedReqTiming -= PrivateChatSheet.FixedReqInterval;
		self_.UnityNetGetOne2OneChat(talkingTargetId, lastestChatId);
	}

	/// <summary>
	/// Keeps the newest 50 messages. At a count of 53 the 3 oldest are removed, from the parent
	/// sheet's copy as well, and the forward index drops by 3 (never below 0). Scroll view items
	/// are not touched; ChatingMsgTopLimit caps those.
	/// </summary>
	public override void TrimOne2OneMsgDatas()
	{
		if (null == currDetailConvData)
		{
			return;
		}
		if (currDetailConvData.Count >= 50)
		{
			int removeCount = currDetailConvData.Count - 50;
			currDetailConvData.RemoveRange(0, removeCount);
			one2oneMsgForwardAddIndex = Mathf.Max(0, one2oneMsgForwardAddIndex - removeCount);
			SingleConvData singleConvData = parentPrivateSheet.GetSingleConvData(currDetailConvData.targetName);
			if (null != singleConvData)
			{
				singleConvData.RemoveRange(0, removeCount);
			}
		}
	}

	public override void SendChat(string message, bool isShareReport, string realMsg)
	{
		var self_ = this;
		if (null != currDetailConvData)
		{
			// The message is shown and stored locally before the server answers. realMsg, when
			// given, is what gets sent instead of the displayed text.
			ChatItemData chatData = ChatItemData.GetChatItemData(message, currDetailConvData.targetName);
			chatData.chatState = 1;
			if (isShareReport)
			{
				chatData.shareReport = "shareReport";
			}
			parentPrivateSheet.AddSingleConvData(currDetailConvData.targetId, chatData);
			currDetailConvData.Add(chatData);
			if (realMsg != null)
			{
				self_.UnityNetSendOne2OneChat(currDetailConvData.targetId, realMsg);
			}
			else
			{
				self_.UnityNetSendOne2OneChat(currDetailConvData.targetId, message);
			}
			TrimOne2OneMsgDatas();
		}
	}

	public override void CombineConvDatasAndSort(GetOne2OneChatReponse newDatas)
	{
		if (null == newDatas.newChats || newDatas.newChats.Count == 0)
		{
			return;
		}
		bool isTargetIgnored = UserSetting.getInstance().isIgnoredUser(newDatas.userId);
		System.Collections.Generic.List<ChatItemData> sortList = new System.Collections.Generic.List<ChatItemData>();
		// newChats is keyed by chat id. The items are sorted by id before being appended, so they
		// enter the buffer in id order whatever order the dictionary yields. Every item carries
		// the sender's ignored state.
		foreach (System.Collections.Generic.KeyValuePair<int, GetOne2OneChatReponse.NewChat> pair in newDatas.newChats)
		{
			ChatItemData chatData = ChatItemData.GetChatItemData(newDatas.userId, newDatas.userName, newDatas.allianceName, pair.Value.avatar, pair.Value.badge, pair.Key, pair.Value.message, pair.Value.dateTime, pair.Value.transLate, pair.Value.shareReport);
			chatData.chatState = 1;
			chatData.isIgnored = isTargetIgnored;
			sortList.Add(chatData);
		}
		sortList.Sort(SingleConvData.SortCompareByChatId);
		for (int i = 0; i < sortList.Count; i++)
		{
			currDetailConvData.Add(sortList[i]);
		}
		TrimOne2OneMsgDatas();
	}

	private void UnityNetGetOne2OneChat(int userId, int lastestChatId)
	{
		Hashtable heads = new Hashtable();
		// A "detail" request asks for this user's messages newer than lastChatId.
		heads.Add("type", "detail");
		heads.Add("userId", userId);
		heads.Add("lastChatId", lastestChatId);
		UnityNet.reqGetOne2OneChat(heads, GetOne2OneChatOk, GetOne2OneChatError);
	}

	private void GetOne2OneChatOk(HashObject result)
	{
		var self_ = this;
		GetOne2OneChatReponse one2oneChatReponse = new GetOne2OneChatReponse();
		JasonReflection.JasonConvertHelper.ParseToObjectOnce(one2oneChatReponse, result);
		// The parent store is always updated. The detail buffer is updated only if the reply's
		// user name still matches the target on screen, then everything is saved.
		parentPrivateSheet.CombineConvDatasAndSort(one2oneChatReponse);
		if (null != currDetailConvData && string.Equals(currDetailConvData.targetName, one2oneChatReponse.userName))
		{
			parentPrivateSheet.UpdateSingleConvData(one2oneChatReponse.userName, one2oneChatReponse.userId);
			self_.CombineConvDatasAndSort(one2oneChatReponse);
		}
		parentPrivateSheet.SaveConvDatas();
	}

	private void GetOne2OneChatError(string msg, string errorCode)
	{
	}

	private void UnityNetSendOne2OneChat(int recipientId, string message)
	{
		Hashtable heads = new Hashtable();
		heads.Add("type", "send");
		heads.Add("recipient", recipientId);
		heads.Add("comment", message);
		UnityNet.reqSendOne2OneChat(heads, SendOne2OneChatOk, SendOne2OneChatError);
	}

	private void SendOne2OneChatOk(HashObject result)
	{
		SetOne2OneChatReponse resultObj = new SetOne2OneChatReponse();
		JasonReflection.JasonConvertHelper.ParseToObjectOnce(resultObj, result);
		if (null != currDetailConvData)
		{
			// Records the server-assigned chat id on the parent's conversation for this target
			// name.
			parentPrivateSheet.UpdateSendNewChatId(currDetailConvData.targetName, resultObj.chatId);
		}
		parentPrivateSheet.SaveConvDatas();
	}

	private void SendOne2OneChatError(string msg, string errorCode)
	{
	}

	private void AsynAddOne2OneMsgItems(SingleConvData singleConvData)
	{
		var self_ = this;
		fixedAysnAddOne2OneItemTiming += Time.deltaTime;
		if (fixedAysnAddOne2OneItemTiming < PrivateChatSheet.FixedAysnAddItemInterval)
		{
			return;
		}
		fixedAysnAddOne2OneItemTiming -= PrivateChatSheet.FixedAysnAddItemInterval;
		int synCnt = 0;
		// The inner loop stops at nextIndex, so one pass adds at most SynCntPerFrame items, which
		// also ends the while. If SynCntPerFrame is 3, the index is 4 and the count is 10, it adds
		// items 4, 5 and 6 and leaves the index at 7.
		while (one2oneMsgForwardAddIndex < singleConvData.Count && synCnt < PrivateChatSheet.SynCntPerFrame)
		{
			int nextIndex = one2oneMsgForwardAddIndex + PrivateChatSheet.SynCntPerFrame;
			for (int i = one2oneMsgForwardAddIndex; i < singleConvData.Count && i < nextIndex; i++)
			{
				self_.AddListItem(one2oneMsgsScrollView, PrivateChatSheet.ChatingMsgTopLimit, singleConvData.GetChatData(i).ToMessageItem(), prefabOne2oneMsgItem);
				one2oneMsgForwardAddIndex++;
				synCnt++;
			}
			one2oneMsgsScrollView.AutoLayout();
			one2oneMsgsScrollView.MoveToBottom();
		}
	}

	private void AsynUnshiftAddOne2OneMsgItems(SingleConvData singleConvData)
	{
		var self_ = this;
		fixedAysnAddOne2OneItemTiming += Time.deltaTime;
		if (fixedAysnAddOne2OneItemTiming < PrivateChatSheet.FixedAysnAddItemInterval)
		{
			return;
		}
		fixedAysnAddOne2OneItemTiming -= PrivateChatSheet.FixedAysnAddItemInterval;
		int synCnt = 0;
		while (one2oneMsgUnshiftAddIndex < singleConvData.Count && synCnt < PrivateChatSheet.SynCntPerFrame)
		{
			// Walks backward from the newest message not yet prepended. Each item goes to the
			// front, so the screen still reads oldest to newest. minIndex is inclusive, so if
			// SynCntPerFrame is 3, the count is 10 and the index is 0, it adds 9, 8, 7 and 6 (four
			// items) and the index becomes 4.
			int maxIndex = (singleConvData.Count - one2oneMsgUnshiftAddIndex) - 1;
			int minIndex = maxIndex - PrivateChatSheet.SynCntPerFrame;
			for (int i = maxIndex; i >= 0 && i >= minIndex; --i)
			{
				self_.UnshiftAddListItem(one2oneMsgsScrollView, PrivateChatSheet.ChatingMsgTopLimit, singleConvData.GetChatData(i).ToMessageItem(), prefabOne2oneMsgItem);
				// The index advances even when UnshiftAddListItem refuses a full list, so the
				// buffer still drains.
				one2oneMsgUnshiftAddIndex++;
				synCnt++;
			}
			one2oneMsgsScrollView.AutoLayout();
			one2oneMsgsScrollView.MoveToBottom();
		}
	}

	private ListItem AddListItem(ScrollView scrollView, int topLimit, object itemData, ListItem prefabItem)
	{
		ListItem retItem = null;
		MessageBalloon curMessageBalloonItem = null;
		MessageBalloon preMessageBalloonItem = null;
		MessageBalloon timeSeparatorBalloonItem = null;
		UIObject removed = null;
		// Removes the oldest items from the front and destroys them until there is room under
		// topLimit.
		while (scrollView.numUIObject >= topLimit)
		{
			removed = scrollView.shiftUIObject();
			removed.OnClear();
			UIObject.TryDestroy(removed);
		}
		retItem = (ListItem)UnityEngine.Object.Instantiate(prefabItem);
		retItem.Init();
		retItem.SetRowData(itemData);
		scrollView.addUIObject(retItem);
		// The first balloon in the list always shows its time separator.
		curMessageBalloonItem = scrollView.getUIObjectAt(0) as MessageBalloon;
		if (null != curMessageBalloonItem)
		{
			curMessageBalloonItem.SetTimeSeparatorVisible(true);
		}
		curMessageBalloonItem = scrollView.getUIObjectAt(scrollView.numUIObject - 1) as MessageBalloon;
		preMessageBalloonItem = scrollView.getUIObjectAt(scrollView.numUIObject - 2) as MessageBalloon;
		// The new last balloon shows a separator if more than TimeSeparatorInterval1 has passed
		// since the balloon before it.
		if (null != curMessageBalloonItem && null != preMessageBalloonItem && curMessageBalloonItem.timestamp - preMessageBalloonItem.timestamp > ChatMenu.TimeSeparatorInterval1)
		{
			curMessageBalloonItem.SetTimeSeparatorVisible(true);
			return retItem;
		}
		// Otherwise it searches backward for the nearest balloon that shows a separator. The new
		// one shows its own separator if more than TimeSeparatorInterval2 has passed since that
		// one.
		for (int i = scrollView.numUIObject - 2; i >= 0; i--)
		{
			timeSeparatorBalloonItem = scrollView.getUIObjectAt(i) as MessageBalloon;
			if (null != timeSeparatorBalloonItem && timeSeparatorBalloonItem.isTimeSeparatorVisible)
			{
				break;
			}
		}
		if (null != curMessageBalloonItem && null != timeSeparatorBalloonItem)
		{
			if (!timeSeparatorBalloonItem.isTimeSeparatorVisible || (curMessageBalloonItem.timestamp - timeSeparatorBalloonItem.timestamp > ChatMenu.TimeSeparatorInterval2))
			{
				curMessageBalloonItem.SetTimeSeparatorVisible(true);
			}
		}
		return retItem;
	}

	private ListItem UnshiftAddListItem(ScrollView scrollView, int topLimit, object itemData, ListItem prefabItem)
	{
		ListItem retItem = null;
		MessageBalloon curMessageBalloonItem = null;
		MessageBalloon preMessageBalloonItem = null;
		// Unlike appending, a full list refuses a new front item and returns null instead of
		// evicting.
		if (scrollView.numUIObject >= topLimit)
		{
			return null;
		}
		preMessageBalloonItem = scrollView.getUIObjectAt(0) as MessageBalloon;
		retItem = (ListItem)UnityEngine.Object.Instantiate(prefabItem);
		retItem.Init();
		retItem.SetRowData(itemData);
		scrollView.UnshiftUIObject(retItem);
		// The new front balloon always shows a separator. The former front hides its separator if
		// it falls within TimeSeparatorInterval1 of the new one.
		curMessageBalloonItem = scrollView.getUIObjectAt(0) as MessageBalloon;
		if (null != curMessageBalloonItem)
		{
			curMessageBalloonItem.SetTimeSeparatorVisible(true);
		}
		if (null != preMessageBalloonItem && null != curMessageBalloonItem && preMessageBalloonItem.timestamp - curMessageBalloonItem.timestamp <= ChatMenu.TimeSeparatorInterval1)
		{
			preMessageBalloonItem.SetTimeSeparatorVisible(false);
		}
		return retItem;
	}
}
