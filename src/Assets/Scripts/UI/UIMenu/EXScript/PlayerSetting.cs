/*
 * Builds and runs the settings popup: a scroll list of setting rows, each opening its own submenu
 * that is pushed on top of this menu. Init sets up the rows, the close button, the frame and every
 * submenu, then asks the server whether the redeem-invite-code row may be shown. The reply sets
 * redeemInviteCodeStatus and calls RefreshLayout, which OnPush also calls, so the row's visibility
 * and the list height follow the latest answer. A game restart resets that status to Unknown so
 * the next Init asks again. Submenus are drawn inside animClipRect, and PushSubMenu offsets them
 * to cancel that group's shift.
 */
using System;
using System.Collections;
using UnityEngine;
using Boo.Lang;

[System.Serializable]
public class PlayerSetting : ComposedMenu
{
    /// <summary>
    /// Tracks the server's answer for the redeem row. Unknown means no answer yet, or a failed
    /// request, since no failure callback is passed.
    /// </summary>
    private enum RedeemInviteCodeStatus
    {
        Unknown,
        EntranceVisible,
        EntranceInvisible
    }

    public ScrollView scroll;
    public Label backLabel;
    public Label backLabel2;
    public SimpleLabel frameLabel;
    public Label line;
    public Button raterBtn;
    public StarRating raterLabel;
    public SettingItem privetorId;
    public SettingItem language;
    public SettingItem notification;
    public SettingItem help;
    public SettingItem about;
    public SettingItem sound;
    public SettingItem games;
    public About aboutMenu;
    public SettingItem gameCenterId;
    public SettingItem redeemInviteCode;
    public PrivetorId privetorIdMenu;
    public GameCenterId gameCenterIdMenu;
    public CreatPrivetorId creatPrivetorIdMenu;
    public ComposedUIObj settingContent;
    public PrivetorLogin login;
    public HelpMenu helpMenu;
    public LoginState loginState;
    public SoundSubMenu soundMenu;
    public PushSubMenu pushMenu;
    public MorePrivetorGamesSubMenu gamesMenu;
    public RedeemInviteCodeSubMenu redeemInviteCodeMenu;
    public ChooseLanguage chooseLanguage;
    private Rect backRect;
    public Rect animClipRect;
    public Action CloseCallback;
    /// <summary>
    /// Survives between OnPush calls on the same instance, so the server is asked at most once per
    /// Init until a restart resets it.
    /// </summary>
    private RedeemInviteCodeStatus redeemInviteCodeStatus = RedeemInviteCodeStatus.Unknown;
    private bool hasOpenedGamble;

