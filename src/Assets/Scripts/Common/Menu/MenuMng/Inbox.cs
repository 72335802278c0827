/*
 * Shows one mail message inside the mail menu. setData fills the header from a Hashtable, works
 * out the mailbox name and asks Message to load the body; resultFunc then receives it and lays out
 * the body, then either an action button or a link, then any reward items, and finally the tip
 * banner. State set in setData, such as _MessageType, prizeItems and isSystemUser, is read later
 * by that callback and by the click handlers. Clicking the sender name fetches that user's general
 * info and opens a profile menu, using the seed loaded in setData to label alliance relations.
 */
using KBN;
using Boo.Lang;
using Boo.Lang.Runtime;
using System.Collections;
using UnityEngine;

[System.Serializable]
public class InboxObj: UIObject {

	public Label labelDate;
	public Label iconEnvelope;
	public Button userName;
	public Label messageToOrFrom;
	public Label messageSubject;
	public Label messageBody;
	public Label divideline1;
	public Button actionBtn;

	public Linker linker;

	[SerializeField]
	private ScrollView scrollView;
	public ComposedUIObj messageComponent;
	public ComposedUIObj titleComponent;

	public SimpleLabel mailTipBg;
	public SimpleLabel mailTipIcon;
	public SimpleLabel mailTip;
	
    /// <summary>
    /// Compared against EmailMenu.INBOX_TYPE and INBOX_TYPE2 to pick the From/To label and the
    /// mailbox name.
    /// </summary>
    private string g_name;
    private int g_type;    
    private string g_subject;	
	/// <summary>
	/// Raw messageType from the hash, matched against the MessageType constants below.
	/// </summary>
	private int _MessageType;
	/// <summary>
	/// Zero when the hash has no usable userId, which also marks the sender as a system user.
	/// </summary>
	private int g_userId;
	private HashObject seed;
	private bool isSystemUser;
	/// <summary>
	/// Last body text received in resultFunc and exposed through Content.
	/// </summary>
	private string content = string.Empty;
	private MessageDAO.PrizeItems prizeItems;
	private const string UnknownContent = "---";

	private const int MessageTypeAllianceInvitation = 1;
	private const int MessageTypeJoinRequestForward = 3;
	private const int MessageTypeGroup = 4;
	/// <summary>
	/// Scroll view height when the tip banner is hidden; a visible banner subtracts its own
	/// background height from this.
	/// </summary>
	private const float ScrollViewFullHeight = 701;

	[SerializeField]
	private Label rewardsSplitLine;
	[SerializeField]
	private Label rewardsStatusLabel;
	[SerializeField]
	private Label rewardsHeaderLabel;
	[SerializeField]
	private NewSubItemPair rewardsItemPairTemplate;

	/// <summary>
	/// Stored by SetMailTip but applied to the labels only in UpdateMailTip, once the body has
	/// arrived.
	/// </summary>
	private string cachedTipMessage = string.Empty;
	private string urlPrefix = "url:";

	/// <summary>
	/// Rebuilds the reward area from scratch on every call, and leaves it empty when the mail has
	/// no prizes.
	/// </summary>
	private void AddRewardsToScrollView()
	{
		scrollView.clearUIObject();
		if (prizeItems == null)
			return;
		scrollView.addUIObject(rewardsSplitLine);
		// Claimed wins over expired when both are true; the status label is added only in those
		// two cases.
		if (prizeItems.claimed)
			rewardsStatusLabel.txt = Datas.getArString("MessageReward.Claimed");
		else if (prizeItems.HasExpired)
			rewardsStatusLabel.txt = Datas.getArString("MessageReward.Expired");
		bool showStatus = prizeItems.claimed || prizeItems.HasExpired;
		if (showStatus)
			scrollView.addUIObject(rewardsStatusLabel);
		rewardsHeaderLabel.txt = Datas.getArString("MessageReward.RewardTitle");
		scrollView.addUIObject(rewardsHeaderLabel);
		// Items go two per row, so 5 items give rows (0,1), (2,3) and (4, empty right slot).
		for (var i = 0; i < prizeItems.items.Length; i += 2)
		{
			var pairItem = Instantiate(rewardsItemPairTemplate) as NewSubItemPair;
			var leftItem = new InventoryInfo();
			leftItem.id = prizeItems.items[i];
			leftItem.quant = prizeItems.itemsCount[i];
			InventoryInfo rightItem = null;
			if (i + 1 < prizeItems.items.Length)
			{
				rightItem = new InventoryInfo();
				rightItem.id = prizeItems.items[i + 1];
				rightItem.quant = prizeItems.itemsCount[i + 1];
			}
			// ShouldCover is the inverse of showStatus, so claimed or expired rewards are drawn
			// without the cover.
			pairItem.SetData(new Hash { { "InventoryInfo", leftItem }, { "ShouldCover", !showStatus } },
				rightItem == null ? null : new Hash { { "InventoryInfo", rightItem }, { "ShouldCover", !showStatus } });
			scrollView.addUIObject(pairItem);
		}
	}

