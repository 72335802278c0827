/*
 * Renders one chat row as a speech balloon: an optional time separator, an avatar with rank corner
 * and alliance emblem, a name line, the message, and help, profile, translate and copy buttons.
 * SetRowData reads a Hashtable of chat fields and resets widgets to defaults. A switch on the
 * "type" key then restyles the row and wires button callbacks, and layout runs last to compute
 * every rect from the layout fields and the measured text. DrawItem only paints what layout
 * placed, so changes to text, visibility or the separator need another layout call, either
 * directly or through the relayout flag read in Update. Balloon clicks open a shared battle report
 * or move the map to coordinates found in the message, and help clicks send requests whose
 * callbacks gray out the help button.
 */
using UnityEngine;
using System.Collections;
using KBN;
using System;

[System.Serializable]
public class MessageBalloon : ListItem 
{
	public  SimpleLabel 		leftLine; 								// line at left of time separator
	public  SimpleLabel 		rightLine;								// line at right of time separator
	public  SimpleLabel 		time;									// time label
	public SimpleLabel 			avatar;									// avatar texture
	public SimpleLabel 			corner;									// correct icon
	public AllianceEmblem 		alliEmblem;								// alliance emblem
	public SimpleLabel 			balloon;								// balloon texture
	public SimpleButton			balloonCopy; //copy content 
	public SimpleButton 		transBtn;								// trans botton
	public SimpleLabel 			transLabel;
	public SimpleLabel 			badge;									// badge
	public SimpleLabel 			username;								// username
	public SimpleLabel 			whisper;								// whisper
	public SimpleLabel 			alliance;								// alliance
	public SimpleLabel          allianceLeagueIcon;  //alliance league icon
	public SimpleLabel 			message;								// message text
	public SimpleButton 		btnHelp;								// fInitiate / hConfirm button
	public SimpleButton 		btnInfo;								// player profile
	public SimpleLabel 			item;		// award item reward (reserve)
	// layout rect and margin
	public int 			totalWidth 			= 0;

	/// <summary>
	/// Lower bound for the balloon frame height in layout, so even a one-word message gets a
	/// balloon at least this tall.
	/// </summary>
	public int 			minHeight 			= 0;
	public Rect 		avatarRect;
	/// <summary>
	/// x and width are the two horizontal paddings, which layout swaps between left and right
	/// depending on isMe. y offsets the info line and badge. height is added to the measured
	/// message height, less 13, to size the frame.
	/// </summary>
	public Rect 		balloonPadding;
	/// <summary>
	/// Added to the balloon height only while showInfoLine is true, and only matters for the
	/// minimum height needed by an award item.
	/// </summary>
	public int 			infoLineHeight;
	public Rect 		badgeRect;
	/// <summary>
	/// x shifts the username right of the message's left edge, and y is added to the balloon top
	/// together with balloonPadding.y and a fixed -38.
	/// </summary>
	public Vector2 		usernameMargin;
	public Vector2 	    allianceMargin;
	/// <summary>
	/// x and width are taken out of the message width while the help button is visible. width also
	/// sets the button's gap from the balloon's inner right edge, and y offsets it below the
	/// message top.
	/// </summary>
	public Rect 		btnHelpMargin;
	/// <summary>
	/// width and height size the rank icon, and x and y offset it from the avatar's bottom-right
	/// corner. For own messages x also widens the row.
	/// </summary>
	public Rect 		cornerRect;
	public Rect 		emblemRect;
	/// <summary>
	/// Size of the award item icon. Its width plus the itemMargin x and width are taken from the
	/// message space while the item shows.
	/// </summary>
	public Rect 		itemRect;
	/// <summary>
	/// x and width reserve horizontal room for the item, y offsets it from the message top, and
	/// height adds to the minimum frame height.
	/// </summary>
	public Rect 		itemMargin;
	/// <summary>
	/// Only width and height are read, as the league icon size.
	/// </summary>
	public Rect 		leaugeMargin;

	/// <summary>
	/// Added above and below the time label, so the separator block's height is label height plus
	/// twice this.
	/// </summary>
	public int 			separatorMargin;
	/// <summary>
	/// Thickness of the two separator lines. It is compared with the label height to decide which
	/// of them is centred on the other.
	/// </summary>
	public int 			separatorThin;
	/// <summary>
	/// Kept between the username and the alliance text when layout measures whether the info line
	/// fits.
	/// </summary>
	public int 			minAllianceGap;				// gap between username and alliance
	/// <summary>
	/// Floor for a clipped alliance name. Once the name would fall below it, layout pins it here
	/// and clips the username instead.
	/// </summary>
	public int 			minAllianceWidth;
	/// <summary>
	/// Extra width added to the whisper label only for own whispers, where the label sits before
	/// the recipient name.
	/// </summary>
	public int 			whisperTo_Gap;				// gap between whisper to and username

	/// <summary>
	/// Taken from data "isMe" when present, otherwise from selfId == senderId. It mirrors the
	/// layout and hides the profile and translate buttons.
	/// </summary>
	private bool 				isMe 			= false;
	/// <summary>
	/// Controls both drawing and reserving height for the badge, username, whisper, alliance and
	/// league row. one2one chat turns it off.
	/// </summary>
	private bool 				showInfoLine 	= false;
	/// <summary>
	/// Persists across SetRowData calls. It is changed only by SetTimeSeparatorVisible and is
	/// cleared when new data has no time.
	/// </summary>
	private bool 				showSeparator 	= false;
	private string 				chatType;												// type
	private string 				sender;													// username
	private string 				msg;													// message
	private Hashtable 			helpInfo;												// help information data
	private int 				senderId;												// sender's user id
	private int 				selfId;													// user's id
	private int 				allianceId;												// alliance id
	private string 				allianceName;											// alliance name
	private int 				allianceLeague;											// alliance league
	/// <summary>
	/// -1 means no time. Such a row can never show the separator.
	/// </summary>
	private long 				timeStamp 		= -1;									// displayed time in time separator
	/// <summary>
	/// Set only for one2one rows, and it selects which view source the player profile opens with.
	/// </summary>
	private bool 				isPrivateChat 	= false;
	/// <summary>
	/// From data "ava" == 1, and it blocks opening the player profile.
	/// </summary>
	private bool 				isAva 			= false;

	private string 				transLan;
	/// <summary>
	/// Read only in Update, where it is one of the conditions for showing the translate button and
	/// label.
	/// </summary>
	private bool 				isCanTrans 		= true;
	//留言分享战报ui prefeb
	public ReportShareItem rSPrefab;
	private bool 				isReportShare; //是否是服务分享战报
	/// <summary>
	/// Fourth colon field of a shared-report message, used to fetch the report when the balloon is
	/// clicked.
	/// </summary>
	private int 				reportId;  //战报ID
	private bool 				isAvaReportShare; //是否是跨服分享战报
	/// <summary>
	/// Fifth colon field of a cross-server shared report, read only when the message has at least
	/// six fields.
	/// </summary>
	private int 				serverId; //战报serID
	/// <summary>
	/// Sixth colon field, read together with serverId.
	/// </summary>
	private int 				eventId;  //战报的主事件id
	/// <summary>
	/// Instantiated from rSPrefab the first time a shared report arrives and then kept for later
	/// rows. layout and DrawItem use it only while a share flag is set.
	/// </summary>
	private ReportShareItem 	reportShareItem;
	/// <summary>
	/// Filled field by field in helpMarchAccelerate, completed with marchEndTime in okFunc, and
	/// then handed to SpeedUpMenu4MarchHelp.
	/// </summary>
	private HashObject 			marchData = new HashObject();
	/// <summary>
	/// Set by _Global.GetPositionFromString together with march_x and march_y. When true, a balloon
	/// click moves the map and the translate button stays hidden.
	/// </summary>
	private bool 				isMatch; //是否是meng行军

	/// <summary>
	/// Map coordinates passed to GameMain.gotoMap by GoToMap.
	/// </summary>
	private int 				march_x;
	private int 				march_y;