    public override void Init()
    {
        PlayerSetting self = this;

        base.Init();

        var textureMgr = TextureMgr.instance();
        var icon8 = textureMgr.IconSpt();

        privetorId.Init();
        language.Init();
        notification.Init();
        help.Init();
        about.Init();
        sound.Init();
        redeemInviteCode.Init();
        gameCenterId.Init();

        const int closeBtnOuterExtent = 8;
        const int closeBtnOuterTopExtent = 11;
        var closeBtnWantedInnerWidth = 100;
        var closeBtnWantedInnerHeight = 100;
        // The clickable rect is anchored to the top-right corner. With rect.width 640 it is x 532,
        // width 108, height 111.
        btnClose.rect.Set(
            x: rect.width - closeBtnWantedInnerWidth - closeBtnOuterExtent,
            y: 0,
            width: closeBtnWantedInnerWidth + closeBtnOuterExtent,
            height: closeBtnWantedInnerHeight + closeBtnOuterTopExtent
        );
        // With the overflow below, the background is drawn at its own size. For a 150-wide
        // texture, left overflow is 50, so the drawn width is 108 + 50 - 8 = 150. Height works the
        // same way with the 11 top inset.
        btnClose.mystyle.overflow.left = btnClose.mystyle.normal.background.width - closeBtnWantedInnerWidth;
        btnClose.mystyle.overflow.bottom = btnClose.mystyle.normal.background.height - closeBtnWantedInnerHeight;
        // Negative overflow pulls the drawn image 11 down from the top and 8 in from the right.
        // The clickable area extends past the image on those sides.
        btnClose.mystyle.overflow.top = -closeBtnOuterTopExtent;
        btnClose.mystyle.overflow.right = -closeBtnOuterExtent;

        line.setBackground("between line", TextureType.DECORATION);
        hasOpenedGamble = false;
        frameLabel.Sys_Constructor();
        // A 68-pixel border on every side keeps the frame's corners unscaled when it is stretched
        // to rect.
        frameLabel.mystyle.border = new RectOffset(68, 68, 68, 68);
        frameLabel.rect.Set(0, 0, rect.width + 2, rect.height);
        frameLabel.useTile = true;
        frameLabel.tile = icon8.GetTile("popup1_transparent");
        btnClose.OnClick = new Action<object>(CloseMenu);

        var bg1 = textureMgr.LoadTexture("ui_paper_bottomSystem", TextureType.BACKGROUND);
        bgMiddleBodyPic = TileSprite.CreateTile(bg1, "ui_paper_bottomSystem");
        backRect.Set(5, 5, rect.width, rect.height - 10);
        // A zero or negative size means none was configured, so the clip group falls back to the
        // full menu size, shifted 10 to the right.
        if (animClipRect.width <= 0 || (animClipRect.height <= 0))
           animClipRect.Set(10, 0, rect.width, rect.height);

        title.txt = KBN.Datas.getArString("Common.Settings_Title");

        privetorId.title.SetFont(FontSize._22, FontType.BOLD);
        gameCenterId.title.SetFont(FontSize._22, FontType.BOLD);
        language.title.SetFont(FontSize._22, FontType.BOLD);
        notification.title.SetFont(FontSize._22, FontType.BOLD);
        about.title.SetFont(FontSize._22, FontType.BOLD);
        sound.title.SetFont(FontSize._22, FontType.BOLD);
        redeemInviteCode.title.SetFont(FontSize._22, FontType.BOLD);

        privetorId.title.txt = KBN.Datas.getArString("Settings.PrivetorID");

        if (KBN.Datas.GetPlatform() == KBN.Datas.AppStore.IOS)
        {
            gameCenterId.title.txt = KBN.Datas.getArString("Common.GameCenterID");
        }
        else if (KBN.Datas.GetPlatform() == KBN.Datas.AppStore.Amazon)
        {
            // On Amazon the row is hidden. priv_adjustYPosition then leaves its height out of the
            // list.
            gameCenterId.SetVisible(false);
        }
        else
        {
            gameCenterId.title.txt = KBN.Datas.getArString("Common.GameCenterID_android");
        }

        language.title.txt = KBN.Datas.getArString("Settings.Language");
        notification.title.txt = KBN.Datas.getArString("Settings.Notification");
        about.title.txt = KBN.Datas.getArString("Settings.About");
        sound.title.txt = KBN.Datas.getArString("Settings.GeneralSetting");
        redeemInviteCode.title.txt = KBN.Datas.getArString("Settings.RedeemInviteCode");
        help.title.txt = KBN.Datas.getArString("Settings.Help");

        m_color = new Color(1, 1, 1, 1);
        // Starts hidden so the row shows only once the server answers EntranceVisible.
        redeemInviteCode.SetVisible(false);
        about.Init();
        privetorId.Init();
        gameCenterId.Init();
        sound.Init();
        language.Init();
        about.Init();
        notification.Init();
        scroll.Init();
        redeemInviteCode.Init();

        privetorId.SetClickFunc(OpenPrivetorId);
        gameCenterId.SetClickFunc(OpenGameCenterId);
        language.SetClickFunc(OpenLanguage);
        about.SetClickFunc(OpenAbout);
        sound.SetClickFunc(OpenSound);
        notification.SetClickFunc(OpenPush);
        redeemInviteCode.SetClickFunc(OpenRedeemInviteCode);
        help.SetClickFunc(OpenHelp);

        // The single tab holds the title, divider, list background and scroll list.
        settingContent.component = new UIObject[] { title, line, backLabel2, scroll };
        tabArray = new ComposedUIObj[] { settingContent };

        // Every submenu gets this menu as its parent before any row can be clicked.
        aboutMenu.Init(this);
        privetorIdMenu.Init(this);
        gameCenterIdMenu.Init(this);
        creatPrivetorIdMenu.Init(this);
        login.Init(this);
        helpMenu.Init(this);
        loginState.Init(this);
        soundMenu.Init(this);
        pushMenu.Init(this);
        chooseLanguage.Init(this);
        gamesMenu.Init(this);
        redeemInviteCodeMenu.Init(this);

        // Asked only while no answer is cached. The reply arrives later and updates the layout
        // through RefreshLayout.
        if (redeemInviteCodeStatus == RedeemInviteCodeStatus.Unknown)
        {
            self.ReqCheckRedeemEntrance();
        }

        // Forgets the cached answer on game restart, so the next Init asks the server again.
        GameMain.instance().resgisterRestartFunc(new Action(() => {
            if (this == null) return;
            redeemInviteCodeStatus = RedeemInviteCodeStatus.Unknown;
        }));

        self.PopulateScrollView();
    }

