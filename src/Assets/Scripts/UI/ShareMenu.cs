/*
 * Runs the share screen, covering the Facebook connection, invites by Facebook, mail or SMS, and a
 * help button. OnPush asks the server for an invite code once and shows the current Facebook login
 * state. NativeCaller reports results back as notifications, which handleNotification sends to the
 * share* handlers. shareLoginOk sends the Facebook login data to share.php. shareSendInvite
 * reports invites to share.php, records the share count and session history in Datas, and sets the
 * share popup interval. Server replies go to shareResult, which grants gems and items. The
 * fb_login_sended flag stops a second login report until a logout or a failed login clears it.
 */
using UnityEngine;
using System.Collections;
using Boo.Lang;

[System.Serializable]
public class NewShareMenu : Menu {
    
    //title
    public MenuHead clone_menuHead;
    public MenuHead menuHead;

    public Label l_rect;
    public Label l_title1;
    public Label l_title2;
    public Button btn_logInOut;

    [SerializeField]
    private Button btn_help;
    [SerializeField]
    private Button btn_fbPost;

    public Button btn_fbInvite;
    public Button btn_mail;
    public Button btn_sms;

    private string displayName = null;
    private bool connected = false;
    /// <summary>
    /// Set to true by shareResult. Cleared on logout or a failed login so the next successful login
    /// is reported again.
    /// </summary>
    private bool fb_login_sended = false;
    
    /// <summary>
    /// Empty means no code is held yet. OnPush requests one in that case, and the Facebook post
    /// button stays grey until a code arrives.
    /// </summary>
    private string inviteCode;
    private string fbPostUrl;
    private string fbPostImageUrl;
    private string serverName;

    /// <summary>
    /// The following keys are set in the inspector and passed to the localized-string lookup. The
    /// invite description string must hold a {0} placeholder for the code.
    /// </summary>
    [SerializeField]
    private string inviteCodeDescKey;
    [SerializeField]
    private string facebookPostButtonKey;
    [SerializeField]
    private string facebookPostTitleKey;
    [SerializeField]
    private string facebookPostContentKey;
    [SerializeField]
    private string facebookPostActionKey;
    
    public override void Init()
    {
        //title
        menuHead = (MenuHead)GameObject.Instantiate(clone_menuHead);
        menuHead.Init();
        menuHead.setTitle(KBN.Datas.getArString("Common.Share"));
        frameTop.rect = new Rect(0,69,frameTop.rect.width,frameTop.rect.height);
        fb_login_sended = false;

        if(!background)
            background = TextureMgr.instance().LoadTexture("ui_bg_wood", TextureType.DECORATION);

        btn_logInOut.OnClick = new System.Action<object>(btnHander);
        btn_fbInvite.OnClick = new System.Action<object>(btnHander);
        btn_mail.OnClick = new System.Action<object>(btnHander);
        btn_sms.OnClick = new System.Action<object>(btnHander);
        // The Facebook post button has its own handler. The other buttons share btnHander and are
        // told apart by clickParam.
        btn_fbPost.OnClick = new System.Action<object>(OnClickFacebookPost);

        btn_help.mystyle.normal.background = TextureMgr.instance().LoadTexture("icon_i", TextureType.DECORATION);
        btn_help.mystyle.hover.background = TextureMgr.instance().LoadTexture("icon_i", TextureType.DECORATION);
        btn_help.OnClick = new System.Action<object>(OnClickHelp);

        btn_fbInvite.clickParam = "INVITE";
        btn_mail.clickParam = "MAIL";
        btn_sms.clickParam = "SMS";
        
        btn_fbInvite.txt = KBN.Datas.getArString("Share.Btn_Facebook");
        btn_mail.txt = KBN.Datas.getArString("Share.Btn_Mail");
        btn_sms.txt = KBN.Datas.getArString("Share.Btn_SMS");
        btn_fbPost.txt = KBN.Datas.getArString(facebookPostButtonKey);
        
        // On Android without SMS service, the SMS button gets EnableBlueButton(false). Its click
        // handler is still set.
        if(Application.platform == RuntimePlatform.Android && !NativeCaller.IsSMSServiceProvided())
            btn_sms.EnableBlueButton(false);

        l_title1.SetFont(FontSize.LARGE, FontType.BOLD);
        l_title2.SetFont(FontSize.LARGE, FontType.BOLD);
            
        // Clearing these makes the next OnPush request a fresh invite code.
        inviteCode = string.Empty;
        fbPostUrl = string.Empty;
        l_title2.txt = KBN.Datas.getArString("Share.ShareTitle2");
    }