	//翻译信息数据
	private bool 				isHaveTrans; //是否测翻译过
	/// <summary>
	/// Set when a translate click starts and cleared by the callback or by the restore branch, so
	/// repeated clicks are ignored meanwhile.
	/// </summary>
	private bool 				isTranIng;  //正在翻译中
	/// <summary>
	/// Holds the untranslated text so the next click can put it back. The restore branch empties
	/// it.
	/// </summary>
	private string 				transBaseStr;// 翻译前的文字
	//-------------------------------------------------------
	//新增加的时候重新设置一下大小的列表使用的变量
	public bool 				relayout;


	//------------------------------------------------------
	public MessageBalloon ()
	{
	}
	
	/// <summary>
	/// The sender's id, or -1 when the data carried no userid.
	/// </summary>
	public override int uid
	{
		get { return this.senderId; }
	}
	
	/// <summary>
	/// The chat time from the data, or -1 when there was none.
	/// </summary>
	public override long timestamp
	{
		get { return this.timeStamp; }
	}
	
	/// <summary>
	/// Reports whether the separator is shown, after SetRowData may have dropped it for a row
	/// without a time.
	/// </summary>
	public override bool isTimeSeparatorVisible
	{
		get { return this.showSeparator; }
	}

	/// <summary>
	/// IMGUI paints in call order, so later widgets land on top. The copy button and report item
	/// come last and cover the balloon and message.
	/// </summary>
	public override void DrawItem()
	{
		// Hidden rows paint nothing at all, separator included.
		if (!this.visible)
			return;

		if (this.showSeparator) {
			this.leftLine.Draw ();
			this.rightLine.Draw ();
			this.time.Draw ();
		}
		
		// The avatar is drawn before the aspect matrix is applied. Only the corner and emblem are
		// drawn under the adjusted matrix.
		this.avatar.Draw ();

	    //修改头像显示根据屏幕ui坐标设置的问题
	    Matrix4x4 oldMatrix = new Matrix4x4();
	    // GUI.matrix is global state. Saving it lets the aspect adjustment for the corner and
	    // emblem be undone before the balloon and text are drawn.
	    oldMatrix = GUI.matrix;
	    if (avatar.inScreenAspect)
	    {
	        _Global.MultiplyAspectAdjustMatrix(avatar.rect, avatar.lockWidthInAspect, avatar.lockHeightInAspect);
	    }
	    this.corner.Draw ();
		this.alliEmblem.Draw ();
	    // The matrix is restored under the same condition it was changed, leaving it untouched
	    // when no adjustment was made.
	    if (avatar.inScreenAspect)
	    {
	        GUI.matrix = oldMatrix;
	    }
		this.balloon.Draw ();
	
		if (this.showInfoLine) {
			this.badge.Draw ();
			this.username.Draw ();
			this.whisper.Draw ();
			this.alliance.Draw ();
			this.allianceLeagueIcon.Draw ();
		}

		this.message.Draw ();
		
		// The profile button sits over the avatar and is drawn only for other people's messages.
		if (!this.isMe)
			this.btnInfo.Draw ();

		if (this.btnHelp.isVisible ())
			this.btnHelp.Draw ();

		if (this.item.isVisible ())
			this.item.Draw ();

		// Always called, because Update sets their visibility each frame from the translation
		// setting and the message kind.
		transBtn.Draw ();
		transLabel.Draw ();
		// layout gives this button the balloon's rect, so a click anywhere on the balloon reaches
		// MoveMarch.
		balloonCopy.Draw ();

		// The report card is drawn only while the row is a shared report and after it has been
		// instantiated.
		if (isReportShare || isAvaReportShare) {
			if (reportShareItem != null)
				this.reportShareItem.Draw ();
		}
	}
	
	/// <summary>
	/// A width of 0 or less means no limit, and the pieces are just concatenated. Otherwise
	/// prefix+text goes to _Global.GUIClipToWidth with "..." and the suffix passed separately. The
	/// alliance name relies on this to keep its closing bracket.
	/// </summary>
	private void assignTextWithClipping (SimpleLabel label, string text, string prefix, string suffix, int width)
	{
		if (width <= 0) {
			label.txt = prefix + text + suffix;
		} else {
			label.txt = _Global.GUIClipToWidth (label.mystyle, prefix + text, width, "...", suffix);
		}
	}

	//点击balloon  调用的函数
	private void MoveMarch()
	{
		// Shared reports take priority over a map link, a map link over anything else, and plain
		// messages only log the click.
		if (isReportShare) {
			clickShareReport ();
		} else if (isAvaReportShare) {
			clickAvaShareReport ();
		} else if (isMatch) {

			// Scene levels 5 and 6 pop PveMainChromMenu and move the map at once. Level 8 also
			// pops AllianceBossListMenu and delays GoToMap by one second through Invoke, which
			// finds the method by its name string, so renaming GoToMap breaks that path. Other
			// scenes pop MonsterMenu.
			if (GameMain.instance ().curSceneLev () == 5 || GameMain.instance ().curSceneLev () == 6) {
				KBN.MenuMgr.instance.PopMenu (string.Empty);
				KBN.MenuMgr.instance.PopMenu ("PveMainChromMenu");
				this.GoToMap ();
			} else if (GameMain.instance ().curSceneLev () == 8) {
				KBN.MenuMgr.instance.PopMenu (string.Empty);
				KBN.MenuMgr.instance.PopMenu ("AllianceBossListMenu");
				KBN.MenuMgr.instance.PopMenu ("PveMainChromMenu");
				this.Invoke ("GoToMap", 1f);
			} else {
				KBN.MenuMgr.instance.PopMenu (string.Empty);
				KBN.MenuMgr.instance.PopMenu ("MonsterMenu");
				this.GoToMap ();
			}
		} else {
			_Global.Log ("Click Message");
		}
	}

	/// <summary>
	/// Uses the coordinates parsed from the message in SetRowData.
	/// </summary>
	private void GoToMap()
	{
		GameMain.instance ().gotoMap (this.march_x, this.march_y);
	}

	//点击进行翻译
	private void TransMessgae()
	{
		// Works as a toggle. The first click sends the shown text to GoogleTrans with TransAfer as
		// callback, and the next click restores the saved text and the default caption.
		if (isTranIng)
			return;
		isTranIng = true;
	
		if(!isHaveTrans)  
		{
			// The current message text is captured before sending so the restore branch can bring
			// it back.
			transBaseStr = message.txt;
			if(transBaseStr!=null && transBaseStr!=(string)string.Empty)
				KBN.GoogleTrans.instance().Trans(transBaseStr, TransAfer); 
		}
		else
		{
			// With no saved text the message is left as it is, but the toggle state and caption
			// are still reset.
			if(transBaseStr!=null && transBaseStr!=(string)string.Empty)
				message.txt = transBaseStr;
			transBaseStr = string.Empty;
			isHaveTrans = false;
			isTranIng = false ;
			transLabel.txt = Datas.getArString("Chat.Translate_Text1");
		}
	}
	//翻译后的函数回调
	private void TransAfer(bool isScuess, string la, string tranInfo)
	{
		// On failure the message and caption stay unchanged and only the busy flag clears, so
		// another click retries. On success the language string la becomes the button caption.
		if(isScuess)
		{
			message.txt = tranInfo;
			isHaveTrans = true;
			transLabel.txt = la;
		}
		isTranIng = false ;
	}
	
	//===========================
	// ListItem methods
	//===========================