    private void PopulateScrollView()
    {
        // Cleared first so repeated Init calls do not add the rows twice.
        scroll.clearUIObject();
        scroll.UnshiftUIObject(redeemInviteCode);
        scroll.UnshiftUIObject(help);
        scroll.UnshiftUIObject(language);
        scroll.UnshiftUIObject(notification);
        scroll.UnshiftUIObject(about);
        scroll.UnshiftUIObject(sound);
        scroll.UnshiftUIObject(gameCenterId);
        scroll.UnshiftUIObject(privetorId);
    }
    
    private void ReqCheckRedeemEntrance()
    {
        string op = "inviteCode.php";
        var param = new Hashtable();

        param.Add("op", "check_redeem_entrance");
        // No failure callback is given. On failure the status stays Unknown and the redeem row
        // stays hidden.
        KBN.UnityNet.reqWWW(op, param, new Action<HashObject>(OnCheckRedeemEntranceSuccess), null);
    }

    private void OnCheckRedeemEntranceSuccess(HashObject ho)
    {
        PlayerSetting self = this;

        // Only a true canOpenRedeemUI shows the row. Any other value hides it.
        if (KBN._Global.GetBoolean(ho["canOpenRedeemUI"]))
        {
            redeemInviteCodeStatus = RedeemInviteCodeStatus.EntranceVisible;
        }
        else
        {
            redeemInviteCodeStatus = RedeemInviteCodeStatus.EntranceInvisible;
        }

        self.RefreshLayout();
    }

    /// <summary>
    /// Sums the heights of visible SettingItem rows to size the scroll view and its background.
    /// Hidden rows and entries that are not SettingItems add nothing. With seven visible 70-high
    /// rows, the scroll is 490 high and backLabel2 is 505, 15 taller.
    /// </summary>
    private void priv_adjustYPosition()
    {
        UnityScript.Lang.Array arr = scroll.getUIObject() as UnityScript.Lang.Array;
        float yPos = 0;
        for (int i = 0; i != arr.length; ++i)
        {
            var obj = arr[i] as SettingItem;
            if (obj == null || !obj.isVisible())
            {
                continue;
            }
            yPos += obj.rect.height;
        }
        scroll.rect.height = yPos;
        backLabel2.rect.height = yPos + 15;
    }

    public override void OnPopOver()
    {
        // The callback fires once per close and is then cleared, so a later close does not repeat
        // it.
        if (CloseCallback != null)
        {
            CloseCallback();
            CloseCallback = null;
        }
        base.OnPopOver();
    }

    protected override void prot_OnSubMenuTransFin(SubMenu menu, bool isPush)
    {
        // Only a popped ChooseLanguage gets OnPopOver when its transition finishes. Other submenus
        // are left alone.
        if (!isPush && menu as ChooseLanguage != null) menu.OnPopOver();
    }

    public override void DrawBackground()
    {
        // IMGUI calls this for several event types each frame. Drawing only on Repaint avoids
        // extra work on layout and input events.
        if(Event.current.type != EventType.Repaint) return;
        
        // The group shifts drawing by backRect's 5,5 origin, so the background and frame line sit
        // inside the popup frame.
        GUI.BeginGroup(backRect);
        DrawMiddleBg((int)(rect.width - 22), 6);
        prot_drawFrameLine();
        GUI.EndGroup();
    }

    public override void handleNotification(string type, System.Object body)
    {
        switch(type)
        {
            case "app_become_active":
                // When the app becomes active and the notification submenu is on top, OnPush
                // re-reads the seed and the PUSH_TYPE preference so the switches match current
                // values.
                if (GetTopSubMenu() == pushMenu) pushMenu.OnPush(null);
                break;
            case "gamecenter_id_changed":
            case "server_setting_changed":
                // Both notifications are forwarded unchanged to the game center submenu.
                gameCenterIdMenu.handleNotification(type, body);
                break;
        }
    }

    private void RefreshLayout()
    {
        PlayerSetting self = this;
        // Applies the cached server answer before measuring, so the height sum counts the redeem
        // row only when it is shown.
        redeemInviteCode.SetVisible(redeemInviteCodeStatus == RedeemInviteCodeStatus.EntranceVisible);
        self.priv_adjustYPosition();
        scroll.AutoLayout();
        scroll.MoveToTop();
    }

    public override void OnPush(object param)
    {
        PlayerSetting self = this;
        base.OnPush(param);
        showIphoneXFrame = false;
        // Layout is refreshed on every open, which picks up a server answer that came in while the
        // menu was closed.
        self.RefreshLayout();
        while(curState != State.IDLE) UpdateTransition();
        curState = State.IDLE;
        PlayModalOpen();
        marginT = TextureMgr.instance().LoadTexture(
            "ui_bg_wood_wen",
            TextureType.DECORATION
        );
    }

