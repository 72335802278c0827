/*
 * Inbox detail view built on BaseSubEmail. Each push or previous/next step calls setInboxViewData,
 * which reloads the header at g_type/g_index. It then derives the sender id, system flag and
 * message type, loads any prize attached to the mail and hands all of it to inboxObject for
 * display. Claiming posts claimMessageRewards.php; a success or an "already claimed" error marks
 * the prize claimed locally and reloads the view. A translate toggle sends the subject and body
 * joined by "&&&" to GoogleTrans and splits the reply back apart. Accept, refuse and delete run
 * local checks before calling Alliance or Message.
 */
using System;
using System.Collections;
using UnityEngine;
using KBN;

[Serializable]
public class SubEmailInbox : BaseSubEmail
{
	#region Data Structure
	/// <summary>
	/// These codes are compared as strings against the errCode passed to OnClaimRewardsFailure.
	/// </summary>
	private class NetworkErrorCode
	{
		public const int ClaimError_AlreadyClaimed = 4200;
		public const int ClaimError_HasExpired     = 4201;
	}

	#endregion
	
	#region Data Fields
	[SerializeField]
	InboxObj inboxObject;

	[SerializeField]
	private Button btnClaim;


	/// <summary>
	/// True when the header's isSys is 1. It blocks reply, block, accept, refuse and translation,
	/// and is sent with claim and delete requests.
	/// </summary>
	private bool g_isSystemUser;

	/// <summary>
	/// Null when the mail carries no prize. When set, it controls the claim button and greys
	/// forward, reply and block.
	/// </summary>
	private MessageDAO.PrizeItems prizeItems;

    public SubEmailInbox()
    {
        this.isCanTrans = true;
    }
	
	#region Trans public var
	public Label subEmailBgBottom;
	public SimpleButton transBtn;
	public SimpleLabel transLabel;
	
	private bool isHaveTrans=false;//是否翻译成功
	private bool isTranIng=false;//是否正在翻译
	
	/// <summary>
	/// Holds subject + "&amp;&amp;&amp;" + body after the first press. The second press splits it
	/// to restore the original text.
	/// </summary>
	private string transBaseStr="";//待翻译的字符串
	private string transLan="";//翻译后的语言
	private bool isCanTrans=true;//是否允许翻译
	
    /// <summary>
    /// True only for invitations (type 1) older than 259200 seconds (3 × 86400). It greys accept
    /// and refuse.
    /// </summary>
    private bool isOutTime=false;

	#endregion
	
	#endregion
	
	#region Override Func
	/// <summary>
	/// The base Init runs first so the shared buttons exist before the claim button and translate
	/// handler are set. The claim button starts hidden.
	/// </summary>
	public override void Init()
	{
		base.Init();
		InitClaimButton();
		inboxObject.Init();
		updateMailTip();

        this.transBtn.OnClick = TransMessgae;
	}
	
	private void InitClaimButton()
	{
		this.btnClaim.txt = KBN.Datas.getArString("EventCenter.ClaimBtn");
		this.btnClaim.changeToBlueNew();
		btnClaim.SetVisible(false);
		btnClaim.OnClick = OnClickClaim;
	}

	private void OnClickClaim(object param)
	{
		ReqClaimRewards();
	}
        
	private void ReqClaimRewards()
	{
		#region Send a request to server
		Hashtable args = new Hashtable();

		args.Add("messageId", g_messageId);
		// The server expects the system-mailbox flag as the string "1" or "0".
		args.Add("isSysbox", g_isSystemUser ? "1" : "0");

		UnityNet.reqWWW("claimMessageRewards.php", args, 
		                OnClaimRewardsSuccess, 
		                OnClaimRewardsFailure);
		#endregion
	}

	/// <summary>
	/// items and itemsCount are parallel arrays. Item i is added with count i before the prize is
	/// marked claimed.
	/// </summary>
	private void OnClaimRewardsSuccess(HashObject ho)
	{
		// Update datas
		for(int i = 0; i < this.prizeItems.items.Length; ++i)
			MyItems.instance().AddItemWithCheckDropGear(prizeItems.items[i], prizeItems.itemsCount[i]);

		// Transition datas from unclaimed to claimed
		SetRewardsClaimed();

		// Change view
		setInboxViewData();
	}