    private bool HasInviteCode
    {
        get {
            return !string.IsNullOrEmpty(inviteCode);
        }
    }


    /// <summary>
    /// NativeCaller results arrive as notification names. The body is a string whose format differs
    /// for each notification.
    /// </summary>
    public override  void  handleNotification(string type, object body)
    {
        switch(type)
        {
            case "ShareLogOutOK":
            {
                fb_login_sended = false;
                shareLogoutOk(body as string);
                break;
            }
            case "ShareLogInOK":
            {
                shareLoginOk(body as string);
                break;
            }
            case "ShareLogInFailed":
            {
                fb_login_sended = false;
                shareLoginFailed(body as string);
                break;
            }
            case "ShareSendOK":
            {
                shareSendOk(body as string);
                break;
            }
            case "ShareSendInvite":
            {
                shareSendInvite(body as string);
                break;
            }
            case "ShareSendFBPostOK":
            {
                OnFacebookPostOK(body as string);
                break;
            }
            case "ShareSendFBPostFailed":
            {
                OnFacebookPostFailed(body as string);
                break;
            }
        }


    }

    void OnFacebookPostOK(string str)
    {
        KBN._Global.Log("[NewShareMenu OnFacebookPostOK] returned string: " + str);
    }

    void OnFacebookPostFailed(string str)
    {
        KBN._Global.Log("[NewShareMenu OnFacebookPostFailed] returned string: " + str);
    }

    /// <summary>
    /// The status is shown at once from the native login state. If an invite code is requested, the
    /// success or failure callback shows it again with the new code state.
    /// </summary>
    public override void OnPush(object param)
    {
        base.OnPush(param);
        NewShareMenu _self = this;
        menuHead.setTitle(KBN.Datas.getArString("Common.Share"));
        
        if(string.IsNullOrEmpty(inviteCode))
            _self.ReqInviteCode();
        
        _self.showStatus(NativeCaller.IsShareLogin(NativeCaller.SHARE_FB));
    }

    void ReqInviteCode()
    {
        string subPath = "inviteCode.php";
        Hashtable paramList = new Hashtable();
        paramList.Add("op", "get_invite_code");
        // Success fills the invite code and post data. Failure resets them and the subtitle, so
        // both paths end in showStatus.
        KBN.UnityNet.reqWWW(subPath, paramList, new System.Action<HashObject>(OnReqInviteCodeSuccess), new System.Action<string, string>(OnReqInviteCodeFailure));
    }
    
    void OnReqInviteCodeSuccess(HashObject ho)
    {
        NewShareMenu _self = this;
        
        inviteCode = KBN._Global.GetString(ho["invite_code"]);
        fbPostUrl = KBN._Global.GetString(ho["callback_url"]);
        fbPostImageUrl = KBN._Global.GetString(ho["image_url"]);
        serverName = KBN._Global.GetString(ho["world_name"]);
        // Replaces the generic subtitle with the localized description, with the code put into it.
        l_title2.txt = string.Format(KBN.Datas.getArString(inviteCodeDescKey), inviteCode);
        _self.showStatus(NativeCaller.IsShareLogin(NativeCaller.SHARE_FB));
    }
    
    void OnReqInviteCodeFailure(string errorMsg, string errorCode)
    {
        NewShareMenu _self = this;
        
        l_title2.txt = KBN.Datas.getArString("Share.ShareTitle2");
        inviteCode = string.Empty;
        fbPostUrl = string.Empty;
        _self.showStatus(NativeCaller.IsShareLogin(NativeCaller.SHARE_FB));
    }

    public override  void    shareSendOk(string str)
    {

    }
    
    /// <summary>
    /// The body is a share type number as a string. Only the Facebook type changes the display.
    /// </summary>
    public override  void    shareLogoutOk(string str)
    {
        var _self = this;
        int type = KBN._Global.INT32(str);
        switch(type)
        {
            #region _LoginFB
            case NativeCaller.SHARE_FB:
            {

                _self.showStatus(false);
                break;
            }
            #endregion
        }
    }