	/// <summary>
	/// set table item data
	/// 添加多语言设置
	/// </summary>
	public override void SetRowData (System.Object _data)
	{
		// Defaults come before the type switch, so each case only changes what differs from a
		// plain chat line. The translate and balloon click handlers are rebound on every call.
		transLabel.txt =  Datas.getArString ("Chat.Translate_Text1");
		//添加点击翻译功能
		transBtn.OnClick = new System.Action (this.TransMessgae);
		//添加点击ballon 进行march 移动功能
		balloonCopy.OnClick = new System.Action (this.MoveMarch);

		// _data must be a Hashtable, since the cast yields null otherwise and the next line
		// indexes it.
		Hashtable data = _data as Hashtable;
		chatType = data ["type"] as string;
		
		// get common chat data
		sender = data ["username"] == null ? string.Empty : data ["username"] as string;
		msg = data ["message"] == null ? string.Empty : data ["message"] as string;
		senderId = data ["userid"] == null ? -1 : _Global.INT32 (data ["userid"]);
		// The local player's id is compared with senderId when the data has no explicit isMe.
		selfId = Datas.instance ().tvuid ();
		allianceId = data ["allianceID"] == null ? -1 : _Global.INT32 (data ["allianceID"]);
		allianceName = data ["allianceName"] == null ? string.Empty : data ["allianceName"] as string;
		allianceLeague = data ["allianceLeague"] == null ? 0 : Convert.ToInt32 (data ["allianceLeague"]);
		timeStamp = data ["time"] == null ? -1 : _Global.INT64 (data ["time"]);
		isPrivateChat = false;	// set to false by default, assigned later if needed
		//-----------------------------
		isAva = data ["ava"] == null ? false : _Global.INT32 (data ["ava"]) == 1;
		//是否分享留言
		isReportShare = data ["shareReport"] != null && !string.Empty.Equals (data ["shareReport"]);
		isAvaReportShare = data ["AVAshareReport"] != null; 
		//生成分享留言战报的UI
		if ((isReportShare || isAvaReportShare) && reportShareItem == null) {
			// The card is created only once per balloon and reused for later shared reports.
			reportShareItem = (ReportShareItem)((ReportShareItem)(GameObject.Instantiate (rSPrefab))).GetComponent ("ReportShareItem");
		}
		//-----------------------------------------------------
		if (data ["allianceEmblem"] != null)
			alliEmblem.Data = data ["allianceEmblem"] as AllianceEmblemData;
		else
			alliEmblem.Data = null;
	

		// Emblem and corner start hidden. Only the global and whisper cases with emblem data, and
		// setIconForAlliance, show them again.
		alliEmblem.SetVisible (false);
		corner.SetVisible (false);
		
		// hide help button by default, will assign funtion and make it visible when needed
		btnHelp.txt = Datas.getArString ("Common.Help");
		// Restores the brown enabled look the button may have lost after an earlier help click.
		enableButton (true);
		btnHelp.SetVisible (false);
		
		// show username, alliance
		this.showInfoLine = true;
		alliance.txt = string.Empty;
		item.SetVisible (false);
		// The leading space separates the whisper label from a username drawn right before it.
		whisper.txt=" "+Datas.getArString("Common.Whisper");
		whisper.SetVisible (false);

		// Every row starts with the system avatar, which stays for cases that never call setAvatar
		// or that have senderId 0 or less in alliance chat.
		setSystemAvatar ();
		badge.SetVisible (false);

		// Both separator lines share one decoration texture.
		leftLine.mystyle.normal.background = TextureMgr.instance().LoadTexture("between line_list_small" , TextureType.DECORATION);
		rightLine.mystyle.normal.background = TextureMgr.instance().LoadTexture("between line_list_small" , TextureType.DECORATION);
		
		// White is the default balloon. The cases below swap in yellow, blue or green.
		balloon.mystyle.normal.background = TextureMgr.instance().LoadTexture("ui_chat_white" , TextureType.DECORATION);
		
		//isMe
		isMe = data ["isMe"] != null ? _Global.GetBoolean (data ["isMe"]) : (selfId == senderId);
		
		// Font is applied before the text here and again after the switch.
		username.SetFont ();
		username.txt = sender;
		
		//message 
		if (GameMain.instance ().curSceneLev () != 9)
			_Global.GetPositionFromString (msg, ref msg, ref this.isMatch, ref this.march_x, ref this.march_y);

		// GetPositionFromString received msg by ref above (except in scene level 9). Shared
		// reports parse msg as colon-separated fields for the card and leave message.txt unset,
		// while other rows show msg directly.
		if (isReportShare)
			this.reportShareData (msg);
		else if (isAvaReportShare)
			this.avaReportShareData (msg);
		else
			this.message.txt = msg;
		
		// Default colours for an ordinary line. Most special cases switch to white on yellow or to
		// black italic.
		username.normalTxtColor = FontColor.Black;
		message.normalTxtColor = FontColor.Blue_Dark;
		alliance.normalTxtColor = FontColor.Blue_Dark;
		// Alliance and league are hidden by default and only re-shown by cases that fill them.
		alliance.SetVisible (false);
		allianceLeagueIcon.SetVisible (false);
		// get other chat data
		switch (this.chatType) {
		 
		//allianceLeague_join_request接受后自己会收到一个邀请通知
		case "alc_rq_answer":
			// Alliance notices use white italic text on a yellow balloon and show the sender's
			// rank icon and MVP badge.
			username.normalTxtColor = FontColor.White;
			message.normalTxtColor = FontColor.White;
			
			username.mystyle.fontStyle = FontStyle.Italic;
			message.mystyle.fontStyle = FontStyle.Italic;
			
			balloon.mystyle.normal.background = TextureMgr.instance().LoadTexture("ui_chat_yellow" , TextureType.DECORATION);
			
			setIconForAlliance (_Global.INT32 (data ["title"]), _Global.GetBoolean (data ["isMVP"]));
			setAvatar (data ["avatar"] as string);
			break;
			
		// requestType 1, 0 and 2 pick the caption. Any other value leaves the alliance label
		// visible but empty.
		case "alliance_req":
			alliance.SetVisible (true);
			
			if (_Global.INT32 (data ["requestType"]) == 1)
				alliance.txt = Datas.getArString ("Alliance.ResourceRequest");
			else if (_Global.INT32 (data ["requestType"]) == 0)
				alliance.txt = Datas.getArString ("Alliance.ReinforceRequest");
			else if (_Global.INT32 (data ["requestType"]) == 2) //行军联合请求
				alliance.txt = Datas.getArString ("Alliance.MarchRequest");
			
			alliance.normalTxtColor = FontColor.White;
			username.normalTxtColor = FontColor.White;
			message.normalTxtColor = FontColor.White;
			
			username.mystyle.fontStyle = FontStyle.Italic;
			message.mystyle.fontStyle = FontStyle.Italic;
			
			balloon.mystyle.normal.background = TextureMgr.instance().LoadTexture("ui_chat_yellow" , TextureType.DECORATION);
			
			setIconForAlliance (_Global.INT32 (data ["title"]), _Global.GetBoolean (data ["isMVP"]));
			setAvatar (data ["avatar"] as string);

			// Only other players' requests get a help button. The closure captures this call's
			// data and reads coordinates and the request id when clicked. Type 1 opens MarchMenu
			// as a resource transport with res and resArr, and every other type opens it with type
			// 2.
			if (!isMe) {
				btnHelp.SetVisible (true);
				btnHelp.OnClick = new System.Action (()=>{
					int x = _Global.INT32 (data ["requestX"]);
					int y = _Global.INT32 (data ["requestY"]);
					int requestId = _Global.INT32 (data ["requestId"]);

					if (data ["requestType"] != null && _Global.INT32 (data ["requestType"]) == 1) {
						MenuMgr.getInstance ().PushMenu ("MarchMenu", new Hashtable () {
							{ "x", x }, { "y", y}, { "type", 1},
							{ "requestUser", sender }, { "requestId", requestId },
							{ "res", data ["res"] },
							{ "resArr", data ["resArr"] }}, "trans_zoomComp");
					} else {
						MenuMgr.getInstance ().PushMenu ("MarchMenu", new Hashtable (){
							{ "x", x }, { "y", y }, { "type", 2 },
							{ "requestUser", sender }, { "requestId", requestId }
						}, "trans_zoomComp");
					}
				});
			}
			break;

		// AVA rally notices share the yellow alliance styling, and their text is rebuilt from the
		// activity log when it is long enough.
		case "avaRallyAttack":
			{
				alliance.SetVisible (true);

				alliance.normalTxtColor = FontColor.White;
				username.normalTxtColor = FontColor.White;
				message.normalTxtColor = FontColor.White;

				username.mystyle.fontStyle = FontStyle.Italic;
				message.mystyle.fontStyle = FontStyle.Italic;

				balloon.mystyle.normal.background = TextureMgr.instance().LoadTexture("ui_chat_yellow" , TextureType.DECORATION);

				setIconForAlliance (_Global.INT32 (data ["title"]), _Global.GetBoolean (data ["isMVP"]));
				setAvatar (data ["avatar"] as string);

				string activityLog = data ["activity_log"] as string;
				// The log is split on '#'. More than 10 fields are needed because fields 7 to 10
				// hold tile type, x, y and rally time. The time is shown divided by 60, so 300
				// shows as 5.
				string [] message_data = activityLog == null ? new string [0] : activityLog.Split ('#');
				if (message_data.Length > 10) {
					int TileType = _Global.INT32 (message_data [7]);
					int TileX = _Global.INT32 (message_data [8]);
					int TileY = _Global.INT32 (message_data [9]);
					int RallyAttacktime = _Global.INT32 (message_data [10]);

					// Rich text must be on for the colour tags around the tile name and
					// coordinates to render.
					this.message.mystyle.richText = true;
					this.message.txt = string.Format(Datas.getArString ("AVA.WarRoom_StartRallyAttackLog"), "", "<color=#00A0E9>" + Datas.getArString (AvaUtility.GetTileNameKey (TileType)) + "</color>", "<color=#00A0E9>(" + TileX +"," + TileY + ")</color>", RallyAttacktime/60);
				}


				// The help button leaves AVA chat and opens AvaCoopMenu on its rally attack view.
				if (!isMe) {
					btnHelp.SetVisible (true);

					btnHelp.OnClick = new System.Action( () => {
						MenuMgr.getInstance().PopMenu("AvaChatMenu");
						MenuMgr.getInstance().PushMenu("AvaCoopMenu", new Hashtable(){
							{"gotoRallyAttack", 1}
						});
					});
				}
			}
			break;

		// Speed-up request notices are styled like hConfirm but get no help button.
		case "fInitiate":
			balloon.mystyle.normal.background = TextureMgr.instance().LoadTexture("ui_chat_yellow" , TextureType.DECORATION);
			
			alliance.SetVisible (true);
			alliance.txt = Datas.getArString ("Alliance.SpeedupRequest");
			alliance.normalTxtColor = FontColor.White;
			
			username.normalTxtColor = FontColor.White;
			message.normalTxtColor = FontColor.White;
			
			username.mystyle.fontStyle = FontStyle.Italic;
			message.mystyle.fontStyle = FontStyle.Italic;
			setIconForAlliance (_Global.INT32 (data ["title"]), _Global.GetBoolean (data ["isMVP"]));
			setAvatar (data ["avatar"] as string);
			break;
			
		// data "data" must be a Hashtable here, since its type key is read at once. Type
		// AllianceSpeedUp routes the help button to helpMarchAccelerate and anything else to
		// helpAccelerate.
		case "hConfirm":
			helpInfo = data ["data"] as Hashtable;
			// show help button only inviter is not me
			if (helpInfo ["type"] != null && "AllianceSpeedUp".Equals (helpInfo ["type"])) {
				btnHelp.OnClick = new System.Action (helpMarchAccelerate);
			} else {
				btnHelp.OnClick = new System.Action (helpAccelerate);
			}
			btnHelp.SetVisible (true);
			
			alliance.SetVisible (true);
			alliance.txt = Datas.getArString ("Alliance.SpeedupRequest");
			alliance.normalTxtColor = FontColor.White;
			
			username.normalTxtColor = FontColor.White;
			message.normalTxtColor = FontColor.White;
			
			username.mystyle.fontStyle = FontStyle.Italic;
			message.mystyle.fontStyle = FontStyle.Italic;
			
			balloon.mystyle.normal.background = TextureMgr.instance().LoadTexture("ui_chat_yellow" , TextureType.DECORATION);
			
			setIconForAlliance (_Global.INT32 (data ["title"]), _Global.GetBoolean (data ["isMVP"]));
			setAvatar (data ["avatar"] as string);

			break;
		// Rule rows replace the message with the localized rules text and show the exception name
		// as sender.
		case "rule":
			message.txt = Datas.getArString("Chat.ChatRules") + ":" + Datas.getArString("Chat.Rules");
			this.showInfoLine = true;
			username.txt = Datas.getArString ("Chat.ExceptionName");
			username.normalTxtColor = FontColor.Black;
			username.mystyle.fontStyle = FontStyle.Italic;
			
			message.normalTxtColor = FontColor.Black;
			message.mystyle.fontStyle = FontStyle.Italic;
			break;
				
		// Award rows show an item icon looked up from itemId. That makes layout reserve item space
		// and enforce a minimum height.
		case "award":
			this.showInfoLine = true;
			username.txt = Datas.getArString ("Chat.ExceptionName");
			username.normalTxtColor = FontColor.Black;

			message.normalTxtColor = FontColor.Black;

			username.mystyle.fontStyle = FontStyle.Italic;
			message.mystyle.fontStyle = FontStyle.Italic;
			
			item.SetVisible (true);
			item.useTile = true;
			item.tile = TextureMgr.instance ().ElseIconSpt ().GetTile (Datas.instance ().getImageName (Convert.ToInt32 (data ["itemId"])));
			break;

		// Monster notices only restyle the line and keep the message text.
		case "monster":
			username.txt = Datas.getArString ("Chat.ExceptionName");
			username.normalTxtColor = FontColor.Black;
			
			message.normalTxtColor = FontColor.Black;
			
			username.mystyle.fontStyle = FontStyle.Italic;
			message.mystyle.fontStyle = FontStyle.Italic;
			
			break;

		// Both report a failed whisper. isMe is forced to false so the row sits on the left, and
		// the message starts with the data "to" name.
		case "notOnline":
		case "noUser":
			isMe = false;
			username.txt = Datas.getArString ("Chat.ExceptionName");

			if (chatType.Equals ("notOnline"))
				message.txt = data ["to"] + " " + Datas.getArString ("Chat.NotOnline");
			else if (chatType.Equals ("noUser"))
				message.txt = data ["to"] + " " + Datas.getArString ("Chat.UserNotExist");
			
			username.normalTxtColor = FontColor.Black;
			username.mystyle.fontStyle = FontStyle.Italic;
			
			message.normalTxtColor = FontColor.Black;
			message.mystyle.fontStyle = FontStyle.Italic;
			
			this.showInfoLine = true;
			break;
			
		// Exception rows are forced to the left side and keep the original message and sender.
		case "exception":
			isMe = false;
			
			username.normalTxtColor = FontColor.Black;
			username.mystyle.fontStyle = FontStyle.Italic;
			
			message.normalTxtColor = FontColor.Black;
			message.mystyle.fontStyle = FontStyle.Italic;
			break;

		// Public chat shows the emblem only when the data brought one, and shows the league icon
		// together with a non-empty bracketed alliance name. Own messages turn blue.
		case "globle":
			setAvatar (data ["avatar"] as string);

			if (alliEmblem.Data != null)
				alliEmblem.SetVisible (true);

			if (!string.IsNullOrEmpty (allianceName)) {
				alliance.SetVisible (true);				
				alliance.txt = "[" + allianceName + "]";

				allianceLeagueIcon.SetVisible (true);
				allianceLeagueIcon.setBackground (SeasonLeagueMgr.instance ().GetLeagueIconName (allianceLeague), TextureType.DECORATION);
			}

			if (isMe)
				balloon.mystyle.normal.background = TextureMgr.instance().LoadTexture("ui_chat_blue" , TextureType.DECORATION);

			setBadge (data ["badge"] as string);
			break;

		// Own whispers show the "whisper to" caption and replace the username with the recipient
		// from data "to". Received ones show the sender with the whisper label after it, plus
		// badge and alliance.
		case "whisper":
			setAvatar (data ["avatar"] as string);

			if (alliEmblem.Data != null)
				alliEmblem.SetVisible (true);

			if (isMe) {
				whisper.txt=Datas.getArString("Common.WhisperTo");
				whisper.SetVisible (true);	
				username.txt = (string)data ["to"];	
				balloon.mystyle.normal.background = TextureMgr.instance().LoadTexture("ui_chat_green" , TextureType.DECORATION);
				
			} else {
				whisper.SetVisible (true);	
				balloon.mystyle.normal.background = TextureMgr.instance().LoadTexture("ui_chat_green" , TextureType.DECORATION);
				setBadge (data ["badge"] as string);

				if (!string.IsNullOrEmpty (allianceName)) {
					alliance.SetVisible (true);
					alliance.txt = "[" + allianceName + "]";
				}
			}
			
			break;
			
		// Alliance chat sets an avatar only for real senders (id above 0), leaving the system
		// avatar otherwise. Own lines turn blue, and rank icons apply to both.
		case "alliance":		//input by player
		case "allianceOfficer":	//sent by system
			if (senderId > 0) {
				setAvatar (data ["avatar"] as string);
			}

			if (isMe)
				balloon.mystyle.normal.background = TextureMgr.instance().LoadTexture("ui_chat_blue" , TextureType.DECORATION);
			
			setIconForAlliance (_Global.INT32 (data ["title"]), _Global.GetBoolean (data ["isMVP"]));
			break;
			
		// Private chat hides the whole info line and marks the row so the profile opens with the
		// one-to-one view source.
		case "one2one":
			setAvatar (data ["avatar"] as string);

			balloon.mystyle.normal.background = TextureMgr.instance().LoadTexture("ui_chat_green" , TextureType.DECORATION);
			isPrivateChat = true;
			
			// in one2one chat player profile from the list should not give alliance info
			this.showInfoLine = false;
			break;
		}	
		
		// update FontFactory every time we show an balloon, cause font won't show up otherwise
		username.SetFont ();
		// All text widgets get their font again after the switch, since cases may have replaced
		// their text.
		whisper.SetFont ();
		alliance.SetFont ();
		message.SetFont ();
		btnHelp.SetFont ();
		time.SetFont ();
		
		// player profile
		btnInfo.OnClick = new System.Action (playerProfile);

		// The separator flag carries over from earlier calls. It is refreshed with the new time or
		// dropped when the new data has no time.
		if (showSeparator) {
			if (-1 != timeStamp)
				formatTimeLabel ();
			else
				showSeparator = false;
		}

		// Layout runs last because it measures text and visibility set above.
		this.layout ();
	}
 