	private void OnClaimRewardsFailure(string errMsg, string errCode)
	{
		// Network failures get a generic localized text. Other codes are turned into text by
		// UnityNet.localError.
		string localError = errCode == UnityNet.NET_ERROR ? 
								KBN.Datas.getArString("Error.Network_error") :
								UnityNet.localError(errCode, errMsg, string.Empty);
		ErrorMgr.instance().PushError(string.Empty, localError);

		// Update network error code
		if(errCode == NetworkErrorCode.ClaimError_AlreadyClaimed.ToString())
		{
			// An "already claimed" reply syncs local state as if the claim had succeeded, so the
			// claim button disappears.
			SetRewardsClaimed();

			setInboxViewData();
		}
	}

	/// <summary>
	/// Both the local prize object and Message's stored copy are marked claimed. Reopening the mail
	/// therefore does not show the claim button again.
	/// </summary>
	private void SetRewardsClaimed()
	{
		this.prizeItems.claimed = true;

		// Update datas, avoid refresh and check data again
		Message.getInstance().ClaimPrize(_Global.INT32(g_messageId), 
		                                 g_isSystemUser);
	}
	#endregion
	
	
	/// <summary>
	/// Draw order sets layering: bottom background, base buttons, mail content, claim button, then
	/// translation controls on top.
	/// </summary>
	public override void DrawItem()
	{
    
		this.subEmailBgBottom.Draw();
		base.DrawItem();
		this.inboxObject.Draw ();
		this.btnClaim.Draw();

		this.transBtn.Draw();
		this.transLabel.Draw();
	}

    public override void OnPop() {
        base.OnPop();
        EmailMenu.getInstance().resetComponentsUnclicked();
    }
	
	public override void Update()
	{
		inboxObject.Update();
	}
	
	#region Trans Function
	/// <summary>
	/// Works as a toggle. isTranIng blocks new presses while a request is pending. The first press
	/// requests a translation; the next press restores the stored original and resets the label.
	/// </summary>
	private void TransMessgae()
	{
		if(!isTranIng)
		{
			isTranIng=true;
			if(!isHaveTrans)
			{
				
			
					transBaseStr=g_header["subject"].Value+"&&&"+inboxObject.GetBodyMessage();
				
				if(transBaseStr!=null&&transBaseStr!="")
					KBN.GoogleTrans.instance().Trans(transBaseStr,TransAfer);
			}else
			{
				if(transBaseStr!=null&&transBaseStr!="")
				{
					// A count of 2 splits only at the first "&&&". For example, "Hi&&&a&&&b" gives
					// "Hi" and "a&&&b". With no separator, both subject and body get the whole
					// string.
					var arr=transBaseStr.Split(new string[]{"&&&"}, 2, StringSplitOptions.None);//我使用的方式
					int componentsCount=arr.Length;
						inboxObject.SetMessageSubject(arr[0]);
					inboxObject.SetBodyMessgae(arr[componentsCount-1]);
				}
						transBaseStr="";
						isHaveTrans=false;
								isTranIng=false;
							transLabel.txt=KBN.Datas.getArString("Chat.Translate_Text1");
				return;
			}
		}
	 
	}
	/// <summary>
	///  译文过来之后的回掉函数，isScuess确定译文是否成功，如果成功则拆分内容再显示，如果失败则保留原文
	/// </summary>
	/// <param name="isScuess"></param>
	/// <param name="la"></param>
	/// <param name="tranInfo"></param>
	private void TransAfer(bool isScuess,string la,string tranInfo)
	{
		if(isScuess)
		{
				
				var arr=tranInfo.Split(new string[]{"&&&"}, 2, StringSplitOptions.None);//我使用的方式
				int componentsCount=arr.Length;
					inboxObject.SetMessageSubject(arr[0]);
					inboxObject.SetBodyMessgae(arr[componentsCount-1]);
			
			isHaveTrans=true;
			// The label shows the language string returned with the translation.
			transLabel.txt=la;
		}
		isTranIng=false;
	}
	#endregion
	
	/// <summary>
	/// 翻译状态初始化
	/// </summary>
	private void RestartTrans()
	{
				// Called on every view reload, so each newly shown message starts untranslated.
				isHaveTrans=false;
			transBaseStr="";
			isTranIng=false;
			transLabel.txt=KBN.Datas.getArString("Chat.Translate_Text1");
	}
	