    /// <summary>
    /// Expects a body of the form "type:data", split at the first colon. For example, a body of
    /// "&lt;fb type&gt;:{...}" gives the type number and the JSON text that follows.
    /// </summary>
    public override  void    shareLoginOk(string str)
    {
        var _self = this;
        
        string dataStr=null;
        KBN._Global.Log("dev ShareLoginOk 0 withStr:"+dataStr);
        // Does nothing unless this menu is currently open in MenuMgr.
        if( !MenuMgr.getInstance().hasMenuByName(this.menuName) )
            return;
        
        int pos = str.IndexOf(":"[0]);
        int type = KBN._Global.INT32(str.Substring(0,pos)) ; 
        dataStr = str.Substring(pos+1) ;

        Hashtable sendHash = new Hashtable();
        HashObject hashObj=null;
        switch(type)
        {
            #region _LoginFB
        case NativeCaller.SHARE_FB:
            {
                _self.showStatus(true);
                // The Facebook status is updated even when the server report is skipped because it
                // was already sent.
                if( fb_login_sended )
                    return;
                
                hashObj =   new JSONParse().Parse(dataStr);  
                sendHash["type"] = "fb" ;
                sendHash["action"] = "login" ;
                // Every top-level key of the native login JSON is copied into the request beside
                // type "fb" and action "login".
                var keys = KBN._Global.GetObjectKeys(hashObj);
                foreach( string key in keys )
                {
                    sendHash[key] = KBN.Datas.getHashObjectValue(hashObj,key);
                }

                KBN.UnityNet.reqWWW("share.php", sendHash, new System.Action<HashObject>(this.shareResult), null) ;

                break;
            }
            #endregion

        }
    }
    
    public override  void    shareLoginFailed(string str)
    {


        // The error popup appears only when a menu named "ShareMenu" is open.
        if( MenuMgr.getInstance().hasMenuByName("ShareMenu") )
        {
            ErrorMgr.instance().PushError("", KBN.Datas.getArString("Share.LoginFailed_Content"),true,KBN.Datas.getArString("Common.OK"),null);
        }
        
    }





    
    /// <summary>
    /// Expects a body of the form "type,id1,id2,...". The type is parsed from the first field, the
    /// ids are everything after the first two characters, and the count is the number of fields
    /// after the type. For example, "3,a,b" gives ids "a,b" and a count of 2. An unknown type means
    /// no request is sent and no counters change.
    /// </summary>
    public override  void    shareSendInvite(string str)
    {
        string[] tmpStr = str.Split(","[0]);
        int shareType = KBN._Global.INT32(tmpStr[0]) ;
        string ids = str.Substring(2);
        int cnt = tmpStr.Length-1 ;  
        string platformFlag = null;

        KBN._Global.Log("result:"+str);
        switch (shareType)
        {
            #region SHARE_EMAIL
        case NativeCaller.SHARE_EMAIL:
        {
            platformFlag = "email";
            break;
        }
            #endregion

            #region SHARE_SMS
        case NativeCaller.SHARE_SMS:
        {
            platformFlag = "sms";
            break;
        }
            #endregion
        
            #region _LoginFB
        case NativeCaller.SHARE_FB:
        {
            platformFlag = "fb" ;
            break;
        }
            #endregion
        }
        

        if( null != platformFlag )
        { 
            KBN.UnityNet.reqWWW("share.php", 
                    new Hashtable(){{"type",platformFlag},{"action","invite"},{"invites",cnt},{"inviteIds",ids}} , 
                    new System.Action<HashObject>(this.shareResult),
                    null
                );
            
            
            // === SET SHARE INFO ===
            int shareCnt = global::Datas.instance().getShareCnt();
            // The total share count grows by the number of invitees sent this time.
            global::Datas.instance().setShareCnt(shareCnt+cnt);
            int session = global::Datas.instance().getSessionCnt();
            
            // Last, Last2 and Last3 hold the sessions of the three most recent shares. Three or
            // more invitees fill all three with the current session. Two shift Last2 into Last3
            // and set the other two to the current session. One shifts each slot down by one. A
            // count of 0 leaves them as they were.
            if( cnt >= 3 )
            {
                global::Datas.instance().setLast3ShareSessions(session) ;
                global::Datas.instance().setLast2ShareSessions(session) ;
                global::Datas.instance().setLastShareSessions(session) ;
            }
            else if( cnt==2 )
            {
                global::Datas.instance().setLast3ShareSessions(global::Datas.instance().getLast2ShareSessions());
                global::Datas.instance().setLastShareSessions(session) ;
                global::Datas.instance().setLast2ShareSessions(session) ;
            }
            else if( cnt==1 )
            {
                global::Datas.instance().setLast3ShareSessions(global::Datas.instance().getLast2ShareSessions());
                global::Datas.instance().setLast2ShareSessions(global::Datas.instance().getLastShareSessions());
                global::Datas.instance().setLastShareSessions(session) ;
            }
            
            //---- adjust pop menu setting:
            HashObject popSetting = new HashObject(new Hashtable{
                { "lv1",new Hashtable{{"sessionCount",3},{"shareCount",9999999}}},
                { "lv2",new Hashtable{{"sessionCount",10},{"shareCount",3}}},
                { "lv3",new Hashtable{{"sessionCount",25},{"shareCount",3}}},
                { "lv4",new Hashtable{{"sessionCount",50},{"shareCount",3}}}
            }); 
            
            if( !object.ReferenceEquals(global::Datas.instance().sharePopSetting(),null) )
                popSetting = global::Datas.instance().sharePopSetting();
            // The number of sessions spanned by the last three shares. For example, Last 20 and
            // Last3 12 give 8.
            int sessionCount = global::Datas.instance().getLastShareSessions() - global::Datas.instance().getLast3ShareSessions();
            int len = KBN._Global.GetObjectKeys(popSetting).Length;
            if( len > 0 )
            {
                // Checks lv2 up to lvN, where N is the number of keys, and uses the first level
                // whose sessionCount is above the span. With a span of 8 and the defaults, lv2
                // (10) is chosen and the interval becomes 10. A span at or above every level
                // leaves the interval unchanged.
                for(var i=2; i<=len; i++)
                {
                    int requireSc = KBN._Global.INT32(popSetting["lv"+i]["sessionCount"]);
                    if( sessionCount < requireSc )
                    {
                        global::Datas.instance().setPopupShareMenuInterval(requireSc);
                        break;
                    }
                }
            }
        }
        
    }
    