    /// <summary>
	/// set time separator visible, either time and two lines or none
	/// </summary> 
	public override void SetTimeSeparatorVisible (bool v)
	{
		// Returns early when nothing changes, which also skips a needless layout.
		if (v == showSeparator)
			return;

		// Showing is refused while there is no time, and the flag stays false.
		if (v && -1 == timeStamp) // no time, can't show separator
			return;

		showSeparator = v;	
		
		if (showSeparator)
			formatTimeLabel ();

		this.layout ();
	}

	
	//===========================
	// private methods
	//===========================
	//格式化时间得到要显示的样子
	private void formatTimeLabel ()
	{
		// _Global.DateTimeChatFormat turns the stored timestamp into the separator label text.
		time.txt = _Global.DateTimeChatFormat (timeStamp);
	}
	
	/// <summary>
	/// Places every widget inside rect from the layout fields and the text already set. The order
	/// matters: message width and height first, then frame height with its minimums, the separator
	/// block above, row height and aspect scaling, balloon and avatar sides, and last the clipped
	/// info line, alliance, help and item positions.
	/// </summary>
	private void layout ()
	{
		// For example, totalWidth 600, avatar width 80 and paddings 20 and 30 give 470. A visible
		// help button 60 wide with margins 5 and 5 leaves 400 for the message.
		int msgSpace = (int)(totalWidth - avatarRect.width - balloonPadding.x - balloonPadding.width);
		if (btnHelp.isVisible ())
			msgSpace -= (int)(btnHelp.rect.width + btnHelpMargin.x + btnHelpMargin.width);
		
		if (item.isVisible ())
			msgSpace -= (int)(itemRect.width + itemMargin.x + itemMargin.width);

		// Height is measured at the final message width, so text wrapped into a narrow balloon
		// grows taller.
		int msgHeight = (int)message.mystyle.CalcHeight (new GUIContent (message.txt), msgSpace);
		// Used only for the minimum height an award item needs.
		int balloonHeight = (int)(balloonPadding.y + (showInfoLine ? this.infoLineHeight : 0));
		// A shared-report card needs 70 more pixels of balloon than its text alone.
		int msgFrameHeight = isReportShare||isAvaReportShare ? 70 : 0;
		// For example, msgHeight 40 and padding height 30 give 57, or 127 for a shared report.
		int balloonFrameHeight = (int)(msgHeight + balloonPadding.height - 13 + msgFrameHeight);

		if (this.item.isVisible ()) {
			// An item row must fit the info line, the icon, its margin and the bottom padding,
			// whichever is taller than the text.
			int dt = (int)(balloonHeight + itemRect.height + itemMargin.height + balloonPadding.height);
			if (balloonFrameHeight < dt)
				balloonFrameHeight = dt;
		}

		if (this.minHeight > balloonFrameHeight)
			balloonFrameHeight = this.minHeight;

		// Despite its name, this is the space above the balloon, where the separator goes. Without
		// a separator it stays 30.
		int bottomMargin = 30;
		
		if (showSeparator) {
			Vector2 idealSize = time.mystyle.CalcSize (new GUIContent (time.txt));
			// Each line gets half of what the label leaves, so 600 wide with a 100-wide label
			// gives two 250 lines.
			int separatorPatlen = (int)((totalWidth - idealSize.x) / 2);
			
			float realHeight = (separatorThin <= idealSize.y) ? idealSize.y : separatorThin;
			int beginY = (int)((separatorThin <= idealSize.y) ? (idealSize.y - separatorThin) / 2 : 0);	// y of separators
			int timeY = (int)((separatorThin <= idealSize.y) ? 0 : (separatorThin - idealSize.y) / 2);	// y of time label
			
			realHeight += separatorMargin * 2;
			beginY += 3;
			timeY += 3;
			
			leftLine.rect = new Rect (0, beginY, separatorPatlen, separatorThin);
			time.rect = new Rect (leftLine.rect.xMax, timeY, idealSize.x, idealSize.y);
			rightLine.rect = new Rect (time.rect.xMax, beginY, separatorPatlen, separatorThin);
			
			// The balloon starts below the separator block, whose height is the taller of line and
			// label plus twice separatorMargin.
			bottomMargin = (int)realHeight;
		}
		
		// rect.width restarts from totalWidth on every layout call, so the widening below for own
		// messages is never applied twice.
		rect.width = totalWidth;

		float corner_x = 0;
		float emblem_x = 0;

		//调整ava屏幕长款比锁定
		if (isMe) {
			// For own messages the row widens by the larger of the corner x offset and the emblem
			// x offset plus 10, because those icons are placed relative to the avatar's right
			// edge.
			if (corner.isVisible ()) {
				corner_x = cornerRect.x;
			}

			if (alliEmblem.isVisible ()) {
				emblem_x = emblemRect.x + 10;
			}
			rect.width += Mathf.Max (corner_x, emblem_x);
		}


	    // On iPhone X the height is locked in the aspect calculation and 10 pixels are taken from
	    // the top space.
	    if (KBN._Global.isIphoneX())
	    {
	        lockHeightInAspect = true;
	        bottomMargin -= 10;

	    }
	    else
	    {
	        lockHeightInAspect = false;

	    }
	    //修改聊天界面长宽比显示问题，高度也要被锁屏
	    float localScaleX;
	    float localScaleY = 0.0f;
	    // Row height follows the screen scale. With height locked, only the x scale is clamped and
	    // 31 is added before scaling. Otherwise the y scale is clamped to 0.7–1.2, and 31 is added
	    // after scaling unless the resolution is large. For example, frame 100, margin 30 and
	    // scale 1.5 give 156 on a large resolution and 187 otherwise.
	    if (inScreenAspect)
	    {
	        localScaleX = GetScreenScale().x;
	        localScaleY = GetScreenScale().y;
	        useDrawrect = true;
	        //锁高
	        if (lockHeightInAspect)
	        {
	            localScaleX = Mathf.Clamp(localScaleX, 0.7f, 1.2f);

	            rect.height = localScaleY * (balloonFrameHeight + bottomMargin + 31);
	        }
	        else if (_Global.IsLargeResolution())
	        {
	            localScaleY = Mathf.Clamp(localScaleY, 0.7f, 1.2f);
	            rect.height = localScaleY * (balloonFrameHeight + bottomMargin);
		    }
		    else
		    {
	            localScaleY = Mathf.Clamp(localScaleY, 0.7f, 1.2f);
	            rect.height = localScaleY * (balloonFrameHeight + bottomMargin) + 31;
	        }
	        
	        DistNormal.x = rect.width ;
	        DistNormal.y = rect.height;
	    }
	    else
	    {
	        // Without screen aspect the height is just the frame plus the space above it.
	        rect.height = balloonFrameHeight + bottomMargin;
	    }
	    

	    // Own messages put the avatar at the right and a flipped balloon to its left. Others put
	    // the avatar at the left and the balloon filling the rest.
	    if (this.isMe) {
			// balloon & avatar
			avatar.rect = new Rect (totalWidth - avatarRect.width, bottomMargin + avatarRect.y-23, avatarRect.width, avatarRect.height);
			balloon.rect = new Rect (0, bottomMargin + 2, avatar.rect.x, (int)(balloonFrameHeight - 2));
			balloon.flipX = true;
		} else {
			// balloon & avatar
			avatar.rect = new Rect (0, bottomMargin + avatarRect.y-23, avatarRect.width, avatarRect.height);
			balloon.rect = new Rect (avatarRect.width, bottomMargin + 2, totalWidth - avatarRect.width, (int)(balloonFrameHeight - 2));

		}
		//-----------------------------
		if (isReportShare || isAvaReportShare) {
			// The report card takes the balloon's rect and is re-initialised on each layout so it
			// follows size changes.
			reportShareItem.rect = balloon.rect;
			reportShareItem.Init ();
		}
		// The invisible copy button always matches the balloon, so taps anywhere on it reach
		// MoveMarch.
		balloonCopy.rect = balloon.rect;
		// Translate button and label are pinned 34 and 30 pixels above the balloon's bottom edge,
		// and only their y is changed here.
		transBtn.rect.y = balloon.rect.y + balloon.rect.height - 34;
		transLabel.rect.y = balloon.rect.y + balloon.rect.height - 30;
		//------------------------------
		if (corner.isVisible ())
			corner.rect = new Rect (avatar.rect.xMax - cornerRect.width + cornerRect.x, avatar.rect.yMax - cornerRect.height + cornerRect.y, cornerRect.width, cornerRect.height);
		
		// Like the corner, the emblem is positioned from the avatar's bottom-right corner plus the
		// offsets in emblemRect.
		if (alliEmblem.isVisible ())
			alliEmblem.rect = new Rect (avatar.rect.xMax - emblemRect.width + emblemRect.x, avatar.rect.yMax - emblemRect.height + emblemRect.y, emblemRect.width, emblemRect.height);

		// The paddings swap sides because own balloons are mirrored, keeping the narrower tail
		// side next to the avatar.
		int balloonPadLeft = (int)(isMe? balloonPadding.x : balloonPadding.width);
		int balloonPadRight = (int)(isMe? balloonPadding.width : balloonPadding.x);
		
		// The message keeps the width computed at the top, so its wrapping matches the height
		// measured there.
		message.rect = new Rect (balloon.rect.x + balloonPadLeft, balloon.rect.y + 3, msgSpace, msgHeight);
		
		int userNameX = (int)(message.rect.x + usernameMargin.x);
		int userNameY = (int)(balloon.rect.y + balloonPadding.y + usernameMargin.y - 38);

		// ------- badge -------
		if (badge.isVisible ()) {
			// A visible badge pushes the username right by the badge offset plus its width.
			badge.rect = new Rect (message.rect.x + badgeRect.x, balloon.rect.y + balloonPadding.y + badgeRect.y, badgeRect.width, badgeRect.height);
			userNameX += (int)(badgeRect.x + badgeRect.width);
		}
		
		// ------- username, whisper, alliance -------
		Vector2 idealWhisperSize = whisper.mystyle.CalcSize (new GUIContent (whisper.txt));
		Vector2 idealUsernameSize = username.mystyle.CalcSize (new GUIContent (username.txt));
		Vector2 idealAllianceNameSize = alliance.mystyle.CalcSize (new GUIContent (alliance.txt));
		
		// Only own whispers put the caption before the name, so only they need the extra gap.
		if (isMe)
			idealWhisperSize.x = idealWhisperSize.x + whisperTo_Gap;

		// width of username + balloonPadding + gap + max(allianceWidth, minAllianceWidth)
        int usernameWidth = (int)(idealUsernameSize.x + (whisper.isVisible() ? idealWhisperSize.x : 0) + (alliance.isVisible() ? (idealAllianceNameSize.x + minAllianceGap + allianceMargin.x) : 0));
		// Allowed widths start at the ideal sizes, meaning no clipping. They shrink only when the
		// whole line would cross the balloon's inner right edge.
		int allowedUsernameWidth = (int)idealUsernameSize.x;
		int allowedAllianceNameWidth = (int)idealAllianceNameSize.x;

        // not enough space
        if (userNameX + usernameWidth > balloon.rect.xMax - balloonPadRight) {
			// has alliance
			if (this.alliance.isVisible ()) {
				// clipping alliance name
				if (!string.IsNullOrEmpty (allianceName)) {					
					// The alliance name gets what remains after username, whisper, gap and margin.
					// If that falls below minAllianceWidth it is pinned there and the username
					// takes the shortfall. For example, right edge 500, name start 100, name width
					// 200, gap 10, margin 5 and no whisper leave 185.
					allowedAllianceNameWidth = (int)(balloon.rect.xMax - balloonPadRight - userNameX - idealUsernameSize.x - (whisper.isVisible() ? idealWhisperSize.x : 0) - minAllianceGap - allianceMargin.x);

					// clipping username when there is no enough space for alliance name
					if (allowedAllianceNameWidth < minAllianceWidth) {
						allowedAllianceNameWidth = minAllianceWidth;
						allowedUsernameWidth = (int)(balloon.rect.xMax - balloonPadRight - userNameX - allowedAllianceNameWidth - (whisper.isVisible()? idealWhisperSize.x : 0) - minAllianceGap - allianceMargin.x);
					}
				}
				// clipping alliance
				else { 
					// A visible alliance label without an alliance name holds a request caption.
					// That caption keeps its full width and the username is clipped instead.
					allowedUsernameWidth = (int)(balloon.rect.xMax - balloonPadRight - userNameX - allowedAllianceNameWidth - (whisper.isVisible()? idealWhisperSize.x : 0) - minAllianceGap - allianceMargin.x);

				}
			}
			// no alliance
			else {
				// clipping username
				allowedUsernameWidth = (int)(balloon.rect.xMax - balloonPadRight - userNameX - (whisper.isVisible()? idealWhisperSize.x : 0));
 			}
		}
		
		// do clipping
		assignTextWithClipping (username, username.txt, null, null, allowedUsernameWidth);

		// whisper to --- username whisper
		idealUsernameSize = username.mystyle.CalcSize (new GUIContent (username.txt));

		// The username is measured again after clipping so its rect matches the shortened text.
		username.rect = new Rect (userNameX, userNameY, idealUsernameSize.x, idealUsernameSize.y);
		
		if (whisper.isVisible ()) {
			// whisper to: name
			if (isMe) {
				// Both whisper variants align the label to the bottom of the username line. Own
				// whispers draw the caption first and move the name after it.
				whisper.rect = new Rect (userNameX, userNameY + idealUsernameSize.y - idealWhisperSize.y, idealWhisperSize.x, idealWhisperSize.y);
				username.rect.x = whisper.rect.xMax;
			}
			// name whisper:
			else {
				whisper.rect = new Rect (username.rect.xMax, userNameY + idealUsernameSize.y - idealWhisperSize.y, idealWhisperSize.x, idealWhisperSize.y);
			}
		}
		
		// ------- alliance -------
		if (this.alliance.isVisible ()) {
			// Only real alliance names are clipped and bracketed, while request captions stay as
			// the switch set them.
			if (!string.IsNullOrEmpty (allianceName)) {
				assignTextWithClipping (alliance, allianceName, "[", "]", allowedAllianceNameWidth);
			}
			
			idealAllianceNameSize = alliance.mystyle.CalcSize (new GUIContent (alliance.txt));
			// The alliance text is aligned to the balloon's inner right edge with fixed +25 and
			// -39 offsets, and the league icon sits to its left just above the balloon top.
			alliance.rect = new Rect (balloon.rect.xMax - balloonPadRight - idealAllianceNameSize.x - allianceMargin.x+25, balloon.rect.y + balloonPadding.y + allianceMargin.y-39, idealAllianceNameSize.x, idealAllianceNameSize.y);
			allianceLeagueIcon.rect = new Rect (balloon.rect.xMax - balloonPadRight - leaugeMargin.width - idealAllianceNameSize.x +15, balloon.rect.y-37, leaugeMargin.width, leaugeMargin.height);
		}
		
		// setting all margins by hand sucks. would it be possible to have buttons and do the placements semi-automatically?
		
		// "help" button, fixed position
		btnHelp.rect = new Rect (balloon.rect.xMax - balloonPadRight - btnHelp.rect.width - btnHelpMargin.width, message.rect.y + btnHelpMargin.y, btnHelp.rect.width, btnHelp.rect.height);

		// item icon, fixed position
		if (this.item.isVisible ())
			item.rect = new Rect (balloon.rect.xMax - balloonPadRight - itemRect.width - itemMargin.width, message.rect.y + itemMargin.y, itemRect.width, itemRect.height);
		
		// The profile button covers the avatar exactly, so tapping the avatar opens the profile.
		btnInfo.rect = avatar.rect;
	}