	public override void Init()
	{
		divideline1.Init();
		labelDate.Init();
		iconEnvelope.Init();
		userName.Init();
        scrollView.Init();
		messageToOrFrom.Init();
		messageSubject.Init();
		messageBody.Init();
		// Caps the body label at 2000 characters.
		messageBody.maxChar = 2000;
		content = string.Empty;
		
		iconEnvelope.setBackground("fuction_icon_Mail2_big", TextureType.DECORATION);
		mailTipIcon.setBackground("quest_point", TextureType.DECORATION);
		mailTipBg.setBackground("square_black2", TextureType.DECORATION);
		divideline1.setBackground("mail_Split-line", TextureType.DECORATION);
		rewardsSplitLine.setBackground("mail_Split-line", TextureType.DECORATION);
		// Clears any tip left over from earlier use.
		SetMailTip(string.Empty);
	}

	public override int Draw()
	{
		// The scroll view and tip are drawn inside this group, so their rects are relative to
		// rect; the tip is drawn last and so sits on top.
		GUI.BeginGroup(rect);
		scrollView.Draw();
		DrawMailTip();
		GUI.EndGroup ();
		return -1;
	}

	private void DrawMailTip()
	{
		if (prizeItems != null)		// only show the mail tip for non-reward mail
			return;

		mailTipBg.Draw();
		mailTipIcon.Draw();
		mailTip.Draw();
	}

	public override void Update()
	{
		scrollView.Update();
	}
    
    private void handleProfile()
    {
		// System senders have no profile to open; their name button is disabled as well.
		if (isSystemUser)
			return;
		// The request completes asynchronously and passes its result to successGetUserInfor.
		Alliance.getInstance().reqGetUserGeneralInfo(g_userId, successGetUserInfor);
    }	
	
	/// <summary>
	/// Copies the parsed fields into a UserDetailInfo tagged as viewed from mail; userId and
	/// allianceId are read straight from the raw data rather than from the parsed result.
	/// </summary>
	private void successGetUserInfor(GeneralUserInfoVO _data)
	{
		TileInfoPopUp.DetailInfo _detailInfo = parseDataToDetailInfo(_data.rawData);
		
		UserDetailInfo data =new UserDetailInfo();		
		data.userId = _Global.ToString(_data.rawData["userId"]);
		data.userName = _detailInfo.userName;
		data.userLevel = _detailInfo.userLevel;
		data.avatar = _detailInfo.avatar;
		data.badge = _detailInfo.badge;
		data.might = _detailInfo.might;
		data.allianceName = _detailInfo.allianceName;
		data.allianceDip = _detailInfo.allianceDip;
		data.desc = _detailInfo.desc;
		data.allianceEmblem = _data.allianceEmblem;		
		data.allianceId = _Global.ToString(_data.rawData["allianceId"]);
		data.viewFrom = UserDetailInfo.ViewFromMail;
		
		MenuMgr.getInstance().PushMenu("PlayerProfile", data, "trans_zoomComp");
	}
	