    /// <summary>
    /// Handles share.php replies for both login and invite. Setting fb_login_sended here blocks
    /// later login reports until it is cleared.
    /// </summary>
    void    shareResult(HashObject   result)
    {
        int gemsCount=0;
        System.Array items=null;
        string itemId=null;
        int itemCount=0;
        int itemIdInt=0 ;
        bool    hasGetItem=false; 
        fb_login_sended = true;
        // Gems are added and a message is shown only when the reply holds a positive "gems" value.
        if( !object.ReferenceEquals(result["gems"],null) )
            gemsCount = KBN._Global.INT32(result["gems"]);
        if( gemsCount>0 )
        {
            Payment.instance().AddGems(gemsCount);
            MenuMgr.getInstance().PushMessage(KBN.Datas.getArString("Share.Get_Gems"));
        }
        if( !object.ReferenceEquals(result["items"],null) )
            items = KBN._Global.GetObjectKeys(result["items"]);
        
        if( items != null )
        {
            for(int i =0 ;i < items.Length;++i)
            {
                string key = (string)items.GetValue(i);
                itemId = key;
                // The item id is read from the key starting at its sixth character. For example, a
                // key "abcde42" gives id 42.
                itemIdInt = KBN._Global.INT32(itemId.Substring(5));
                itemCount = KBN._Global.INT32(result["items"][itemId]);
                if( itemCount>0 )
                {
                    hasGetItem = true;
                    MyItems.instance().AddItem(itemIdInt,itemCount);
                }
            }
        }
        // One message is shown for all items, and only if at least one had a positive count.
        if( hasGetItem)
            MenuMgr.getInstance().PushMessage(KBN.Datas.getArString("Share.Get_Gifts"));


    }


