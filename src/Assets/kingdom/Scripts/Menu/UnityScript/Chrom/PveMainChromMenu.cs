/*
 * Shows the PVE top bar in place of the regular MainChrom while the player is on the campaign or
 * chapter map. Init builds the header, stat icons, two-line chat preview, normal/elite toolbar, a
 * resolution-specific layout and a buff icon grid. OnPush hides MainChrom and OnPopOver shows it
 * again. Each Update keeps the gem count, chat preview, header height and buff grid current. Scene
 * notifications set menuType, and menuType decides what the back button does.
 */
using System;
using UnityEngine;
using System.Collections;
using UILayout;
using System.Collections.Generic;
using System.IO;

[System.Serializable]
public class PveMainChromMenu : Menu {
    [System.Serializable]
    public enum Menu_Type
    {
        PVE_MAINCHROM_TYPE_CAMPAIGNMAP_SCENE,
        PVE_MAINCHROM_TYPE_CHAPTERMAP_SCENE,
    }
    public MenuHead menuHead;
    public MenuHead clone_menuHead;
    public SimpleLabel line;
    public ToolBar toolBar;

    public PveStar starIcon;
    public PveStamina staminaIcon;
    public PveScore scoreIcon;

    public Button btnChat;
    public SimpleButton chatText;
    public Label chatText1;
    public Label chatText2;

    public Label chatIcon1;
    public Label chatIcon2;
    public Texture2D TextureGlobal;
    public Texture2D TextureAlliance;
    public Texture2D TextureWhisper;

    /// <summary>
    /// Time of the last chat preview check, in GameMain.unixtime units; Update compares it with
    /// g_curTime against g_updateChatInterval.
    /// </summary>
    private long g_countForChattext= 0;
    private long g_curTime;
    private int g_updateChatInterval = 1;

    public Color redColor;
    public Color blackColor;

    private UILayout.Grid m_layOutMain = null;
    private UIElementMgr m_uiElementMgr = new UIElementMgr();
    /// <summary>
    /// m_needRevisite makes the next priv_drawLayout collect the layout elements before drawing;
    /// priv_initLayout sets it.
    /// </summary>
    private bool m_needRevisite = true;
    /// <summary>
    /// m_needResort makes the next Update run priv_resetLayout once; priv_initLayout and
    /// setResortEnabled set it.
    /// </summary>
    private bool m_needResort = false;

    private KBN.PveTotalData totalData = null;
    private KBN.PveChapterData chapterData = null;
    private Menu_Type menuType;
    public ScrollList scrollList;
    public ListItem item;
    public UILayout.UISize m_menuHeadBgSize;
    private UIGridTool uigrid = new UIGridTool();
    public UIGrid grid;

