/*
 * Shows one row of the share list for a share type: a title, an icon, a status text, and login,
 * share and logout buttons. SetRowData takes a Hashtable and calls one of the Init overloads. Init
 * reads the login state from NativeCaller and the saved login name from PlayerPrefs, then calls
 * setStatus to choose which buttons are visible. Button clicks come back to buttonHandler through
 * each button's clickParam string. The static msg4Send is shared by every row.
 */
using UnityEngine;
using System.Collections;
using Boo.Lang;

[System.Serializable]
public class ShareItem : ListItem {

    public Button btn_logout;
    
    public Button btn_share;
    
    public Button btn_login;
    
    //title
    public Label l_title;
    
    public Label l_content;
    
    public Label l_img;
    
    public Label l_bg;
    
    protected   int share_type;
    
    /// <summary>
    /// Kept between Init calls. Once it is non-null, Init(type) does not replace it from
    /// PlayerPrefs unless the native side reports a login.
    /// </summary>
    protected 	string loginName;
    
    [System.NonSerialized]
    public static   string  msg4Send;
        
    [System.NonSerialized]
    private static    string[]     ICONS = new string[]{"",
                                                 "share_tt",
                                                 "share_fb",
                                                 "share_e",
                                                 "share_sms"
                                                };
    



    /// <summary>
    /// Saves the name under a per-type PlayerPrefs key, so a later Init(type) without a name can
    /// fall back to it.
    /// </summary>
    public override  void   Init(int type, string loginName)
    {
        this.loginName = loginName;
        PlayerPrefs.SetString("Share_LoginName_"+type , loginName);
        Init(type);
    }

    public override  void   Init(int type)
    {
        bool    loggedIn = false;

        loggedIn = NativeCaller.IsShareLogin( type );
        
        // When logged in, the native name is used first. PlayerPrefs is read only if loginName is
        // still null, and it gives an empty string if nothing was saved.
        if( loggedIn ) loginName = NativeCaller.GetShareLoginName(type);
        if( loginName == null ) loginName = PlayerPrefs.GetString("Share_LoginName_"+type,string.Empty);
        
        l_title.SetFont(FontSize.LARGE, FontType.BOLD);
        l_title.txt = KBN.Datas.getArString("Share.Share_Title_" + type );
        
        l_img.useTile = true;


        l_img.tile = TextureMgr.instance().ElseIconSpt().GetTile( ICONS[type] );
        

        setStatus(loggedIn,type);

        
        
        btn_login.clickParam = "LOGIN";
        btn_share.clickParam = "SHARE";
        btn_logout.clickParam = "LOGOUT" ;
        
        btn_login.OnClick = new System.Action<object>(buttonHandler);
        btn_share.OnClick = new System.Action<object>(buttonHandler);
        btn_logout.OnClick = new System.Action<object>(buttonHandler);
    }




    /// <summary>
    /// TT and FB rows switch between a login button and share plus logout buttons, and show the
    /// login name when logged in. Email and SMS rows show only the share button. Any other type
    /// leaves the buttons and text as they were, but still records share_type.
    /// </summary>
    public  override void   setStatus(bool login, int type)
    {
        share_type = type ;
        switch( type)
        {	

            case NativeCaller.SHARE_TT :
            case NativeCaller.SHARE_FB :
            {
                btn_logout.txt = KBN.Datas.getArString("Common.Logout");
                btn_login.txt = KBN.Datas.getArString("Common.Login");
                btn_share.txt = KBN.Datas.getArString("Common.Share");
                
                btn_logout.SetVisible(login);
                btn_share.SetVisible(login);
                btn_login.SetVisible(!login);
                if( login)
                    l_content.txt =  global::Datas.getArString("Share.LoginAs",new string[]{loginName});
                else
                    l_content.txt = KBN.Datas.getArString("Share.Share_Content_" + type );

                break;
            }
                
            case NativeCaller.SHARE_EMAIL:
            case NativeCaller.SHARE_SMS:
            {
                btn_logout.SetVisible(false);
                btn_share.SetVisible(true);
                btn_login.SetVisible(false);
                l_content.txt = KBN.Datas.getArString("Share.Share_Content_" + type);
                btn_share.txt =KBN.Datas.getArString("Common.Share");
                break;
            }
        }
            

        
        
    }


    protected   override void     buttonHandler(object clickParam)
    {
        switch(clickParam as string)
        {
            case "LOGIN" : 
            // LOGIN and SHARE both go through SendShareStatus with the shared message. No separate
            // login call is made here.
            case "SHARE" :
            {
                if( string.IsNullOrEmpty( msg4Send) )
                    msg4Send = KBN.Datas.getArString("Share.Default_Msg");
   
                NativeCaller.SendShareStatus( msg4Send, share_type);
                break;
            }
            case "LOGOUT" :
            {
                NativeCaller.LogoutShare(share_type);
                // The row is redrawn as logged out right away, without waiting for a reply from
                // the native side.
                setStatus(false, share_type);
                break;
            }
        }	
    }
        
    public   override    void    SetRowData(object data)
    {
        // A missing or non-int "type" becomes 0, which maps to the empty icon name and matches
        // neither case in setStatus.
        int type = (data as Hashtable)["type"] as int? ?? 0;
        string loginName   = (data as Hashtable)["loginName"] as string;
        
        if(!string.IsNullOrEmpty(loginName))
            Init(type,loginName);
        else
            Init(type);
        
    }
        

    public override  int       Draw()
    {
           // Drawn inside the row rect. The background goes first so the labels and buttons land
           // on top of it.
           GUI.BeginGroup( rect);
           l_bg.Draw();
           l_title.Draw();
           l_content.Draw();
           l_img.Draw();

           btn_logout.Draw();
           btn_login.Draw();
           btn_share.Draw();
           GUI.EndGroup();
                 
           return 0 ;
    }


}