    /// <summary>
    /// Refreshes the title, the connect button's label and clickParam, and the invite and post
    /// button colours to match the Facebook state.
    /// </summary>
    private void showStatus(bool connected)
    {
        var _self =this;
        this.connected = connected;
        
        if( connected )
        {	
            l_title1.txt = KBN.Datas.getArString("Share.Logged_Title");	
            btn_logInOut.txt = KBN.Datas.getArString("Share.Btn_Disconnect");	
            btn_logInOut.clickParam ="LOGOUT";
            btn_fbInvite.changeToOrange();
            btn_fbInvite.clickParam = "INVITE";
            // The post button turns orange only when connected and an invite code is held.
            if(_self.HasInviteCode)
            {
                btn_fbPost.changeToOrange();
            }
            else
            {
                btn_fbPost.changeToGreyNew();
            }
        }
        else
        {
            l_title1.txt = KBN.Datas.getArString("Share.NoLogged_Title");	
            btn_logInOut.txt = KBN.Datas.getArString("Share.Btn_Connect");	
            btn_logInOut.clickParam ="LOGIN";
            btn_fbInvite.changeToGreyNew();
            // An empty clickParam matches no case in btnHander, so clicking invite while
            // disconnected does nothing.
            btn_fbInvite.clickParam = string.Empty;
            btn_fbPost.changeToGreyNew();
        }




        // On Android, LockScreen("false") is called each time the status is shown.
        if( Application.platform == RuntimePlatform.Android )  
            GameMain.instance().LockScreen("false");
    }
    
    
    void btnHander(object clickParam)
    {
        var _self = this;
        switch(clickParam as string)
        {
            case "LOGIN": 
            {
                NativeCaller.LoginShare( NativeCaller.SHARE_FB);
                break;
            }
            case "LOGOUT": 
            {
                // The screen shows disconnected at once. The ShareLogOutOK notification later sets
                // the same state and clears fb_login_sended.
                NativeCaller.LogoutShare( NativeCaller.SHARE_FB);
                _self.showStatus(false);
                break;
            }
            case "INVITE": 
            {
                NativeCaller.SendShareStatus(KBN.Datas.getArString("Share.ShareContent"), NativeCaller.SHARE_FB); 
                break;
            }
            case "MAIL": 
            {
                NativeCaller.SendShareStatus(KBN.Datas.getArString("Share.ShareEmail"), NativeCaller.SHARE_EMAIL); 
                break;
            }
            case "SMS": 
            {
                NativeCaller.SendShareStatus(KBN.Datas.getArString("Share.ShareSms"), NativeCaller.SHARE_SMS); 
                break;
            }
        }   
    }

    void OnClickFacebookPost(object param)
    {
        NewShareMenu _self = this;
        _self.SendFacebookPost();
    }

    void OnClickHelp(object param)
    {
        InGameHelpSetting setting = new InGameHelpSetting();
        setting.name  = KBN.Datas.getArString("IngameHelp.FBInvite_Title");
        setting.type  = string.Empty;
        setting.key = "FBInvite";
        MenuMgr.getInstance().PushMenu("InGameHelp", setting, "trans_horiz");
    }



    private void SendFacebookPost()
    {
        // Doubled braces are literal braces in string.Format, so {0} to {4} fill in link, picture,
        // name, description and caption.
        string jsonStr = "{{\"link\":\"{0}\",\"picture\":\"{1}\",\"name\":\"{2}\",\"description\":\"{3}\",\"caption\":\"{4}\"}}";

        // A null server name is replaced by an empty string. The content string gets the server
        // name as {0} and the invite code as {1}.
        string inviteDesc = string.Format(
            KBN.Datas.getArString(facebookPostContentKey),
            serverName != null ? serverName : string.Empty,
            inviteCode);

        string actionLinks = string.Format(
            jsonStr,
            fbPostUrl,
            fbPostImageUrl != null ? fbPostImageUrl : string.Empty,
            KBN.Datas.getArString(facebookPostTitleKey),
            inviteDesc,
            KBN.Datas.getArString(facebookPostActionKey)
            );
    }


    public override void DrawBackground()
    {
            menuHead.Draw();
            // The middle background starts at y 70, below the menu head.
            bgStartY = 70;
        
            base.DrawMiddleBg();
            frameTop.Draw(); 
    }

    public override void DrawTitle()
    {

    }

    public override void DrawItem() 
    {
    l_rect.Draw();
    l_title1.Draw();
    l_title2.Draw();
    btn_logInOut.Draw();
    btn_fbInvite.Draw();
    btn_mail.Draw();
    btn_sms.Draw();
    btn_help.Draw();
    }
}
