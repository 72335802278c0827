/*
 * Builds and lays out one chat row from a Hashtable of message fields, and handles clicks on it.
 * SetRowData resets the row's flags, picks a layout from the message type, and fills in text,
 * icons, colours and click actions. It then measures the text to size the name, message, help
 * background and the row itself. Draw reads the flags SetRowData left behind to choose which
 * controls to paint. The click handlers use the user, alliance and help data stored by the last
 * SetRowData call, so SetRowData must run before Draw or any click.
 */
using System;
using System.Collections;
using Boo.Lang.Runtime;
using UnityEngine;
using Object = UnityEngine.Object;


/// <summary>
/// One row of the chat list; the same instance is refilled through SetRowData, which is why every
/// flag is reset at the start of that method.
/// </summary>
[Serializable]
public class MessageItem : ListItem
{
    /// <summary>
    /// Labels placed inside the row's group; SetRowData sets their text, colours and rects for each
    /// message type.
    /// </summary>
    public Label userName;
    public Label message;
    public Label time;
    public Label iconType;
    public Label alliance;
    public Label helpBg;

    /// <summary>
    /// helpBtn is shown for "hConfirm" rows; answerBtn and btnUserInfo are drawn only for alliance
    /// requests.
    /// </summary>
    public Button helpBtn;
    public Button answerBtn;
    public Button btnUserInfo;
    /// <summary>
    /// Used only for "rule" and "award" rows, which draw these three instead of the normal name and
    /// message layout.
    /// </summary>
    public Label iconRules;
    public Label chatRules;
    public Label bgChatRules;

    /// <summary>
    /// Full-row click target; SetRowData sets its height to the row height so the whole row opens
    /// the player profile.
    /// </summary>
    public Button btnBackground;

    /// <summary>
    /// Measuring style: SetRowData switches its font between medium and small before measuring
    /// widths.
    /// </summary>
    public GUIStyle mystyle;
    /// <summary>
    /// Assigned from outside; the chosen one becomes the type icon's background depending on the
    /// message kind.
    /// </summary>
    public Texture2D picGlobal = null;
    public Texture2D picAlliance = null;
    public Texture2D picWhisper = null;
    /// <summary>
    /// Reloaded on every SetRowData call and picked by changeIconForAlliance.
    /// </summary>
    Texture2D picChancellor;
    Texture2D picViceChancellor;
    Texture2D picMVP;

    [NonSerialized] static private Color colorRequest = KBN._Global.RGB( 132, 40, 40 );
    /// <summary>
    /// Own messages use the Self colours, other players' use the Other colours, and whispers use
    /// the Whisper colours.
    /// </summary>
    Color colorSelfName = new Color( 0.000f, 0.337f, 0.129f, 1f );
    Color colorSelfMessage = new Color( 0.286f, 0.416f, 0.004f, 1f );
    Color colorWhisperName = new Color( 0.929f, 0.322f, 00f, 1f );
    Color colorWhisperMessage = new Color( 0.929f, 0.459f, 0.122f, 1f );
    Color colorOtherName = new Color( 0.51f, 0.263f, 0, 1f );
    Color colorOtherMessage = new Color( 0.505f, 0.317f, 0.11f, 1f );

    /// <summary>
    /// Gray used for every text of "notOnline" and "noUser" rows.
    /// </summary>
    Color colorNoUser = new Color( 0.49f, 0.490f, 0.49f, 1f );
    /// <summary>
    /// Used for "exception" and "award" text.
    /// </summary>
    public Color colorException;

    String allianceName;
    /// <summary>
    /// Copied from the row data and read by handleClick to build the profile request.
    /// </summary>
    int allianceId;
    int userId;
    String chatUserName;
    /// <summary>
    /// Returned by type; may hold "alc_rq_answer" even when the raw "type" field differs.
    /// </summary>
    String chatType;