	protected override void setInboxViewData()
	{
		transLabel.txt=KBN.Datas.getArString("Chat.Translate_Text1");
		// The header is fetched again because nextEmail and preEmail change g_index before this
		// runs.
		g_header = Message.getInstance().getMessageHeader(g_type, g_index);
		g_messageId = g_header["messageId"].Value as string;
		g_userId = _OtheruserId();
		g_isSystemUser = _Global.INT32(g_header["isSys"]) == 1;
		_MessageType = _Global.INT32(g_header["messageType"]);

		string displayName = null;
		// Alliance mails with an alliance name show that name through the Alliance.MessageSender
		// format. Other mails show the header's displayName.
		if (_MessageType == 2/*coming from alliance*/
			&& g_header["allianceName"] != null 
			&& g_header["allianceName"].Value as string != null)
		{ // 例：来之!alliance的系统消息
			displayName = g_header["allianceName"].Value as string;
			string str = KBN.Datas.getArString("Alliance.MessageSender");
			displayName = string.Format(str, displayName);
		}
		else
			displayName = g_header["displayName"].Value as string;

		InitPrizeItemsByMailId(_Global.INT32(this.g_messageId), g_isSystemUser);

		// The date passed on is the header's raw unixTime, and prizeItems may be null.
		Boo.Lang.Hash tempHash = new Boo.Lang.Hash() { 
						{ "type", g_type },
						{ "name", displayName },
						{ "subject", g_header["subject"].Value },
						{ "messageId", g_header["messageId"].Value },
						{ "userId", g_userId },
						{ "date", g_header["unixTime"].Value },
						{ "isSystemUser", g_isSystemUser },
		                { "isSys", g_header["isSys"].Value },
		                { "messageType", g_header["messageType"] },
						{ "prizeItems", prizeItems }
					};
		this.inboxObject.setData(tempHash);
		
        // Age of the message in seconds, from the game's current Unix time minus the header's
        // unixTime.
        double dif =((double)KBN.GameMain.unixtime())-_Global.INT64(g_header["unixTime"].Value);//计算时间差
        this.isOutTime=(this._MessageType==1 && dif>259200);
		// This comes after _MessageType, prizeItems and isOutTime are set, because the button
		// states read all three.
		UpdateButtonState();

		CheckClaimButtonVisibility();
		RestartTrans();
        // Translation is offered only when the game has translation on, the mail is not from the
        // system, and the other party is not the current user.
        transBtn.SetVisible(KBN.GameMain.singleton.IsTrans() && isCanTrans && !g_isSystemUser && KBN.GameMain.singleton.getUserId()!=this._OtheruserId());
        transLabel.SetVisible(KBN.GameMain.singleton.IsTrans() && isCanTrans && !g_isSystemUser && KBN.GameMain.singleton.getUserId()!=this._OtheruserId());
        
	}

	/// <summary>
	/// The claim button shows only for a prize that is neither claimed nor expired. While it shows,
	/// forward, reply, delete and block are hidden.
	/// </summary>
	private void CheckClaimButtonVisibility()
	{
		bool visible = prizeItems != null && !prizeItems.claimed && !prizeItems.HasExpired;
		
		this.btnClaim.SetVisible(visible);
		if(this.btnFwd != null) this.btnFwd.SetVisible(!visible);
		if(this.btnReply != null) this.btnReply.SetVisible(!visible);
		if(this.btnDelete != null) this.btnDelete.SetVisible(!visible);
		if(this.btnBlock != null) this.btnBlock.SetVisible(!visible);
	}

	private void InitPrizeItemsByMailId(int mailId, bool isSys)
	{
		this.prizeItems = null;

		this.prizeItems = Message.getInstance().GetPrizeInMail(mailId, isSys);
	}
	
	public override void OnPush(object param)
	{
		
		base.OnPush(param);
		setInboxViewData();
	}

	/// <summary>
	/// The base class moves g_index first, then the view is filled from the new header.
	/// </summary>
	protected override void nextEmail()
	{
		base.nextEmail();
		setInboxViewData();
	}

	protected override void preEmail()
	{
		base.preEmail();
		setInboxViewData();
	}

	/// <summary>
	/// Reports cannot be deleted here. Both inbox types delete through DeleteMessageInbox with the
	/// system flag; any other type deletes through DeleteMessageOutbox.
	/// </summary>
	protected override void handleDelete()
	{	
		if (g_type == EmailMenu.REPORT_TYPE)
			return;
		else
		{
			bool isSys = _Global.INT32(g_header["isSys"]) == 1;
			if (g_type == EmailMenu.INBOX_TYPE
		        || g_type == EmailMenu.INBOX_TYPE2)
				Message.getInstance().DeleteMessageInbox(_Global.INT32(g_header["messageId"].Value), isSys, successDeleteFunc);
			else
				Message.getInstance().DeleteMessageOutbox(_Global.INT32(g_header["messageId"].Value), successDeleteFunc);
		} 
	}