    public override void OnPop()
    {
        base.OnPop();
        // pushMenu's OnPop runs here too, so changed notification switches are sent even when the
        // whole menu closes over it. The stack is then emptied.
        pushMenu.OnPop();
        subMenuStack.Clear();
    }

    public override void OpenGamebleAfterPrivetorID()
    {
        HashObject seed = GameMain.instance().getSeed();

        // Switches to GambleMenu only when the seed reports a free play count above zero.
        // Otherwise nothing happens.
        if (KBN._Global.INT32(seed["hasFreePlay"]) > 0)
        {
            MenuMgr.getInstance().SwitchMenu("GambleMenu", null);
        }
    }

    public override void DrawTitle()
    {
        frameLabel.Draw();
        btnClose.Draw();
    }

    public override void DrawItem()
    {
        // Item and submenu drawing share the same clip group, so sliding submenus are cut off at
        // animClipRect's edges.
        GUI.BeginGroup(animClipRect);
        base.DrawItem();
        GUI.EndGroup();
    }
    
    protected override void DrawSubMenu()
    {
        GUI.BeginGroup(animClipRect);
        base.DrawSubMenu();
        GUI.EndGroup();
    }

    public override void PushSubMenu(SubMenu menu, System.Object param)
    {
        // Cancels the group's x offset. With the default animClipRect.x of 10, the submenu gets x
        // -10 and lands at the menu's own left edge.
        menu.rect.x = -animClipRect.x;
        base.PushSubMenu(menu, param);
    }

    private void SetNotification(bool bPush)
    {
        Datas.instance().setPushNotification(bPush);
    }

    private void OpenAbout(System.Object param)
    {
        PushSubMenu(aboutMenu, param);
    }

    public override void OpenPrivetorId(System.Object param)
    {
        // An id of 0 opens the id creation flow with false as its parameter and sends a tracking
        // event. Any other id opens the login state.
        if (Datas.instance().getPrivetorId() == 0)
        {
            PushSubMenu(privetorIdMenu, false);
            PrivetorId.BIPosition = 3;
            UnityNet.SendPrivetorBI(PrivetorId.BIPosition, 0);
        }
        else
        {
            PushSubMenu(loginState, null);
        }
    }

    public override void OpenGameCenterId(System.Object param)
    {
        PushSubMenu(gameCenterIdMenu, null);
    }

    private void OpenHelp(System.Object param)
    {
        PushSubMenu(helpMenu, param);
    }

    private void OpenLanguage(System.Object param)
    {
        PushSubMenu(chooseLanguage, param);
    }

    private void OpenSound(System.Object param)
    {
        PushSubMenu(soundMenu, param);
    }

    private void OpenMap(System.Object param)
    {

    }

    private void OpenPush(System.Object param)
    {
        PushSubMenu(pushMenu, param);
    }

    private void OpenGames(System.Object param)
    {
        PushSubMenu(gamesMenu, param);
    }

    private void OpenRedeemInviteCode(System.Object param)
    {
        PushSubMenu(redeemInviteCodeMenu, param);
    }

    public override void SwitchToLoginState()
    {
        // Each SwitchTo method empties the history, pushes one submenu and drains the transition.
        // The target appears at once with no submenu under it.
        subMenuStack.Clear();
        PushSubMenu(loginState, null);
        while(curState != State.IDLE) UpdateTransition();
    }
    
    public override void SwitchToPrivetorID()
    {
        subMenuStack.Clear();
        PushSubMenu(privetorIdMenu, true);
        while(curState != State.IDLE) UpdateTransition();
    }

    public override void SwitchToHelp()
    {
        subMenuStack.Clear();
        PushSubMenu(helpMenu, true);
        while(curState != State.IDLE) UpdateTransition();
    }

    public override void CloseMenu(System.Object param)
    {
        // Before closing, a tracking code is sent that depends on which of three submenus is on
        // top. Any other top submenu, or an empty stack, sends nothing.
        if(subMenuStack.Count > 0)
        {
            if(subMenuStack[subMenuStack.Count-1] == privetorIdMenu)
            {
                UnityNet.SendPrivetorBI(PrivetorId.BIPosition, 2);
            }
            else if(subMenuStack[subMenuStack.Count-1] == creatPrivetorIdMenu)
            {
                UnityNet.SendPrivetorBI(PrivetorId.BIPosition, 302);
            }
            else if(subMenuStack[subMenuStack.Count-1] == login)
            {
                UnityNet.SendPrivetorBI(PrivetorId.BIPosition, 402);
            }
        }

        MenuMgr.getInstance().PopMenu("");
    }

    public override void Update()
    {
        base.Update();
        // The scroll view is updated after the base update each frame.
        scroll.Update();
    }

    public override bool OnBackButton()
    {
        return false;
    }
}