	/// <summary>
	/// Missing name, might or title become "---", a missing portrait becomes "1001", and a missing
	/// badge leaves the field unset.
	/// </summary>
	private TileInfoPopUp.DetailInfo parseDataToDetailInfo(HashObject _data)
	{
		TileInfoPopUp.DetailInfo _detailInfo = new TileInfoPopUp.DetailInfo();
		// userId + name
		_detailInfo.tileUserId = (_data["userId"].Value as string);
		
		if(null != _data["name"])
			_detailInfo.userName = _data["name"].Value as string;
		else 
			_detailInfo.userName = UnknownContent;

		if(null != _data["might"])
			_detailInfo.might = _data["might"].Value + string.Empty;
		else
			_detailInfo.might = UnknownContent;

		if(null != _data["title"])
			_detailInfo.userLevel = _data["title"].Value + string.Empty;
		else
			_detailInfo.userLevel = UnknownContent;

		// Alliance name and relation are filled only when allianceId is present and non-zero.
		if(null != _data["allianceId"] && _Global.INT32(_data["allianceId"]) != 0)
		{
			// allianceName + allianceId
			_detailInfo.allianceName = _data["allianceName"].Value as string;
			_detailInfo.allianceDip = allianceDiplomacy(_Global.INT32(_data["allianceId"]));
		}
		else
		{
			_detailInfo.allianceName = UnknownContent;
			_detailInfo.allianceDip = UnknownContent;
		}		
		//portraitname = avatar		
		if(null != _data["portraitname"])
			_detailInfo.avatar =_data["portraitname"].Value as string;
		else			
			_detailInfo.avatar = "1001";
		//badge
		if(null != _data["badge"])
			_detailInfo.badge = _data["badge"].Value as string;
		return _detailInfo;
	}
	
	/// <summary>
	/// Starts as neutral, then checks the seed's own allianceId and the four relation lists in
	/// turn; a later list overwrites an earlier match, so an id listed as both friendly and hostile
	/// ends as hostile.
	/// </summary>
	private string allianceDiplomacy(int allianceId)
	{
		string _dipStatusString = Datas.getArString("Alliance.relationNeutral");
		if(0 != allianceId && null != seed["allianceDiplomacies"] && null != seed["allianceDiplomacies"]["allianceId"])
		{
			if(allianceId == _Global.INT32(seed["allianceDiplomacies"]["allianceId"]))
				_dipStatusString = Datas.getArString("Alliance.relationFriendly");
			else
			{
				// Each break leaves only its own loop, so the following lists are still scanned.
				foreach(var i in _Global.GetObjectValues(seed["allianceDiplomacies"]["friendly"]))
				{
					if(allianceId == _Global.INT32((i as HashObject)["allianceId"]))
					{
						_dipStatusString = Datas.getArString("Alliance.relationFriendly");
						break;
					}
				}
				foreach(var i in _Global.GetObjectValues(seed["allianceDiplomacies"]["hostile"]))
				{
					if(allianceId == _Global.INT32((i as HashObject)["allianceId"]))
					{
						_dipStatusString = Datas.getArString("Alliance.relationHostile");
						break;
					}
				}
				foreach(var i in _Global.GetObjectValues(seed["allianceDiplomacies"]["friendlyToThem"]))
				{
					if(allianceId == _Global.INT32((i as HashObject)["allianceId"]))
					{
						_dipStatusString = Datas.getArString("Alliance.statusPending");
						break;
					}
				}
				foreach(var i in _Global.GetObjectValues(seed["allianceDiplomacies"]["friendlyToYou"]))
				{
					if(allianceId == _Global.INT32((i as HashObject)["allianceId"]))
					{
						_dipStatusString = Datas.getArString("Alliance.statusPending");
						break;
					}
				}			
			}
		}
		return _dipStatusString;
	}