    public override void Init()
    {
        if (clone_menuHead != null)
        {
            // A clone gives this menu its own header instance, which OnPopOver destroys; without
            // clone_menuHead the assigned menuHead is used as is and kept.
            menuHead = (MenuHead)Instantiate(clone_menuHead);
        }
        if (menuHead != null)
        {
            menuHead.Init();
            menuHead.setTitle(KBN.Datas.getArString("Campaign.CampaignTitle"));
            menuHead.btn_back.setNorAndActBG("button_home_normal", "button_home_down");
            menuHead.backTile = TextureMgr.instance().BackgroundSpt().GetTile("bg_ui_second_chapter");
            int tmpBgTileHight = 80;
            float oH = tmpBgTileHight;

            // Rect is a struct, so the tile rect is copied, its height is set to 80 and it is
            // written back.
            Rect menuHeadTileRect = menuHead.backTile.rect;
            menuHeadTileRect.height = oH;
            menuHead.backTile.rect = menuHeadTileRect;
        }
        if (line.mystyle.normal.background == null)
        {
            line.mystyle.normal.background = TextureMgr.instance().LoadTexture("frame_metal_top", TextureType.DECORATION);
        }
        starIcon.Init();
        staminaIcon.Init();
        scoreIcon.Init();


        menuHead.btn_back.OnClick = new onClickBtn(this.handleClick);
        btnChat.OnClick = new onClickBtn(OpenChat);


        chatText1.Init();
        chatText2.Init();

        chatIcon1.Init();
        chatIcon2.Init();

        chatText.alpha = 0.45f;
        chatText.mystyle.normal.background = TextureMgr.instance().LoadTexture("square_black", TextureType.BACKGROUND);
        chatText.OnClick = new onClickBtn(OpenChat);

        btnChat.setNorAndActBG("button_chat_normal", "button_chat_down");

        // Starts the chat preview blank; the UpdateMessage call below then fills whatever messages
        // exist.
        chatText1.txt = String.Empty;
        chatText2.txt = String.Empty;
        chatIcon1.mystyle.normal.background = null;
        chatIcon2.mystyle.normal.background = null;

        toolBar.Init();
        toolBar.SetDefaultNormalTxtColor(FontColor.BLACK);
        toolBar.SetDefaultOnNormalTxtColor(FontColor.BLACK);
        toolBar.toolbarStrings = new string[] { KBN.Datas.getArString("Campaign.Title_Normal"), KBN.Datas.getArString("Campaign.Title_Elite") };
        toolBar.indexChangedFunc = new Action<int>(tabChanged);
        UpdateMessage();

        priv_initLayout();

        // Row 0 of the main grid is the header background height; Update changes its Value to
        // resize the header and reorders the layout.
        m_menuHeadBgSize = m_layOutMain.Row(0);

        // The selected tab follows the controller's current PVE type: PVE_TYPE_NORMAL selects tab
        // 0 and any other value selects tab 1.
        if (KBN.PveController.instance().PveType == PveController.PVE_TYPE_NORMAL)
        {
            toolBar.selectedIndex = 0;
        }
        else
        {
            toolBar.selectedIndex = 1;
        }

        // Replaces the instance created by the field initializer, so the grid always starts from a
        // fresh tool bound to menuHead.
        uigrid = new UIGridTool();
        uigrid.Init(menuHead, 132, true, grid, item, 620, 0);
    }

    public override void tabChanged(int index) 
    {
 		// Tab changes are ignored while touch is forced off or while the campaign map is moving to
 		// a chapter map.
 		if (KBN.GameMain.singleton.ForceTouchForbidden || GameMain.instance().getCampaignMapController().isTransitingToChapterMap())
		    return;
		
        switch (index)
        {
            case 0:
                // Stores the new mode on the controller and fires CampaignModeEventArgs so
                // listeners can switch to it; indexes other than 0 and 1 do nothing.
                KBN.PveController.instance().PveType = KBN.PveController.PVE_TYPE_NORMAL;
                KBN.Game.Event.Fire(this, new KBN.CampaignModeEventArgs(KBN.PveController.PVE_TYPE_NORMAL));
                break;
            case 1:
                KBN.PveController.instance().PveType = KBN.PveController.PVE_TYPE_ELITE;
                KBN.Game.Event.Fire(this, new KBN.CampaignModeEventArgs(KBN.PveController.PVE_TYPE_ELITE));
                break;
        }
    }

    public override void OnPush(object param)
    {
        checkIphoneXAdapter();

        // Pushing always resets menuType to the campaign map case, so the back button first acts
        // as the home button.
        showIphoneXFrame = false;

        totalData = KBN.PveController.instance().GetPveTotalInfo() as KBN.PveTotalData;

        menuType = Menu_Type.PVE_MAINCHROM_TYPE_CAMPAIGNMAP_SCENE;
        MainChrom mainChrom = (MainChrom)MenuMgr.getInstance().getMenu("MainChrom");
        mainChrom.SetVisible(false);
        UnityScript.Lang.Array del_n = BuffAndAlert.instance().buffIconForMainChrome;
        // An empty or missing buff list is replaced by a one-element list holding 5, so Refresh
        // never receives an empty list; Update does the same.
        if (del_n == null || del_n.length == 0)
        {
            del_n = new UnityScript.Lang.Array();
            del_n.push(5);
        }
        uigrid.Refresh(_Global.ArrayToList(del_n));
    }