	public override void Update ()
	{
		// Set by code outside this class to request one layout on the next frame. The flag is
		// cleared first.
		if (relayout) {
			relayout = false;
			layout ();
		}
		// Translation UI shows only when the game's translation setting is on, for other people's
		// plain messages, and while isCanTrans holds. Shared reports and map links never show it.
		transBtn.SetVisible (KBN.GameMain.singleton.IsTrans () && (!isMe) && isCanTrans && (!(isReportShare || isAvaReportShare || isMatch)));
		transLabel.SetVisible (KBN.GameMain.singleton.IsTrans () && (!isMe) && isCanTrans && (!(isReportShare || isAvaReportShare || isMatch)));
	}

	protected override void enableButton (bool enabled)
	{
		// Disabling sets both the button state and its textures, so the gray look and the click
		// block stay in step.
		btnHelp.SetDisabled (!enabled);

		// The state picks Gray or Brown inside the normal and pressed texture names.
		string disString = !enabled ? "Gray" : "Brown";
		btnHelp.mystyle.normal.background = TextureMgr.instance ().LoadTexture (string.Format ("button_ChatHelp_{0}_normal", disString), TextureType.BUTTON);
		btnHelp.mystyle.active.background = TextureMgr.instance ().LoadTexture (string.Format ("button_ChatHelp_{0}_down", disString), TextureType.BUTTON);
	}

