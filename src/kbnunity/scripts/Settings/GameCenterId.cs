/*
 * Builds a settings submenu that shows the player's game-services account and lets them link it or
 * open leaderboards, achievements and challenges. On the GameCenter store this is Game Center; on
 * GooglePlay it is Google Play Games. Init sets platform-specific styling, textures and click
 * handlers once. OnPush greys the three service buttons, then initUIViewAndTexts reads the seed
 * and Datas to fill the texts and decide which buttons are visible and blue. handleNotification
 * reruns that refresh, and bindGameCenter relies on the auth and bind ids it cached, so a refresh
 * must run before a bind click.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Boo.Lang.Runtime;
using KBN;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class GameCenterId : SubMenu
{
    public Label username;

    public Label message;

    public Label gcIntroMessage;

    public Label gcIntroIcon;

    public Button btnBind;

    public Button btnChallenge;

    public Button btnAchievement;

    public Button btnLeaderborad;

    public Label lblAchievement;

    public Label lblLeaderboard;

    public Label lblBack;

    public Label line;

    public Label line2;

    public Label gamecenterIdBind;

    public Label privetorId;

    /// <summary>
    /// Holds the leaderboard, achievement and challenge buttons in that order; the GooglePlay
    /// branch of initUIViewAndTexts relies on index 2 being the challenge button.
    /// </summary>
    private Button[] uis;

    /// <summary>
    /// Game Center id already bound to this game account; filled only on the GameCenter platform by
    /// initUIViewAndTexts and compared with auth when binding.
    /// </summary>
    private string bind;

    /// <summary>
    /// Game Center id of the currently signed-in player, or null/empty when nobody is signed in;
    /// cached by initUIViewAndTexts.
    /// </summary>
    private string auth;

    /// <summary>
    /// Set only on the GooglePlay platform, and forced to false when the native sign-in query
    /// throws.
    /// </summary>
    public bool isSignIn;

    public GameCenterId()
    {
    }

    public override void Init(ComposedMenu parent)
    {
        base.Init(parent);
        TextureMgr textureMgr = TextureMgr.instance();
        // Intro icon texture name, replaced with the Google variant on GooglePlay and applied
        // after the platform branches.
        string str = "gamecentericon";
        // Attached on every platform, but bindGameCenter only acts on GameCenter and GooglePlay.
        this.btnBind.OnClick = new UIObject.OnClickHandle(this.bindGameCenter);
        if (KBN.Datas.GetPlatform() == KBN.Datas.AppStore.GameCenter)
        {
            this.btnBind.txt = KBN.Datas.getArString("GameCenter.LinkGameCenterBtn");
            this.btnBind.mystyle.normal.background = textureMgr.LoadTexture("button_60_grey_normalnew", TextureMgr.TextureType.BUTTON);
            this.btnBind.mystyle.active.background = textureMgr.LoadTexture("button_60_grey_normalnew", TextureMgr.TextureType.BUTTON);
            this.btnBind.mystyle.border.left = 35;
            this.btnBind.mystyle.border.right = 35;
            this.btnBind.mystyle.border.top = 0;
            this.btnBind.mystyle.border.bottom = 0;
            this.btnBind.rect.x = 145;
            this.btnBind.rect.y = 335;
            this.btnBind.rect.width = 300;
            this.btnBind.rect.height = 68;
            // contentOffset is a Vector2 struct, so it is copied, changed and assigned back; the
            // Game Center button gets a zero text offset on both axes.
            int num = 0;
            Vector2 contentOffset = this.btnBind.mystyle.contentOffset;
            float single = (float)num;
            contentOffset.x = single;
            this.btnBind.mystyle.contentOffset = contentOffset;
            num = 0;
            Vector2 vector21 = this.btnBind.mystyle.contentOffset;
            float single1 = (float)num;
            vector21.y = single1;
            this.btnBind.mystyle.contentOffset = vector21;
            this.gcIntroMessage.txt = KBN.Datas.getArString("GameCenter.Description");
            this.title.txt = KBN.Datas.getArString("GameCenter.Title");
        }
        else if (KBN.Datas.GetPlatform() == KBN.Datas.AppStore.GooglePlay)
        {
            this.btnBind.txt = KBN.Datas.getArString("GameCenter.LinkGameCenterBtn_android");
            this.btnBind.mystyle.normal.background = textureMgr.LoadTexture("btn_g+base", TextureMgr.TextureType.DECORATION);
            this.btnBind.mystyle.active.background = textureMgr.LoadTexture("btn_g+press", TextureMgr.TextureType.DECORATION);
            this.btnBind.mystyle.border.left = 70;
            this.btnBind.mystyle.border.right = 10;
            this.btnBind.mystyle.border.top = 1;
            this.btnBind.mystyle.border.bottom = 1;
            this.btnBind.rect.x = 145;
            this.btnBind.rect.y = 335;
            this.btnBind.rect.width = 300;
            this.btnBind.rect.height = 68;
            // Shifts the Google button text 17 units right, alongside its wider left border of 70.
            int num1 = 17;
            Vector2 vector22 = this.btnBind.mystyle.contentOffset;
            float single2 = (float)num1;
            vector22.x = single2;
            this.btnBind.mystyle.contentOffset = vector22;
            num1 = 0;
            Vector2 vector23 = this.btnBind.mystyle.contentOffset;
            float single3 = (float)num1;
            vector23.y = single3;
            this.btnBind.mystyle.contentOffset = vector23;
            str = "googlegamecentericon";
            this.gcIntroMessage.txt = KBN.Datas.getArString("GameCenter.Description_android");
            this.title.txt = KBN.Datas.getArString("GameCenter.Title_android");
            this.lblAchievement.mystyle.normal.background = textureMgr.LoadTexture("gameservice_achievements_icon", TextureMgr.TextureType.DECORATION);
            this.lblLeaderboard.mystyle.normal.background = textureMgr.LoadTexture("gameservice_leaderboard_icon", TextureMgr.TextureType.DECORATION);
        }
        // Runs for every platform, after the branch that may have changed str.
        this.line2.mystyle.normal.background = textureMgr.LoadTexture("between line", TextureMgr.TextureType.DECORATION);
        this.gcIntroIcon.mystyle.normal.background = textureMgr.LoadTexture(str, TextureMgr.TextureType.ICON);
        // Order matters: index 2 must stay the challenge button.
        this.uis = new Button[] { this.btnLeaderborad, this.btnAchievement, this.btnChallenge };
        this.btnChallenge.txt = KBN.Datas.getArString("GameCenter.Challenges");
        this.btnAchievement.txt = KBN.Datas.getArString("GameCenter.Achievements");
        this.btnLeaderborad.txt = KBN.Datas.getArString("GameCenter.Leaderboards");
        this.btnLeaderborad.OnClick = new UIObject.OnClickHandle(this.showLeaderboard);
        this.btnAchievement.OnClick = new UIObject.OnClickHandle(this.showAchievement);
        this.btnChallenge.OnClick = new UIObject.OnClickHandle(this.showChallenge);
        // These icon labels stay hidden unless a GooglePlay refresh finds the player signed in.
        this.lblAchievement.SetVisible(false);
        this.lblLeaderboard.SetVisible(false);
    }

    public override void DrawItem()
    {
        this.lblBack.Draw();
        this.username.Draw();
        this.btnBack.Draw();
        this.message.Draw();
        this.btnBind.Draw();
        this.gamecenterIdBind.Draw();
        this.privetorId.Draw();
        this.line.Draw();
        this.line2.Draw();
        this.gcIntroIcon.Draw();
        this.title.Draw();
        this.gcIntroMessage.Draw();
        this.btnChallenge.Draw();
        this.btnAchievement.Draw();
        this.btnLeaderborad.Draw();
        this.lblAchievement.Draw();
        this.lblLeaderboard.Draw();
    }

    public override void OnPush(object param)
    {
        // Every service button is reset to grey first, because the refresh only turns some of them
        // blue and never greys them back.
        foreach (Button button in this.uis)
        {
            button.changeToGreyNew();
        }
        this.initUIViewAndTexts();
    }

    private void initUIViewAndTexts()
    {
        this.username.txt = string.Empty;
        // Reads seed.players["u" + tvuid].n as the player name; if any step is null the name stays
        // empty.
        HashObject seed = GameMain.instance().getSeed();
        if (seed != null && seed["players"] != null && seed["players"][string.Concat("u", Datas.instance().tvuid())] != null && seed["players"][string.Concat("u", Datas.instance().tvuid())]["n"] != null)
        {
            Label label = this.username;
            object playerName = seed["players"][string.Concat("u", Datas.instance().tvuid())]["n"].Value;
            label.txt =  (string)  playerName;
        }
        this.privetorId.txt = string.Format("{0}: {1}", KBN.Datas.getArString("Settings.PrivetorID"), Datas.instance().getEmail());
        if (KBN.Datas.GetPlatform() == KBN.Datas.AppStore.GameCenter)
        {
            this.auth = Datas.instance().GetGameCenterPlayerId();
            this.bind = Datas.instance().GetGameCenterPlayerId_Binded();
            if (!string.IsNullOrEmpty(this.auth))
            {
                this.message.txt = string.Concat(KBN.Datas.getArString("GameCenter.SignedInAs"), "\n", Datas.instance().GetGameCenterAlias());
            }
            else
            {
                this.message.txt = KBN.Datas.getArString("GameCenter.NotLoggedIn");
            }
            this.gamecenterIdBind.txt = string.Format("{0}: {1}", KBN.Datas.getArString("Common.GameCenterID"), Datas.instance().GetGameCenterAlias_Binded());
            this.btnBind.txt = KBN.Datas.getArString("GameCenter.LinkGameCenterBtn");
            this.btnBind.changeToGreyNew();
            // Buttons become active only when the server flag gameCenterBindOpen is 1 and a player
            // is signed in. A signed-in id that differs from the bound one enables binding
            // ("Switch account" if something is already bound, otherwise "Link"). A matching id
            // enables the service buttons instead, and the bind button stays grey.
            if (seed["serverSetting"] != null && KBN._Global.INT32(seed["serverSetting"]["gameCenterBindOpen"]) == 1 && !string.IsNullOrEmpty(this.auth))
            {
                if (this.auth != this.bind)
                {
                    if (!string.IsNullOrEmpty(this.bind))
                    {
                        this.btnBind.txt = KBN.Datas.getArString("GameCenter.SwitchAccountBtn");
                    }
                    else
                    {
                        this.btnBind.txt = KBN.Datas.getArString("GameCenter.LinkGameCenterBtn");
                    }
                    this.btnBind.changeToBlueNew();
                }
                else
                {
                    Button[] buttonArray = this.uis;
                    int length = buttonArray.Length;
                    for (int i = 0; i < length; i++)
                    {
                        Button button1 = buttonArray[i];
                        button1.SetVisible(true);
                        button1.changeToBlueNew();
                    }
                }
            }
            KBN.Datas.DeviceInfo deviceInfo = Datas.instance().getDeviceInfo();
            // Runs after the loop above, so a missing device info or no V6 support hides the
            // challenge button even if it was just made visible.
            if (deviceInfo == null || !deviceInfo.IsSupportGameCenterV6())
            {
                this.btnChallenge.SetVisible(false);
            }

        }
        else if (KBN.Datas.GetPlatform() == KBN.Datas.AppStore.GooglePlay)
        {
            this.message.txt = string.Empty;
            // The native calls may throw; the fallback treats the player as signed out and shows
            // the label with no account name.
            try
            {
                this.gamecenterIdBind.txt = string.Format("{0}: {1}", KBN.Datas.getArString("Common.GameCenterID_android"), NativeCaller.GetGoogleAccountName());
                this.isSignIn = NativeCaller.IsSignInGameServices();
            }
            catch (Exception)
            {
                this.isSignIn = false;
                this.gamecenterIdBind.txt = string.Concat(KBN.Datas.getArString("Common.GameCenterID_android"), ":");
            }
            if (this.isSignIn)
            {
                // When signed in, the bind button is hidden; its text is still updated.
                this.btnBind.SetVisible(false);
                this.btnBind.txt = KBN.Datas.getArString("GameCenter.SwitchAccountBtn");
                // Length - 1 is 2, so only leaderboard and achievement are shown; challenge is
                // hidden explicitly below.
                for (int i = 0; i < this.uis.Length - 1; i++)
                {
                    this.uis[i].SetVisible(true);
                    this.uis[i].changeToBlueNew();
                }
                this.lblAchievement.SetVisible(true);
                this.lblLeaderboard.SetVisible(true);
                this.uis[2].SetVisible(false);
            }
            else
            {
                // Signed-out state hides all three service buttons and their icons and shows only
                // the link button.
                this.message.txt = string.Concat(KBN.Datas.getArString("GameCenter.NotLoggedIn_android"), "\r\n", Datas.instance().GetGameCenterAlias());
                for (int i = 0; i < this.uis.Length; i++)
                {
                    this.uis[i].SetVisible(false);
                }
                this.lblAchievement.SetVisible(false);
                this.lblLeaderboard.SetVisible(false);
                this.btnBind.SetVisible(true);
                this.btnBind.txt = KBN.Datas.getArString("GameCenter.LinkGameCenterBtn_android");
            }
        }
    }

    public override void Update()
    {
    }

    public override void handleNotification(string type, object body)
    {
        string str = type;
        // A null type and any type other than the two below are ignored; both listed types just
        // refresh the view.
        if (str == null)
        {
            return;
        }
        if (!(str == "gamecenter_id_changed") && !(str == "server_setting_changed"))
        {
            return;
        }
        this.initUIViewAndTexts();
    }

    protected virtual void bindGameCenter(object clickParam)
    {
        if (KBN.Datas.GetPlatform() == KBN.Datas.AppStore.GameCenter)
        {
            string str = Datas.instance().GetGameCenterAlias();
            // Acts only when a player is signed in and that id differs from the bound one;
            // otherwise the click does nothing on this platform. The callback closes the menu when
            // the game restarts, or refreshes the view when it does not.
            if (!string.IsNullOrEmpty(this.auth) && this.auth != this.bind)
            {
                GameMain.instance().CheckGameCenterIdForBind(new GameMain._OnGameUpdatedListener(delegate(bool restart)
                {
                    if (restart)
                    {
                        this.DefaultBack(null);
                        return;
                    }
                    this.initUIViewAndTexts();
                }), this.auth, str);
                return;
            }
        }
        else if (KBN.Datas.GetPlatform() == KBN.Datas.AppStore.GooglePlay)
        {
            // Starts native sign-in and closes the menu at once, then again one frame later
            // through showBack.
            NativeCaller.AuthehticatLocalUser();
            this.DefaultBack(null);
            GameMain.instance().StartCoroutine(this.showBack());
        }
    }

    /// <summary>
    /// Yields one frame, then calls DefaultBack again.
    /// </summary>
    private IEnumerator showBack()
    {
        yield return null;
        this.DefaultBack(null);
    }

    protected virtual void showLeaderboard(object clickParam)
    {
        GameCenterHelper.ShowLeaderboardUI();
    }

    protected virtual void showAchievement(object clickParam)
    {
        GameCenterHelper.ShowAchievementsUI();
    }

    protected virtual void showChallenge(object clickParam)
    {
        GameCenterHelper.showChallengeUI();
    }
}