	public override void setData(object _data)
	{
		// Clears the previous message's body, button and link before the new body is added in
		// resultFunc.
		messageComponent.clearUIObject();
		seed = GameMain.instance().getSeed();
		var hash = _data as Hashtable;		
		g_type=_Global.INT32(hash["type"]);
		g_name=hash["name"] as string;
		g_subject=hash["subject"] as string;
		var boxType = string.Empty;
		_MessageType = (_Global.INT32(hash["messageType"]));
		 
		if(_MessageType == MessageTypeAllianceInvitation)
		{
			iconEnvelope.mystyle.normal.background = TextureMgr.instance().LoadTexture("Invitations_icon", TextureType.DECORATION);
			actionBtn.txt = Datas.getArString("Alliance.InviteSettings");
		}
		else
		{
			iconEnvelope.mystyle.normal.background = TextureMgr.instance().LoadTexture("fuction_icon_Mail2_big", TextureType.DECORATION);
			actionBtn.txt = Datas.getArString("Common.ClickToAction");
		}
		
		if (RuntimeServices.ToBool(hash["userId"]))
			g_userId = _Global.INT32 (hash ["userId"]);
		else
			g_userId = 0;

		isSystemUser = RuntimeServices.ToBool(hash["isSystemUser"]) || g_userId == 0;

		// INBOX_TYPE maps to inbox and INBOX_TYPE2 to sysInbox, both labelled From; any other type
		// is treated as outbox and labelled To.
		if (g_type == EmailMenu.INBOX_TYPE) {
			messageToOrFrom.txt = Datas.getArString ("Common.From") + ":  ";
			boxType = MessageCacheType.inbox.ToString ();
		} else if (g_type == EmailMenu.INBOX_TYPE2) {
			messageToOrFrom.txt = Datas.getArString ("Common.From") + ":  ";
			boxType = MessageCacheType.sysInbox.ToString ();
		} else {
			messageToOrFrom.txt = Datas.getArString ("Common.To") + ":  ";
			boxType = MessageCacheType.outbox.ToString ();
		}

		labelDate.txt = _Global.DateTime(_Global.INT64(hash ["date"]));
		messageSubject.txt = g_subject;
		// The body stays blank until resultFunc receives the loaded text.
		messageBody.txt = string.Empty;
		
		// Must run after isSystemUser is set, because it styles and enables the name from that
		// flag.
		InitUserName();

		// Set before the view request, because resultFunc reads prizeItems to build rewards and
		// hide the tip.
		prizeItems = hash["prizeItems"] as MessageDAO.PrizeItems;
		var messageId = _Global.INT32(hash["messageId"]);
		scrollView.MoveToTop();
		// The lambda captures boxType so that resultFunc can decide on the action button;
		// hash["isSys"] must hold a boxed bool for the cast to succeed.
		Message.getInstance().view(boxType, messageId, paramData => resultFunc(boxType, paramData), (bool)hash["isSys"]);
	}
	
	public override void SetMessageSubject(string subject)
	{
		messageSubject.txt = subject;
	}
	
	private void InitUserName()
	{
		userName.txt = g_name;
		if(isSystemUser)
		{
			userName.SetNormalTxtColor(FontColor.Orange);
			userName.SetDisabled(true);
		}
		else
		{
			userName.SetNormalTxtColor(FontColor.DarkGreen_Dark);
			userName.SetDisabled(false);
		}
		userName.OnClick = handleProfile;
	}

	public override void SetMailTip(string message) { cachedTipMessage = message; }

	/// <summary>
	/// True only when isInvitation is 0 and the mail is either a group message, an alliance
	/// invitation, or a forwarded join request seen in an inbox by a player whose officer type is
	/// above 0.
	/// </summary>
	bool priv_isNeedShowActionBtn(string boxType , HashObject mailDat)
	{
		return (
			(_Global.INT32(mailDat["isInvitation"]) == 0) &&
			((MessageTypeGroup == _MessageType)||
			(MessageTypeAllianceInvitation == _MessageType)||
			((MessageTypeJoinRequestForward == _MessageType)
			    &&
			 (MessageCacheType.inbox.ToString() == boxType || MessageCacheType.sysInbox.ToString() == boxType)
			 	&& 
			 (0 < Alliance.getInstance().MyOfficerType())))
			);
	}

	public override string GetBodyMessage() { return messageBody.txt; }

	public override void SetBodyMessgae(string bodyM) { messageBody.txt = bodyM;}