	private void playerProfile ()
	{
		// No profile opens for own lines, system senders (id 0 or less) or AVA rows.
		if (isMe || senderId <= 0 || isAva)
			return;

		UserDetailInfo info = new UserDetailInfo ();
		info.userId = "" + senderId;
		info.userName = sender;
		info.allianceId = "" + allianceId;
		// Private chat rows open the profile with the one-to-one view source, and all others with
		// the chat view source.
		info.viewFrom = isPrivateChat ? UserDetailInfo.ViewFromOne2OneChat : UserDetailInfo.ViewFromChat;

		MenuMgr.getInstance ().PushMenu ("PlayerProfile", info, "trans_zoomComp");
	}

	private void helpMarchAccelerate () 
	{
		// A missing cityId becomes 0, which later skips filling marchData.
		int cityId = helpInfo ["cityId"] == null ? 0 : _Global.INT32 (helpInfo ["cityId"]);
		string dataId = ""; // cityId_MarchData_urgencyEventId
		
		if (helpInfo ["dataId"] != null)
			dataId = helpInfo ["dataId"] as string;
		
		System.Action<HashObject> okFuc = delegate (HashObject param) {
			enableButton (false);
			MenuMgr.getInstance ().Chat.giveHelpSuccess (helpInfo);
		};
		
		System.Action<HashObject> canotFuc = delegate (HashObject param) {
			enableButton (false);
		};

		// dataId is split on '_' into march id, current value, maximum value, start time and
		// token, and missing parts become 0. For example, "12_30_60_100_5" gives id 12, current 30
		// and maximum 60.
		string[] dataIdandtime = dataId.Split ('_');
		int id = dataIdandtime.Length > 0 && dataIdandtime [0] as string != null ? _Global.INT32 (dataIdandtime [0]) : 0;
		int curTime = dataIdandtime.Length > 1 && dataIdandtime [1] as string != null ? _Global.INT32 (dataIdandtime [1]) : 0;
		int maxTime = dataIdandtime.Length > 2 && dataIdandtime [2] as string != null ? _Global.INT32 (dataIdandtime [2]) : 0;
		long startTime = dataIdandtime.Length > 3 && dataIdandtime [3] as string != null ? _Global.INT64 (dataIdandtime [3]) : 0;
		long token = dataIdandtime.Length > 4 && dataIdandtime [4] as string != null ? _Global.INT64 (dataIdandtime [4]) : 0;

		Hashtable d = new Hashtable ();
		d.Add ("rid",""+id);
		// The march is fetched by id for every click, and the response goes to okFunc, which reads
		// the fields marchData should hold by then.
		KBN.UnityNet.reqWWW ("fetchMarch.php", d, new System.Action<HashObject> (okFunc), null);

		// use API
		if (cityId != 0 && id != 0) {
			TournamentManager.getInstance ().setAllianceHelpCityMarch (cityId, id);
			marchData ["cityID"] = new HashObject ();
			marchData ["cityID"].Value = "" + cityId;
			marchData ["marchID"] = new HashObject ();
			marchData ["marchID"].Value = "" + id;
			marchData ["curValue"] = new HashObject ();
			marchData ["curValue"].Value = "" + curTime;
			marchData ["maxValue"] = new HashObject ();
			marchData ["maxValue"].Value = "" + maxTime;
			marchData ["marchStartTime"] = new HashObject ();
			marchData ["marchStartTime"].Value = "" + token;
			marchData ["canGiveHelp"] = new HashObject ();
			marchData ["canGiveHelp"].Value = okFuc;
			marchData ["cannotGiveHelp"] = new HashObject ();
			marchData ["cannotGiveHelp"].Value = canotFuc;
		} 
	}