    public override int Draw()
    {
        if (!visible)
            return -1;
        if (disabled && Event.current.type != EventType.Repaint)
            return -1;
        // GUI.matrix is saved before the layout draws and restored afterwards, so any change the
        // layout makes does not reach uigrid or later menus.
        Matrix4x4 _old_batrix = GUI.matrix;
        if (adapterIphoneX)
        {
            priv_drawLayout();
        }
        else
        {
            priv_drawLayout();
        }

        GUI.matrix = _old_batrix;

        uigrid.Draw();

        return -1;
    }

    public override void Update()
    {
        if (!visible)
            return;

        // The gem count is rewritten every frame so purchases show at once.
        menuHead.l_gem.txt = Payment.instance().DisplayGems + String.Empty;

        priv_resetLayout();

        ChatMenu chat = MenuMgr.getInstance().Chat as ChatMenu;
        // ChatMenu reports whether chat should be fetched, and the fetch is triggered from here
        // while this menu is visible.
        if (chat.whetherGetChat(false))
            chat.getChat(true);

        g_curTime = GameMain.unixtime();
        // The preview is rebuilt at most once per interval, and only when ChatMenu flags new
        // messages; e.g. last check 100, now 100 skips, now 101 checks and stores 101.
        if ((g_curTime-g_countForChattext) >= g_updateChatInterval) 
        {
            g_countForChattext = g_curTime;
            if(chat.isNeedUpdateMes)
                UpdateMessage();
        }

        // The campaign map shows the toolbar and uses a header height of 220 on large resolution,
        // else 140; the chapter map hides it and uses 130 or 80; each change reorders the layout
        // so the elements below move.
        if (KBN.GameMain.singleton.curSceneLev() == KBN.SceneLev.PveCampaign && m_menuHeadBgSize.Value != 170)
        {
            toolBar.visible = true;
            m_menuHeadBgSize.Value = (uint)(_Global.IsLargeResolution() ? 220 : 140);
            m_uiElementMgr.Reorder(m_layOutMain);
        }
        else if (KBN.GameMain.singleton.curSceneLev() == KBN.SceneLev.PveChapter && m_menuHeadBgSize.Value != 100)
        {
            toolBar.visible = false;
            m_menuHeadBgSize.Value = (uint)(_Global.IsLargeResolution() ? 130 : 80);
            m_uiElementMgr.Reorder(m_layOutMain);
        }

        // isPveRefresh is cleared through setPveBuffFalse right after the refresh, so each raise
        // of the flag rebuilds the grid once.
        if (BuffAndAlert.instance().isPveRefresh)
        {
            UnityScript.Lang.Array del_n = BuffAndAlert.instance().buffIconForMainChrome;
            if (del_n == null || del_n.length == 0)
            {
                del_n = new UnityScript.Lang.Array();
                del_n.push(5);
            }
            uigrid.Refresh(_Global.ArrayToList(del_n));
            BuffAndAlert.instance().setPveBuffFalse();
        }
    }