    /// <summary>
    /// These flags are set by SetRowData and read by Draw to pick which controls to paint.
    /// </summary>
    bool g_isChatRules = false;
    bool g_isAllianceRequest = false;
    bool g_isException = false;
    /// <summary>
    /// Gates handleClick; system rows and, for most types, the player's own messages leave it
    /// false.
    /// </summary>
    bool canClickChatItem;
    bool isDisplayAllianceName = false;
    /// <summary>
    /// The "data" table of an "hConfirm" row, kept for handleHelp.
    /// </summary>
    Hashtable helpInfor;

    /// <summary>
    /// Paints inside a GUI group at rect, so every child rect is relative to the row's top-left
    /// corner. Always returns 0.
    /// </summary>
    public override int Draw()
    {
        GUI.BeginGroup( rect );

        // Rules and award rows paint only the icon, text and background for that layout.
        if ( g_isChatRules == true ) {
            bgChatRules.Draw();
            iconRules.Draw();
            chatRules.Draw();
        } else {
            if ( isDisplayAllianceName == true ) {
                alliance.Draw();
            }
            // Drawn in every normal row; SetRowData decides their visibility per message type.
            helpBg.Draw();
            helpBtn.Draw();
            userName.Draw();
            time.Draw();
            message.Draw();

            // Alliance requests replace the full-row background button with the answer and user
            // info buttons; btnUserInfo still opens the profile.
            if ( g_isAllianceRequest == true ) {
                answerBtn.Draw();
                btnUserInfo.Draw();
            } else {
                btnBackground.Draw();
            }

            // Exception rows have no type icon.
            if ( g_isException == false ) {
                iconType.Draw();
            }
        }

        GUI.EndGroup();

        return 0;
    }

    /// <summary>
    /// The row's message type as set by SetRowData.
    /// </summary>
    override public string type {
        get {
            return chatType;
        }
    }

    /// <summary>
    /// The sender's id as read from "userid".
    /// </summary>
    override public int uid {
        get {
            return userId;
        }
    }

    /// <summary>
    /// Opens the sender's profile. The ids are turned into strings for UserDetailInfo, and the menu
    /// is pushed with the zoom transition.
    /// </summary>
    void handleClick()
    {
        if ( canClickChatItem == false ) {
            return;
        }

        UserDetailInfo uinfo = new UserDetailInfo();
        uinfo.userId = "" + userId;
        uinfo.userName = chatUserName;
        uinfo.allianceId = "" + allianceId;
        uinfo.viewFrom = UserDetailInfo.ViewFromChat;
        MenuMgr.getInstance().PushMenu( "PlayerProfile", uinfo, "trans_zoomComp" );
    }

    /// <summary>
    /// Sends a help response for an "hConfirm" row. The request array is positional, so the order
    /// inviterId, cityId, type, dataId, dataLv, dataType must match what reqGiveHelp expects.
    /// </summary>
    void handleHelp()
    {
        UnityScript.Lang.Array inHash = new UnityScript.Lang.Array();
        inHash.Add( helpInfor[ "inviterId" ] );
        inHash.Add( helpInfor[ "cityId" ] );
        inHash.Add( helpInfor[ "type" ] );
        inHash.Add( helpInfor[ "dataId" ] );
        inHash.Add( helpInfor[ "dataLv" ] );
        inHash.Add( helpInfor[ "dataType" ] );
        // On a truthy "ok" the button is greyed out and the chat is told about the success with
        // the same help data.
        Util.HandlerStatus r = delegate( HashObject result ) {
            if ( RuntimeServices.ToBool( result[ "ok" ].Value ) ) {
                SetHelpButtonEnabled( false );
                MenuMgr.getInstance().Chat.giveHelpSuccess( helpInfor );
            }
        };

        // Error code "1901" also disables the button. The localized message is pushed only when
        // errorMsg is not null.
        Util.HandlerError e = delegate( string errorMsg,string errorCode ) {
            if ( errorCode == "1901" ) {
                SetHelpButtonEnabled( false );
            }

            string message = KBN.UnityNet.localError( errorCode,errorMsg,string.Empty );
            if ( errorMsg != null ) {
                ErrorMgr.instance().PushError( String.Empty,message );
            }
        };

        // The request runs asynchronously, and the handlers above run when it finishes.
        UnityNet.reqGiveHelp( inHash,r,e );
    }