	/// <summary>
	/// marchEndTime comes from destinationUnixTime for status 1 and from returnUnixTime for
	/// statuses 7, 8 and 9. If that time has already passed, a toast is shown instead of
	/// SpeedUpMenu4MarchHelp.
	/// </summary>
	public override void okFunc (HashObject result) {
		marchData ["marchEndTime"] = new HashObject ();

		if (_Global.INT32(result ["march"]["marchStatus"].Value) == 1)
			marchData ["marchEndTime"].Value = "" + result ["march"]["destinationUnixTime"].Value;
		else if (_Global.INT32(result ["march"]["marchStatus"].Value) == 7 ||
		         _Global.INT32(result ["march"]["marchStatus"].Value) == 8 ||
		         _Global.INT32(result ["march"]["marchStatus"].Value) == 9)
			marchData ["marchEndTime"].Value = "" + result ["march"] ["returnUnixTime"].Value;

		if (GameMain.unixtime () >= _Global.INT32 (marchData ["marchEndTime"].Value)) // recall march is end
			MenuMgr.getInstance ().PushMessage (Datas.getArString ("Alliance.Request_March_Toaster"));
		else
			MenuMgr.getInstance ().PushMenu ("SpeedUpMenu4MarchHelp", marchData,"trans_zoomComp");
	}