    private void UpdateMessage()
    {
        // Each entry is a Hashtable with "message" and "type"; only the first two entries are
        // shown.
        UnityScript.Lang.Array texData = (MenuMgr.getInstance().Chat as ChatMenu).generateMesForMainChrom() as UnityScript.Lang.Array;

        // Both lines and icons are cleared first, so with one message the second line stays empty
        // and with none both do.
        chatText1.txt = string.Empty;
        chatText2.txt = string.Empty;
        chatIcon1.mystyle.normal.background = null;
        chatIcon2.mystyle.normal.background = null;

        if (texData.length > 0)
        {
            chatText1.txt = (texData[0] as System.Collections.Hashtable)["message"] as string;
            chatIcon1.mystyle.normal.background = getTextureByType((texData[0] as System.Collections.Hashtable)["type"].ToString());
            // "exception" messages use redColor and get no icon, since getTextureByType returns
            // null for them; all other types use blackColor.
            if ((texData[0] as System.Collections.Hashtable)["type"].ToString() == "exception")
                chatText1.mystyle.normal.textColor = redColor;
            else
                chatText1.mystyle.normal.textColor = blackColor;
        }

        if (texData.length > 1)
        {
            chatText2.txt = (texData[1] as System.Collections.Hashtable)["message"] as string;
            chatIcon2.mystyle.normal.background = getTextureByType((texData[1] as System.Collections.Hashtable)["type"].ToString());
            if ((texData[1] as System.Collections.Hashtable)["type"].ToString() == "exception")
                chatText2.mystyle.normal.textColor = redColor;
            else
                chatText2.mystyle.normal.textColor = blackColor;
        }
    }

    public override void OnPopOver()
    {
        // Only a cloned header is destroyed, and the field is nulled so it is not used after
        // destruction.
        if (clone_menuHead != null && menuHead != null)
        {
            UIObject.TryDestroy(menuHead);
            menuHead = null;
        }
        uigrid.Clear();
        MainChrom mainChrom = (MainChrom)MenuMgr.getInstance().getMenu("MainChrom");
        // Restores the MainChrom that OnPush hid.
        mainChrom.SetVisible(true);
    }

    public override void handleBack()
    {
        MenuMgr.getInstance().PopMenu("PveMainChromMenu");
    }

    //test data
    public override System.Collections.Hashtable getTestDate()
    {
        // Fixed values for score, star and stamina.
        return new Hashtable
                { 
	      			{"score" , 9999999},
	      			{"star" , 9999999},
	      			{"stamina" , 99},
                };
    }

    private void priv_initLayout()
    {
        TextureMgr tm = TextureMgr.instance();
        TextAsset layoutFile = null;
        // Large-resolution screens load the "high" layout, others the "low" one.
        if (_Global.IsLargeResolution())
        {
            layoutFile = tm.LoadUILayout("PveMainChromMenu.high");
        }
        else
        {
            layoutFile = tm.LoadUILayout("PveMainChromMenu.low");
        }

        Stream ms = new MemoryStream(layoutFile.bytes);
        Dictionary<string, object> d = new Dictionary<string, object>();
        // The menu is passed to the reader under "@ThisMenu", so the layout can use this instance.
        d["@ThisMenu"] = this;
        UIFrame mainFrame = XAMLResReader.ReadFile(ms, d) as UIFrame;

        // The "PveMainChromMenu" grid is the root that the element manager collects, reorders,
        // draws and hit-tests; the flags below make the first draw collect it and the first Update
        // sort it.
        m_layOutMain = mainFrame.FindItem("PveMainChromMenu") as Grid;
        m_needRevisite = true;
        m_needResort = true;
    }

    public override void setResortEnabled(bool enabled)
    {
        this.m_needResort = enabled;
    }

    /// <summary>
    /// Runs once per request: it reorders the layout, resets the view port and gives ChatMenu the
    /// width and style of chatText1 so ChatMenu can fit preview text to that label.
    /// </summary>
    private void priv_resetLayout()
    {
        if (!m_needResort)
            return;
        m_needResort = false;

        m_uiElementMgr.Reorder(m_layOutMain);
        GameMain.instance().setViewPort();

        if (MenuMgr.getInstance() != null)
        {
            ChatMenu chatMenu = MenuMgr.getInstance().Chat;
            chatMenu.MainChromChatTextWidth = (int)chatText1.rect.width;
            chatMenu.MainChromChatTextGUIStyle = chatText1.mystyle;
        }
    }

    private void priv_drawLayout()
    {
        // Elements are collected only once after each layout load; later frames just draw them.
        if (m_needRevisite)
        {
            m_needRevisite = false;
            m_uiElementMgr.CatchElement(m_layOutMain);
            m_uiElementMgr.Reorder(m_layOutMain);
        }
        m_uiElementMgr.Draw();
    }