	/// <summary>
	/// Closes the view, refreshes the list and broadcasts "DeleteFuncAction" with the deleted
	/// header.
	/// </summary>
	void successDeleteFunc()
	{
		EmailMenu.getInstance().PopSubMenu();
		EmailMenu.getInstance().successDeleteMesInboxNew();
		MenuMgr.getInstance().sendNotification("DeleteFuncAction", g_header);
	}

	/// <summary>
	/// Passed to DoAccept, so an accepted invitation is deleted afterwards.
	/// </summary>
	void okcallback()
	{
		handleDelete();
	}
	
	protected override void RealAccept() {
		Alliance.getInstance().DoAccept(g_userId, _Global.INT32(g_header["fromAllianceId"]), okcallback);
	}
	
	private void ShowAssign()
	{
		MenuMgr.getInstance().PushMenu("AssignLeaderMenu",null);
	}

	/// <summary>
	/// Confirming opens AssignLeaderMenu, where a new leader must be picked before leaving.
	/// </summary>
	protected override void ComfirmAssignLeader()
	{
		ConfirmDialog con = MenuMgr.getInstance().getConfirmDialog();
		{
			con.setLayout(600, 540);
			con.setTitleY(60);

			con.setContentRect(70, 140, 0, 260);
			con.setButtonText(KBN.Datas.getArString("AllianceInfo.Resign"), KBN.Datas.getArString("Common.Cancel"));
		}

		MenuMgr.getInstance().PushConfirmDialog(
			KBN.Datas.getArString("AllianceInfo.ResignDescription"),
			KBN.Datas.getArString("AllianceInfo.LeaveAlliance"),
			ShowAssign
		);
	}

	/// <summary>
	/// Ignores system mails, a missing sender and the tvuid() user. An invite from the player's own
	/// alliance, or with alliance id 0, is just deleted. With no level for building type 8, an
	/// error is shown. A chancellor of an alliance with more than one member must assign a leader
	/// first. If alliance info is not loaded yet, it is requested and this method runs again as the
	/// callback. A player already in an alliance must confirm before RealAccept.
	/// </summary>
	protected override void OnAccept()
	{
		if(g_isSystemUser) return;
		if(g_userId == 0) return;
		if(g_userId == Datas.instance().tvuid()) return;
		int fromId = _Global.INT32(g_header["fromAllianceId"]);
		if(fromId == Alliance.getInstance().MyAllianceId() || fromId == 0)
		{
			handleDelete();
			return;
		}
		int level = Building.instance().getMaxLevelForType(8);
		if(level == 0) 
		{
			ErrorMgr.instance().PushError(string.Empty, KBN.Datas.getArString("Alliance.BuildAnEmbassy"));
			return;
		}
		if(Alliance.getInstance().IsChancellor())
		{
			if (Alliance.getInstance().hasGetAllianceInfo)
			{
				if(Alliance.getInstance().myAlliance != null && Alliance.getInstance().myAlliance.membersCount > 1){
					ComfirmAssignLeader();
					return;
				}
			}
			else
			{
				Alliance.getInstance().reqAllianceInfo(OnAccept);
				return;
			}
		}

		if(Alliance.getInstance().MyAllianceId() != 0){
			ConfirmDialog con = MenuMgr.getInstance().getConfirmDialog();
			{
				con.setLayout(600, 380);
				con.setTitleY(60);
				con.setContentRect(70, 140, 0, 100);
				con.setButtonText(KBN.Datas.getArString("Common.Yes"), KBN.Datas.getArString("Common.No"));
			}
			
			MenuMgr.getInstance().PushConfirmDialog(
			KBN.Datas.getArString("Alliance.AlreadyInAlliance"),
			string.Empty,
			() => {
				MenuMgr.getInstance().PopMenu(string.Empty);
				RealAccept();
			});
		}else
			RealAccept();
	}
	/// <summary>
	/// Uses the same guards as OnAccept. A real refusal calls DoRefuse and then deletes the
	/// invitation right away, without waiting for a callback.
	/// </summary>
	protected override void OnRefuse()
	{
		if(g_isSystemUser) return;
		if(g_userId == 0) return;
		if(g_userId == Datas.instance().tvuid()) return;
		int fromId = _Global.INT32(g_header["fromAllianceId"]);
		if(_Global.INT32(g_header["fromAllianceId"]) == Alliance.getInstance().MyAllianceId() || fromId == 0)
		{
			handleDelete();
			return;
		}
		Alliance.getInstance().DoRefuse(g_userId, _Global.INT32(g_header["fromAllianceId"]));
		handleDelete();
	}