    /// <summary>
    /// data must be a Hashtable; any other object makes t null, and the first t[...] lookup then
    /// throws. Cases "rule" and "award" return from inside the switch and skip the shared layout at
    /// the end.
    /// </summary>
    public override void SetRowData( System.Object data )
    {
        TextureMgr texMgr = TextureMgr.instance();
        picChancellor = texMgr.LoadTexture( "icon_Chancellors",TextureType.ICON );
        picViceChancellor = texMgr.LoadTexture( "icon_Vice_Chancellors",TextureType.ICON );
        picMVP = texMgr.LoadTexture( "mvp",TextureType.ICON );

        helpBg.setBackground( "chat_help_DialogBox",TextureType.DECORATION );

        // Compared with userId to tell the player's own messages from other players' messages.
        int tvUserId = Datas.instance().tvuid();
        Hashtable t = data as Hashtable;
        // Both buttons are wired to the same profile action before the type is known;
        // canClickChatItem decides later whether a click does anything.
        btnBackground.OnClick = new Action( handleClick );
        btnUserInfo.OnClick = new Action( handleClick );
        btnBackground.hasOnlyDownBackground( true );

        // Reset so that flags from the previous data do not carry over.
        g_isChatRules = false;
        g_isException = false;
        g_isAllianceRequest = false;
        isDisplayAllianceName = false;
        // Boo's ToBool treats a missing, null or zero value as false, so in that case the field
        // keeps its earlier value.
        if ( RuntimeServices.ToBool( t[ "userid" ] ) ) {
            userId = KBN._Global.INT32( t[ "userid" ] );
        }
        if ( RuntimeServices.ToBool( t[ "username" ] ) ) {
            chatUserName = (string)t[ "username" ];
        }
        // The branch is entered when an alliance id exists or a name is given. The name is shown
        // only if it is not the empty string. For example, allianceID 5 with allianceName ""
        // stores 5 but shows no name. Cases below may still override isDisplayAllianceName.
        if ( RuntimeServices.ToBool( t[ "allianceID" ] ) || !string.IsNullOrEmpty( KBN._Global.GetString( t[ "allianceName" ] ) ) ) {
            allianceId = KBN._Global.INT32( t[ "allianceID" ] );
            if ( !object.Equals( t[ "allianceName" ], string.Empty ) ) {
                alliance.txt = t[ "allianceName" ] + "";
                isDisplayAllianceName = true;
            } else {
                isDisplayAllianceName = false;
            }
        } else {
            isDisplayAllianceName = false;
        }

        // Defaults for all types: help controls hidden and the message at x 70, width 485. Help
        // and request cases change these values.
        helpBtn.SetVisible( false );
        helpBg.SetVisible( false );
        message.rect.x = 70;
        message.rect.width = 485;
        bool isHelpRequest = false;
        // An "additionalInfo" of "alc_rq_answer" replaces the raw type, so such rows take the
        // answer layout.
        chatType = (string)t[ "type" ];
        if ( object.Equals( t[ "additionalInfo" ], "alc_rq_answer" ) ) {
            chatType = "alc_rq_answer";
        }

        answerBtn.SetVisible( false );
        // A type not listed here keeps the defaults above and goes straight to the shared layout.
        switch ( chatType ) {


                // Shows the localized alliance label as the sender. The answer button stays hidden
                // with an empty action, and the alliance name is cleared.
                case "alc_rq_answer":
                userName.txt = KBN.Datas.getArString( "Common.Alliance" );
                time.txt = (string)t[ "time" ];
                message.txt = (string)t[ "message" ];
                changeIconForAlliance( Convert.ToInt32( t[ "title" ] ),Convert.ToBoolean( t[ "isMVP" ] ) );
                canClickChatItem = true;
                if ( userId != tvUserId ) {
                    changeTextColor( "#842828ff","#842828ff" );
                } else {
                    changeTextColor( "#005621ff","#736a01ff" );
                }

                answerBtn.SetVisible( false );
                isDisplayAllianceName = false;
                alliance.txt = string.Empty;
                answerBtn.OnClick = new Action( () => {} );
                break;

            // The message is narrowed to 420 to leave room for the request buttons. The alliance
            // label shows the request kind instead of the alliance name: requestType 1 is
            // resource, 0 is reinforce, and any other value is march.
            case "alliance_req":
                g_isAllianceRequest = true;
                userName.txt = (string)t[ "username" ];
                time.txt = (string)t[ "time" ];
                message.txt = (string)t[ "message" ];
                message.rect.width = 420;
                changeIconForAlliance( Convert.ToInt32( t[ "title" ] ),Convert.ToBoolean( t[ "isMVP" ] ) );
                canClickChatItem = true;
                if ( userId != tvUserId ) {
                    changeTextColor( "#842828ff","#842828ff" );
                } else {
                    changeTextColor( "#005621ff","#736a01ff" );
                }

                answerBtn.SetVisible( true );
                isDisplayAllianceName = true;
                if ( KBN._Global.INT32( t[ "requestType" ] ) == 1 ) {
                    alliance.txt = KBN.Datas.getArString( "Alliance.ResourceRequest" );
                } else if ( KBN._Global.INT32( t[ "requestType" ] ) == 0 ) {
                    alliance.txt = KBN.Datas.getArString( "Alliance.ReinforceRequest" );
                } else {
                    alliance.txt = KBN.Datas.getArString( "Alliance.MarchRequest" );
                }

                // The closure captures t and reads the coordinates and id only when clicked.
                // requestType 1 opens MarchMenu as type 1 and passes the resources; anything else
                // opens it as type 2. requestId is read as 64-bit and cast to int.
                answerBtn.OnClick = new Action( () => {
                                        int i, j;
                                        int rId;
                                        i = KBN._Global.INT32( t[ "requestX" ] );
                                        j = KBN._Global.INT32( t[ "requestY" ] );
                                        rId = (int)KBN._Global.INT64( t[ "requestId" ] );
                                        if ( t[ "requestType" ] != null && KBN._Global.INT32( t[ "requestType" ] ) == 1 ) { // Resource Request
                                            MenuMgr.getInstance().PushMenu( "MarchMenu", new Hashtable() { { "x",i }, { "y",j }, { "type",1 }, { "requestUser",t[ "username" ] }, { "requestId",rId }, { "res",t[ "res" ] }, { "resArr",t[ "resArr" ] } }, "trans_zoomComp" );
                                        } else { // March or Reinforce Request
                                            MenuMgr.getInstance().PushMenu( "MarchMenu", new Hashtable() { { "x",i }, { "y",j }, { "type",2 }, { "requestUser",t[ "username" ] }, { "requestId",rId } }, "trans_zoomComp" );
                                        }
                                    } );
                break;

            // Help background shown and the message moved to x 100. The row is not clickable.
            case "fInitiate":
                helpBg.SetVisible( true );
                canClickChatItem = false;
                message.rect.x = 100;
                userName.txt = (string)t[ "username" ];
                message.txt = (string)t[ "message" ];
                time.txt = (string)t[ "time" ];
                iconType.mystyle.normal.background = picAlliance;
                message.mystyle.normal.textColor = colorSelfMessage;
                break;
            // Width 300 leaves room for the help button. Type "1" names a building through
            // "buildingName.b" plus dataType, and type "2" names a tech through "techName.t".
            // isHelpRequest later enforces a minimum message height.
            case "hConfirm":
                helpBtn.SetVisible( true );
                helpBg.SetVisible( true );
                message.rect.x = 100;
                message.rect.width = 300;
                isHelpRequest = true;
                canClickChatItem = false;
                helpInfor = (Hashtable)t[ "data" ];
                userName.txt = (string)helpInfor[ "inviterName" ];
                if ( object.Equals( helpInfor[ "type" ], "1" ) ) {
                    message.txt = Datas.getArString( "AllianceHelp.PleaseHelpMe",new UnityScript.Lang.Array( helpInfor[ "dataLv" ],KBN.Datas.getArString( "buildingName.b" + helpInfor[ "dataType" ] ) ) );
                } else if ( object.Equals( helpInfor[ "type" ], "2" ) ) {
                    message.txt = Datas.getArString( "AllianceHelp.PleaseHelpMe",new UnityScript.Lang.Array( helpInfor[ "dataLv" ],KBN.Datas.getArString( "techName.t" + helpInfor[ "dataType" ] ) ) );
                }

                time.txt = (string)t[ "time" ];
                helpBtn.OnClick = new Action( handleHelp );
                SetHelpButtonEnabled( true );
                helpBtn.txt = KBN.Datas.getArString( "Common.Help" );
                iconType.mystyle.normal.background = picAlliance;
                message.mystyle.normal.textColor = colorSelfMessage;
                break;
            // The row height is the larger of the icon height (119) and the wrapped text height,
            // and the shorter one is centred. For example, text 59 high gives a row 119 high with
            // the text at y 30.
            case "rule": {
                FontMgr.SetStyleFont( mystyle,FontSize.FONTSIZE_SMALL,FontType.VEC );
                mystyle.wordWrap = true;
                g_isChatRules = true;
                iconRules.rect = new Rect( 30,0,118,119 );
                iconRules.useTile = true;
                iconRules.tile = TextureMgr.instance().ElseIconSpt().GetTile( "ui_chat_npc" );

                chatRules.txt = KBN.Datas.getArString( "Chat.ChatRules" ) + ":" + KBN.Datas.getArString( "Chat.Rules" );
                chatRules.mystyle.normal.textColor = colorOtherName;
                chatRules.SetFont( FontSize.FONTSIZE_SMALL );
                float chatRulesHeight = chatRules.mystyle.CalcHeight( new GUIContent( chatRules.txt ),chatRules.rect.width );
                chatRules.rect.height = chatRulesHeight;

                if ( iconRules.rect.height >= chatRulesHeight ) {
                    bgChatRules.rect.height = iconRules.rect.height;
                    rect.height = iconRules.rect.height;
                    chatRules.rect.y = ( iconRules.rect.height - chatRulesHeight ) / 2;
                } else {
                    bgChatRules.rect.height = chatRulesHeight;
                    rect.height = chatRulesHeight;
                    iconRules.rect.y = ( chatRulesHeight - iconRules.rect.height ) / 2;
                }

                isDisplayAllianceName = false;
                return;
            }

                // Same sizing as "rule" but with a 100-pixel icon taken from the item id, and 10
                // extra pixels when the icon is taller. For example, text 40 high gives text y 30
                // and row height 110.
                case "award": {
                    FontMgr.SetStyleFont( mystyle, FontSize.FONTSIZE_SMALL, FontType.VEC );
                    mystyle.wordWrap = true;
                    g_isChatRules = true;

                    iconRules.rect = new Rect( 38, 5, 100, 100 );
                    iconRules.useTile = true;
                    iconRules.tile = TextureMgr.instance().ElseIconSpt().GetTile( Datas.instance().getImageName( Convert.ToInt32(t["itemId"]) ));


                    chatRules.SetFont( FontSize.FONTSIZE_SMALL );
                    chatRules.txt = (string)t[ "message" ];
                    chatRules.mystyle.normal.textColor = colorException;

                    float chatRulesHeight = chatRules.mystyle.CalcHeight( new GUIContent( chatRules.txt ),chatRules.rect.width );
                    chatRules.rect.height = chatRulesHeight;

                    if ( iconRules.rect.height >= chatRulesHeight ) {
                        bgChatRules.rect.height = iconRules.rect.height;
                        rect.height = iconRules.rect.height + 10;
                        chatRules.rect.y = ( iconRules.rect.height - chatRulesHeight ) / 2;
                    } else {
                        bgChatRules.rect.height = chatRulesHeight;
                        rect.height = chatRulesHeight;
                        iconRules.rect.y = ( chatRulesHeight - iconRules.rect.height ) / 2;
                    }

                    isDisplayAllianceName = false;
                    return;
                }

                // "to" holds the intended recipient. Time is blanked, all text is gray, and the
                // row cannot be clicked.
                case "notOnline":
                case "noUser": {
                    userName.txt = (string)t[ "username" ];
                    time.txt = string.Empty;
                    if ( chatType.Equals( "notOnline" ) ) {
                        message.txt = t[ "to" ] + " " + KBN.Datas.getArString( "Chat.NotOnline" );
                    } else if ( chatType.Equals( "noUser" ) ) {
                        message.txt = t[ "to" ] + " " + KBN.Datas.getArString( "Chat.UserNotExist" );
                    }

                    canClickChatItem = false;
                    isDisplayAllianceName = false;
                    iconType.mystyle.normal.background = picWhisper;
                    userName.mystyle.normal.textColor = colorNoUser;
                    message.mystyle.normal.textColor = colorNoUser;
                    time.mystyle.normal.textColor = colorNoUser;
                }
                break;

                // Setting g_isException hides the type icon in Draw.
                case "exception": {
                    g_isException = true;
                    canClickChatItem = false;
                    isDisplayAllianceName = false;
                    time.txt = (string)t[ "time" ];
                    userName.txt = (string)t[ "username" ];
                    message.txt = (string)t[ "message" ];
                    userName.mystyle.normal.textColor = colorException;
                    message.mystyle.normal.textColor = colorException;
                }
                break;
                // The player's own global messages cannot be clicked; other players' messages open
                // a profile.
                case "globle": {
                    userName.txt = (string)t[ "username" ];
                    time.txt = (string)t[ "time" ];
                    message.txt = (string)t[ "message" ];
                    iconType.mystyle.normal.background = picGlobal;
                    if ( userId != tvUserId ) {
                        userName.mystyle.normal.textColor = colorOtherName;
                        message.mystyle.normal.textColor = colorOtherMessage;
                        time.mystyle.normal.textColor = colorOtherName;
                        canClickChatItem = true;
                    } else {
                        userName.mystyle.normal.textColor = colorSelfName;
                        message.mystyle.normal.textColor = colorSelfMessage;
                        time.mystyle.normal.textColor = colorSelfName;
                        canClickChatItem = false;
                    }
                }
                break;
                // The name text becomes "sender [WhisperTo recipient]", which the layout below may
                // clip.
                case "whisper": {
                    userName.txt = t[ "username" ] + " [" + KBN.Datas.getArString( "Common.WhisperTo" ) + " " + t[ "to" ] + "]";
                    time.txt = (string)t[ "time" ];
                    message.txt = (string)t[ "message" ];
                    iconType.mystyle.normal.background = picWhisper;
                    userName.mystyle.normal.textColor = colorWhisperName;
                    message.mystyle.normal.textColor = colorWhisperMessage;
                    time.mystyle.normal.textColor = colorWhisperName;
                    if ( userId == tvUserId ) {
                        canClickChatItem = false;
                    } else {
                        canClickChatItem = true;
                    }
                }
                break;
                // Unlike the request cases, a null isMVP is treated as false here.
                case "alliance":
                case "allianceOfficer": {
                    isDisplayAllianceName = false;
                    userName.txt = (string)t[ "username" ];
                    time.txt = (string)t[ "time" ];
                    message.txt = (string)t[ "message" ];
                    changeIconForAlliance( Convert.ToInt32( t[ "title" ] ),t[ "isMVP" ] == null ? false : Convert.ToBoolean( t[ "isMVP" ] ) );
                    if ( userId != tvUserId ) {
                        userName.mystyle.normal.textColor = colorOtherName;
                        message.mystyle.normal.textColor = colorOtherMessage;
                        time.mystyle.normal.textColor = colorOtherName;
                        canClickChatItem = true;
                    } else {
                        userName.mystyle.normal.textColor = colorSelfName;
                        message.mystyle.normal.textColor = colorSelfMessage;
                        time.mystyle.normal.textColor = colorSelfName;
                        canClickChatItem = false;
                    }
                }
                break;
                case "one2one": {
                    userName.txt = (string)t[ "username" ];
                    time.txt = (string)t[ "time" ];
                    message.txt = (string)t[ "message" ];
                    iconType.mystyle.normal.background = picWhisper;
                    if ( userId != tvUserId ) {
                        userName.mystyle.normal.textColor = colorOtherName;
                        message.mystyle.normal.textColor = colorOtherMessage;
                        time.mystyle.normal.textColor = colorOtherName;
                        canClickChatItem = true;
                    } else {
                        userName.mystyle.normal.textColor = colorSelfName;
                        message.mystyle.normal.textColor = colorSelfMessage;
                        time.mystyle.normal.textColor = colorSelfName;
                        canClickChatItem = false;
                    }
                }
                break;
        }

        // Medium font while measuring the name line.
        FontMgr.SetStyleFont( mystyle,FontSize.FONTSIZE_MEDIUM,FontType.VEC );
        mystyle.wordWrap = true;

        userName.SetFont();
        alliance.SetFont();
        time.SetFont();
        message.SetFont( FontSize.FONTSIZE_SMALL );

        // Default name width; whisper rows without an alliance name get 440.
        userName.rect.width = 280;
        float height;
        if ( isDisplayAllianceName == true ) {
            UnityEngine.Vector2 sizeTime, sizeRank;

            // For long whisper names the "[WhisperTo recipient]" suffix is kept whole and only the
            // sender name is clipped, with "..." added. For example, with width 280, "..."
            // measuring 15 and the suffix 120, the sender is clipped to 145.
            if ( chatType == "whisper" ) {
                float userNameWidth = userName.rect.width;
                if ( KBN._Global.GUICalcWidth( mystyle,userName.txt ) > userNameWidth ) {
                    string username = KBN._Global.GetString( t[ "username" ] );
                    string to = " [" + KBN.Datas.getArString( "Common.WhisperTo" ) + " " + t[ "to" ] + "]";
                    Vector2 sizeTo = mystyle.CalcSize( new GUIContent( to ) );
                    string clipChar = "...";

                    // calculate region for username display
                    userNameWidth -= KBN._Global.GUICalcWidth( mystyle,clipChar );
                    userNameWidth -= sizeTo.x;

                    username = KBN._Global.GUIClipToWidth( mystyle,username,userNameWidth );
                    username = username + clipChar;

                    userName.txt = username + to;
                }
            } else {
                userName.ClipText();
            }

            alliance.ClipText();
            // Measured against Screen.width, so the text wraps only if it is wider than the
            // screen.
            height = userName.mystyle.CalcHeight( new GUIContent( userName.txt + alliance.txt ),Screen.width );
            sizeRank = alliance.mystyle.CalcSize( new GUIContent( alliance.txt ) );
            sizeTime = time.mystyle.CalcSize( new GUIContent( time.txt ) );
            // Right-aligns the alliance label just left of the time text. For example, time xMax
            // 550, time width 80 and label width 100 give x 360 and width 108.
            alliance.rect = new Rect( time.rect.xMax - sizeTime.x - sizeRank.x - 10,alliance.rect.y,sizeRank.x + 8,sizeRank.y );
            if ( chatType == "one2one" ) {
                sizeTime = time.mystyle.CalcSize( new GUIContent( time.txt ) );
                alliance.rect = new Rect( time.rect.xMax - sizeTime.x - sizeRank.x - 10,alliance.rect.y,sizeRank.x + 8,sizeRank.y );
            }
        } else {
            if ( chatType == "whisper" ) {
                userName.rect.width = 440;
            }

            userName.ClipText();
            alliance.ClipText();
            height = userName.mystyle.CalcHeight( new GUIContent( userName.txt ),Screen.width );
        }

        // The message and help background positions below depend on this height.
        userName.rect.height = height;

        // Message starts 15 below the name line; the help background starts 10 above the message.
        message.rect.y = userName.rect.y + userName.rect.height + 15;
        helpBg.rect.y = message.rect.y - 10;

        // Small font for measuring the message.
        FontMgr.SetStyleFont( mystyle,FontSize.FONTSIZE_SMALL,FontType.VEC );
        mystyle.wordWrap = true;
        // Adds 10 of padding; help requests are raised to at least 70 so the help button fits.
        height = message.mystyle.CalcHeight( new GUIContent( message.txt ),message.rect.width );
        message.rect.height = height + 10;

        if ( isHelpRequest == true && message.rect.height < 70 ) {
            message.rect.height = 70;
        }

        // The help background extends 10 below the message.
        helpBg.rect.height = message.rect.height + 10;

        // Rows with a visible help background get 10 extra at the bottom. For example, name y 0
        // and height 20 put the message at y 35; a help request raised to height 70 ends at 105,
        // so the row is 115.
        if ( helpBg.isVisible() == true ) {
            rect.height = message.rect.yMax + 10;
            btnBackground.rect.height = rect.height;
        } else {
            rect.height = message.rect.yMax;
            btnBackground.rect.height = rect.height;
        }
    }