    public override void handleNotification(String type ,System.Object body)
    {
        // Notification bodies are passed on as is; OnEnterChapterMap reads its body as a chapter
        // id.
        if (type == "pve_enter_campaignmap_scene")
            OnEnterCampaignMap(body);
        else if(type =="pve_enter_chaptermap_scene")
        	OnEnterChapterMap(body);
    }

	public override bool isHitUI (Vector2 pos)
	{
        // A position counts as a hit only while the menu is visible and one of its layout elements
        // contains it.
        return isVisible() && m_uiElementMgr.IsHitUI(pos);
	}

    public override void handleClick()
    {
        switch(menuType)
        {
            // On the campaign map the menu closes and the game loads the campaign map controller's
            // return level, unless a move to a chapter map is under way.
            case Menu_Type.PVE_MAINCHROM_TYPE_CAMPAIGNMAP_SCENE:
                if (!GameMain.instance().getCampaignMapController().isTransitingToChapterMap())
                {
                    MenuMgr.getInstance().PopMenu("PveMainChromMenu");
                    GameMain.instance().loadLevel(GameMain.instance().getCampaignMapController().GetBackToSceneLevel());
                }
                break;
            case Menu_Type.PVE_MAINCHROM_TYPE_CHAPTERMAP_SCENE:
                // On a chapter map the button returns to the campaign level and the menu stays
                // open.
                GameMain.instance().loadLevel(KBN.SceneLev.PveCampaign);
                break;
        }
    }

    public override void OnEnterCampaignMap(object param)
    {
        menuType = Menu_Type.PVE_MAINCHROM_TYPE_CAMPAIGNMAP_SCENE;

        menuHead.setTitle(KBN.Datas.getArString("Campaign.CampaignTitle"));
        menuHead.btn_back.setNorAndActBG("button_home_normal", "button_home_down");
    }

    public override void OnEnterChapterMap(object param)
    {
        menuType = Menu_Type.PVE_MAINCHROM_TYPE_CHAPTERMAP_SCENE;

        // The body is converted to an int chapter id; an id with no PveChapter entry gives an
        // empty title.
        int _param = _Global.INT32(param);
        KBN.DataTable.PveChapter pveChapterData = GameMain.GdsManager.GetGds<KBN.GDS_PveChapter>().GetItemById(_param);
        if (pveChapterData != null)
        {
            menuHead.setTitle(KBN.Datas.getArString(pveChapterData.NAME));
        }
        else
        {
            menuHead.setTitle(String.Empty);
        }
        menuHead.btn_back.setNorAndActBG("button_back2_normal", "button_back2_down");
        // Unlike OnEnterCampaignMap, this also sets the back button rect to 110 by 70 at the
        // origin.
        menuHead.btn_back.rect = new Rect( 0, 0, 110, 70);
    }

    public override bool OnBackButton()
    {
        // Hardware back does the same as the header back button and reports true.
        handleClick();
        return true;
    }

    public override void OpenChat()
    {
        MenuMgr.getInstance().PushMenu("ChatMenu", null);
    }


    /// <summary>
    /// Maps a chat message type to its icon; the alliance-related types share TextureAlliance, and
    /// "exception" and unknown types give no icon.
    /// </summary>
    public override Texture2D getTextureByType(string _type)
    {
        switch (_type)
        {
            case "globle":
                return TextureGlobal;
            case "whisper":
                return TextureWhisper;
            case "alliance":
            case "allianceOfficer":
            case "fInitiate":
            case "hConfirm":
                return TextureAlliance;
            case "alliance_req":
            	return TextureAlliance;
            case "alc_rq_answer":
                return TextureAlliance;
            case "exception":
                return null;
            default:
                return null;
        }
    }

    public override void OnBack()
    {
        PveMainChromMenu thisMC = this;
        // Rebuilds the chat preview whenever OnBack is called on this menu.
        thisMC.UpdateMessage();
    }
}