	protected override void handleReplyBtn()
	{
        // System mails cannot be replied to; an error is shown instead.
        if (g_isSystemUser)
            ErrorMgr.instance().PushError(string.Empty, KBN.Datas.getArString("MessagesModal.ActionNotAllowed"));
        else
            base.handleReplyBtn();
	}
	
	protected override void handleBlock()
	{
		 if (g_isSystemUser)         
             ErrorMgr.instance().PushError(string.Empty, KBN.Datas.getArString("MessagesModal.ActionNotAllowed"));
        else
       		base.handleBlock();
	}


    protected override string GetDetailContent()
    {
        return inboxObject.Content;
    }

    /// <summary>
    /// The name is left empty so the player picks a recipient. The subject gets the forward prefix,
    /// and the body is the forwarded-message text followed by the mail content.
    /// </summary>
    protected override void Forward()
    {
        string bodyMessage = KBN.Datas.getArString("MessagesModal.ForwardedMessage") + GetDetailContent();
        string name = KBN.Datas.getArString("MessagesModal.FWD") + ":";
        Hashtable paramHash =new Hashtable { { "name", string.Empty }, { "subject", name + g_header["subject"].Value }, { "messageBody", bodyMessage }};
        EmailMenu.getInstance().clickCompose(paramHash);

    }
    
    /// <summary>
    /// Both inbox types use fromUserId, the sent list uses toUserId, and any other type or missing
    /// field gives 0.
    /// </summary>
    private int _OtheruserId()
    {
    	int userId=0;
    	
        if (g_type == EmailMenu.INBOX_TYPE) {
            if (g_header["fromUserId"] != null)
                userId = _Global.INT32(g_header["fromUserId"].Value);
            
        } else if (g_type == EmailMenu.INBOX_TYPE2) {
            if (g_header["fromUserId"] != null) 
                userId = _Global.INT32(g_header["fromUserId"].Value);
             
        } else if (g_type == EmailMenu.SENT_TYPE) {
            if (g_header["toUserId"] != null)
                userId = _Global.INT32(g_header["toUserId"].Value);
        } else
            userId = 0;
        return userId;
    }



    protected override void UpdateButtonState()
    {
        // The base call runs first, so the greying below overrides the blue state it may have set
        // on accept and refuse.
        base.UpdateButtonState();

        UpdateReplyAndBlockButtonState();

        UpdateFwdButtonState();
    }

    private void UpdateReplyAndBlockButtonState() {
        // Alliance mails, system mails and mails with a prize get grey reply and block buttons.
        if (_MessageType == 2/*coming from alliance*/ || g_isSystemUser || this.prizeItems != null) {
            btnReply.changeToGreyNew();
            btnBlock.changeToGreyNew();
        } else {
            btnReply.changeToBlueNew();
            btnBlock.changeToBlueNew();
        }

        if (this.isOutTime) {
            this.btnAccept.changeToGreyNew();
            this.btnRefuse.changeToGreyNew();
        }
    }

    private void UpdateFwdButtonState()
    {
        // Mails carrying a prize cannot be forwarded, so the forward button is greyed.
        if(this.prizeItems != null)
            btnFwd.changeToGreyNew();
        else
            btnFwd.changeToBlueNew();
    }

    private void updateMailTip()
    {
        // The mail tip shows only when the server's mailTips equals 1. Any other value or a failed
        // request clears it.
        UnityNet.reqLoadingTips((result) => {
                    if (_Global.INT32(result["mailTips"]) == 1) {
                    inboxObject.SetMailTip(KBN.Datas.getArString("Mail.Tips")); }
                    else {
                        inboxObject.SetMailTip(string.Empty);
                    }

                },
                                  (msg, code) => {
                                      inboxObject.SetMailTip(string.Empty);
                                  }
                                 );
    }
}