    /// <summary>
    /// Sizes the body to its measured height, then places either the action button or a link below
    /// it, never both, and sets the component height to the bottom of the last element added.
    /// </summary>
    void resultFunc(string boxType, HashObject _data)
    {
		messageBody.SetFont();
		messageBody.txt = _data["messageBody"].Value as string;			
		content = _data["messageBody"].Value as string;
		// CalcHeight wraps the text at the body's current width, so a wider rect gives a shorter
		// height.
		int height = (int)messageBody.mystyle.CalcHeight(new GUIContent(_data["messageBody"].Value as string), messageBody.rect.width);
		messageBody.rect.height = height;
        messageComponent.addUIObject(messageBody);
        messageComponent.rect.height = height;
		if(priv_isNeedShowActionBtn(boxType , _data))
		{
			Vector2 _v = actionBtn.mystyle.CalcSize(new GUIContent(actionBtn.txt));
			// Pads the measured text size, so a 100x20 caption gives a 130x70 button placed
			// directly under the body.
			actionBtn.rect = new Rect(messageBody.rect.x, messageBody.rect.y+height, _v.x + 30, _v.y + 50);
			messageComponent.addUIObject(actionBtn);
			messageComponent.rect.height = actionBtn.rect.y + actionBtn.rect.height;
			actionBtn.OnClick = handleClickAction;
		}
		else 
		{
			// A link is added only when destination exists and is not an empty string; it sits 30
			// pixels below the body.
			if(null != _data["destination"] && !Equals(_data["destination"].Value, string.Empty))
			{
				string destination = _data["destination"].Value as string;
				LinkUI(destination, _data["displayTxt"].Value as string);
				linker.rect = new Rect(messageBody.rect.x, messageBody.rect.y + height +30, linker.rect.width, linker.rect.height);
				messageComponent.addUIObject(linker);
				messageComponent.rect.height = linker.rect.y + linker.rect.height;
			}
		}
		
		AddRewardsToScrollView();
		UpdateMailTip();
        // Runs last, after rewards and the tip have changed the scroll view's contents and height.
        scrollView.AutoLayout();
    }
	
	/// <summary>
	/// The tip is shown only for non-reward mail with a non-empty cached message.
	/// </summary>
	private void UpdateMailTip() { SetMailTipVisible(!string.IsNullOrEmpty(cachedTipMessage) && prizeItems == null); }

	private void SetMailTipVisible(bool visible)
	{
		mailTipBg.SetVisible(visible);
		mailTipIcon.SetVisible(visible);
		mailTip.SetVisible(visible);
		if (visible)
		{
			mailTip.txt = cachedTipMessage;
			// For example, a 60-pixel tip background leaves the scroll view 641 pixels tall.
			scrollView.rect.height = ScrollViewFullHeight - mailTipBg.rect.height;
		}
		else
			scrollView.rect.height = ScrollViewFullHeight;
	}

	void LinkUI(string destination, string displayTxt)
	{
	    // "url:" destinations become URL links with the prefix removed, so "url:abc" opens "abc";
	    // any other destination is passed unchanged to an inner link.
	    if (destination.StartsWith(urlPrefix))
	    {
	        destination = destination.Substring(urlPrefix.Length);
			linker.setUrlLinker(displayTxt, destination);
	        return;
	    }
		linker.setInnerLinker(displayTxt, destination);
	}

    /// <summary>
    /// Returns the body from the most recent resultFunc; it is reset only by Init.
    /// </summary>
    public override string Content
    {
        get { return content; }
    }

    private void OpenPlayerSetting()
    {
        MenuAccessor.OpenPlayerSetting(null);
    }

	/// <summary>
	/// Alliance invitations open UserSettingMenu on its first bar; every other action opens the
	/// alliance menu.
	/// </summary>
	private void handleClickAction()
	{
		if(_MessageType == MessageTypeAllianceInvitation)
		{
            Hash quene = new Hash() {{"barIndex", 0}
		    };
            MenuMgr.getInstance().PushMenu("UserSettingMenu", quene);
		}
		else 
		{
			MenuMgr.getInstance().MainChrom.openAlliance(null);
		}
	}
}