	private void helpAccelerate () 
	{
		// reqGiveHelp takes these values by position, so their order must not change.
		UnityScript.Lang.Array parameter = new UnityScript.Lang.Array ();
		parameter.Add (helpInfo ["inviterId"]);	// inviterId
		parameter.Add (helpInfo ["cityId"]);		// cityId
		parameter.Add (helpInfo ["type"]);		// type (gebTime|marchTime|buildAndTime)
		parameter.Add (helpInfo ["dataId"]);		// dataId "cityId_MarchData_urgencyEventId"
		parameter.Add (helpInfo ["dataLv"]);		// dataLv (currentTime)
		parameter.Add (helpInfo ["dataType"]);	// dataType (maxTime)
		
		System.Action<HashObject> okFuc = delegate (HashObject result) {
			// The button grays out and the chat menu is told only when the server answers ok.
			if (_Global.GetBoolean (result ["ok"].Value)) {
				enableButton (false);
				MenuMgr.getInstance ().Chat.giveHelpSuccess (helpInfo);
			}
		};
		
		System.Action<string, string> errFuc = delegate (string errorMsg, string errorCode) {
			// Error 1901 grays the button, since help was already given. Other errors leave it
			// enabled for another try.
			if (errorCode == "1901") // you can only help one time
				enableButton (false);
			
			string error = KBN.UnityNet.localError (errorCode, errorMsg, string.Empty);
			
			// The localized error is shown only when the server sent an error message.
			if (errorMsg != null)
				ErrorMgr.instance ().PushError ("", error);
		};
		
		UnityNet.reqGiveHelp (parameter, okFuc, errFuc);
	}

	// system message has no avatar
	private void setSystemAvatar ()
	{
		// Tile mode is turned off so the plain background texture shows instead of a sprite tile.
		avatar.useTile = false;
		avatar.setBackground ("quest_point" , TextureType.DECORATION);
	}

	private void setAvatar (string name)
	{
		// The avatar name "system" maps back to the system avatar, and any other name is resolved
		// through AvatarMgr to a sprite tile.
		if (name == "system")
			setSystemAvatar ();
		else {
			avatar.useTile = true;
			avatar.tile = TextureMgr.instance ().ElseIconSpt ().GetTile (AvatarMgr.instance ().GetAvatarTextureName (name));
		}
	}

	private void setBadge (string name)
	{
		// hide old badge
		if (string.IsNullOrEmpty (name)) {
			// A missing badge name hides the badge, including one left visible from an earlier
			// row.
			badge.SetVisible (false);
			return;
		}
		
		badge.SetVisible (true);
		
		badge.useTile = true;
		badge.tile = TextureMgr.instance().ElseIconSpt().GetTile(name);
	}

	// alliance chat id icon
	private void setIconForAlliance (int title, bool isMVP)
	{
		// MVP shows the mvp texture as the badge. Titles 1 and 2 show chief and deputy icons, 3 to
		// 5 the officer icon, and any other title hides the corner.
		if (isMVP) {
			badge.mystyle.normal.background = TextureMgr.instance().LoadTexture("mvp" , TextureType.ICON);
			badge.SetVisible (true);
		}
		else
			badge.SetVisible (false);
	
		if (title == 1) {
			corner.SetVisible (true);
			corner.mystyle.normal.background = TextureMgr.instance().LoadTexture("icon_chief" , TextureType.ICON);
		} else if (title == 2) {
			corner.SetVisible (true);
			corner.mystyle.normal.background = TextureMgr.instance().LoadTexture("icon_deputy_chief" , TextureType.ICON);
		} else if (title == 3 || title == 4 || title == 5) {
			corner.SetVisible (true);
			corner.mystyle.normal.background = TextureMgr.instance().LoadTexture("icon_officer" , TextureType.ICON);
		} else {
			corner.SetVisible (false);
		}
	}

	// user's icon changed, update icon and layout
	public override void changeIconForAlliance (int title, bool isMVP)
	{
		// Badge and corner visibility change the info line and row width, so layout has to run
		// again.
		setIconForAlliance (title, isMVP);
		layout ();
	}

	//处理分享的留言战报
	private void reportShareData(string msg)
	{
		// The message is read as type:name:win:id, and at least three fields are needed. For
		// example, "Attack:Foo:1:42" sets a win and reportId 42, while with two fields reportId
		// keeps its previous value.
		string[] msgStr = msg.Split (':');
		// 战报类型名字:xx,千万要注意不同的翻译其升级的长度
		if (msgStr.Length > 2) {
			string reportStr = msgStr [0].ToString ();
			string rep_name = msgStr [1].ToString ();
			bool isWin = (_Global.INT32 (msgStr [2])) == 1;
			reportShareItem.SetData (rep_name, reportStr, isWin);
			// 战报Id
			if (msgStr.Length > 3)
				reportId = _Global.INT32 (msgStr [3]);
		}
	}

	private void clickShareReport()
	{
		// On an ok result EmailMenu is opened first and then given the fetched report as
		// otherData. No failure callback is passed.
		System.Action<HashObject> okFunc = delegate(HashObject result) {
		
			if (_Global.GetBoolean(result["ok"])) {
				Hashtable data = new Hashtable ();
				MenuMgr.getInstance ().PushMenu ("EmailMenu", data, "trans_immediate");
				Hashtable datax = new Hashtable () {
					{ "type", EmailMenu.REPORT_TYPE },
					{ "index", 0 },
					{ "isSys", false },
					{ "otherData", result },
					{ "senderID", this.senderId }
				};
				EmailMenu.getInstance().clickShareReport(datax);
			}
		
		};
		UnityNet.getReportData(senderId, reportId, okFunc, null);

	}

	private void avaReportShareData(string msg)
	{
		// Unlike reportShareData, the id and cross-server fields are read outside the three-field
		// check. serverId and eventId need at least six fields.
		string[] msgStr = msg.Split (':');
		// 战报类型名字:xx,千万要注意不同的翻译其升级的长度
		if (msgStr.Length > 2) {
			string reportStr = msgStr [0].ToString ();
			string rep_name = msgStr [1].ToString ();
			bool isWin = (_Global.INT32 (msgStr [2])) == 1;
			reportShareItem.SetData (rep_name, reportStr, isWin);
		}
		// 战报Id
		if (msgStr.Length > 3)
			reportId = _Global.INT32 (msgStr [3]);
		//跨服分享的serverId
		if (msgStr.Length > 5) {
			serverId = _Global.INT32 (msgStr [4]);
			eventId = _Global.INT32 (msgStr [5]);
		}
	}

	private void clickAvaShareReport()
	{
		// Same flow as clickShareReport, but the report is fetched through the cross-server call
		// using serverId and eventId as well.
		System.Action<HashObject> okFunc = delegate (HashObject result) {

			if (_Global.GetBoolean(result["ok"])) {
				Hashtable data = new Hashtable ();
				MenuMgr.getInstance ().PushMenu ("EmailMenu", data, "trans_immediate");
				Hashtable datax = new Hashtable () {
					{ "type", EmailMenu.REPORT_TYPE },
					{ "index", 0 },
					{ "isSys", false },
					{ "otherData", result },
					{ "senderID", this.senderId }
				};
				EmailMenu.getInstance().clickShareReport(datax);
			}
		
		};

		// Sends whatever ids the last avaReportShareData parse left, which keep earlier values
		// when the message had too few fields.
		UnityNet.getAvaReportData(this.senderId, this.reportId, this.serverId, this.eventId, okFunc, null);

	}
}