    /// <summary>
    /// MVP wins over title. Title 1 and 2 pick the two officer icons, and every other value falls
    /// back to the alliance icon.
    /// </summary>
    public override void changeIconForAlliance( int title,bool isMVP )
    {
        Texture2D picFace = null;
        if ( isMVP ) {
            picFace = picMVP;
        } else if ( title == 1 ) {
            picFace = picChancellor;
        } else if ( title == 2 ) {
            picFace = picViceChancellor;
        } else {
            picFace = picAlliance;
        }

        iconType.mystyle.normal.background = picFace;
    }

    /// <summary>
    /// Colours are HTML hex strings; the time text reuses the name colour.
    /// </summary>
    protected override void changeTextColor( string colorName,string colorMessage )
    {
        userName.mystyle.normal.textColor = Constant.ColorValue.FromHTMLHexString( colorName );
        message.mystyle.normal.textColor = Constant.ColorValue.FromHTMLHexString( colorMessage );
        time.mystyle.normal.textColor = Constant.ColorValue.FromHTMLHexString( colorName );
    }

    /// <summary>
    /// Disables the button and swaps its textures between the Brown and Gray sets. For example,
    /// false loads "button_ChatHelp_Gray_normal" and "button_ChatHelp_Gray_down".
    /// </summary>
    protected override void SetHelpButtonEnabled( bool enabled )
    {
        helpBtn.SetDisabled( !enabled );
        String colorSuffix = enabled ? "Brown" : "Gray";
        helpBtn.mystyle.normal.background = TextureMgr.instance().LoadTexture( String.Format( "button_ChatHelp_{0}_normal",colorSuffix ),TextureType.BUTTON );
        helpBtn.mystyle.active.background = TextureMgr.instance().LoadTexture( String.Format( "button_ChatHelp_{0}_down",colorSuffix ),TextureType.BUTTON );
    }
}
