/*
 * Provides a row widget for a world-selection list, a menu wrapper that pairs a popup with a faded
 * background copy, and a serializable popup record. WorldItem is filled by SetRowData from a
 * WorldInfo. Draw then shows one of three trailing elements, chosen by merge state and by whether
 * the row is the current world. Its button signs up to the chosen world and restarts the game.
 * PopMenuComponent draws its own background and then forwards drawing, updates, lifecycle and
 * back-button calls to popMenu, and destroys both the background and itself once popped.
 */
using UnityEngine;
using KBN;

[System.Serializable]
public class WorldItem : ListItem
{
    public Label playerName;
    public Label time;

    public WorldInfo worldInfo;
    public Label curWorld;
    /// <summary>
    /// Set in SetRowData when the row's worldId equals the stored world id; it picks the Draw
    /// branch and gates UpdateData.
    /// </summary>
    private bool bCurWorld;

    public ToggleButton toggle;
    public Label seperateLine;

    public Label population;
    public Label capactityPre;
    public Label lbManHere;
    public Label l_Merging;

    /// <summary>
    /// lbManHere is initialised later, inside SetRowData, rather than here.
    /// </summary>
    public override void Init()
    {
        btnSelect.Init();
        capactityPre.Init();
        title.Init();
        curWorld.Init();
        population.Init();
    }

    /// <summary>
    /// data must be a WorldInfo: the `as` cast yields null for anything else, and the member reads
    /// that follow would then throw.
    /// </summary>
    public override void SetRowData(object data)
    {
        TextureMgr textureMgr = TextureMgr.instance();
        worldInfo = data as WorldInfo;
        title.SetFont(FontSize.k16Size, FontType.Bold);

        float width = title.rect.width;
        // Names wider than the label are cut to fit and end with "...".
        var str = KBN._Global.GUIClipToWidth(title.mystyle, worldInfo.worldName, width, "...", null);
        title.txt = str;

        playerName.SetFont();
        playerName.txt = KBN._Global.GUIClipToWidth(playerName.mystyle, worldInfo.playerName, playerName.rect.width, "...", null);

        time.txt = worldInfo.worldDate;

        bCurWorld = (worldInfo.worldId == Datas.instance().worldid());
        curWorld.txt = KBN.Datas.getArString("Common.CurrentWorld");

        capactityPre.txt = KBN.Datas.getArString("ChangWorld.Capacity") + ":";
        capactityPre.SetFont(FontSize.k14Size, FontType.Bold);

        l_Merging.txt = KBN.Datas.getArString("ServerMerge.Merging");

        // The button text depends only on whether playerName is null; both cases bind the same
        // ReturnWorld handler.
        if (worldInfo.playerName != null)
            btnSelect.txt = KBN.Datas.getArString("Common.Return");
        else btnSelect.txt = KBN.Datas.getArString("Common.Create");
        btnSelect.OnClick = new System.Action<object>(ReturnWorld);

        icon.mystyle.normal.background = textureMgr.LoadTexture("w_51_4_1", TextureType.MAP17D3A_TILE);

        lbManHere.Init();
        lbManHere.mystyle.normal.background = textureMgr.LoadTexture("Landmarks", TextureType.DECORATION);

        // Population codes 0, 1 and 2 map to low, median and high in red, yellow and green; any
        // other value leaves the label's text and colour as they were.
        int populationNum = worldInfo.population;
        if (populationNum == 0)
        {
            population.txt = KBN.Datas.getArString("ChangWorld.CapacityLow");
            population.SetNormalTxtColor(KBN.FontColor.Red);
        }
        else if (populationNum == 1)
        {
            population.txt = KBN.Datas.getArString("ChangWorld.CapacityMedian");
            population.SetNormalTxtColor(KBN.FontColor.Yellow);
        }
        else if (populationNum == 2)
        {
            population.txt = KBN.Datas.getArString("ChangWorld.CapacityHigh");
            population.SetNormalTxtColor(KBN.FontColor.Green);
        }
        // Places population 5 pixels after the end of the prefix text; e.g. a prefix at x=10 with
        // width 60 puts population at x=75.
        float posx = capactityPre.rect.x + capactityPre.GetWidth() + 5;
        population.rect.x = posx;
    }

    public override int Draw()
    {
        // Child rects are drawn relative to this row's rect inside the group.
        GUI.BeginGroup(rect);
        {
            icon.Draw();

            capactityPre.Draw();
            population.Draw();

            title.Draw();
            playerName.Draw();
            time.Draw();
            seperateLine.Draw();

            // Merging takes precedence, so a current world under merge shows the merge label
            // instead of the current-world marker.
            if (worldInfo != null && worldInfo.isMerging)
            {
                l_Merging.Draw();
            }
            else if (!bCurWorld)
            {
                btnSelect.Draw();
            }
            else
            {
                curWorld.Draw();
                lbManHere.Draw();
            }
        }
        GUI.EndGroup();
        return -1;
    }

    public override void UpdateData()
    {
        // Only the current world's row refreshes its name, read from the live seed under the key
        // "u" plus tvuid, then clipped again.
        if (bCurWorld)
        {
            var dSeed = GameMain.instance().getSeed();
            playerName.txt = (string)dSeed["players"]["u" + Datas.instance().tvuid()]["n"].Value;
            playerName.txt = KBN._Global.GUIClipToWidth(playerName.mystyle, playerName.txt, playerName.rect.width, "...", null);
        }
    }

    void ReturnWorld(object param)
    {
        // Non-test worlds sign up at once; test worlds first show a sized confirmation dialog
        // whose confirm callback makes the same signup call.
        if (!worldInfo.isTest)
            UnityNet.signup(worldInfo.worldId, SwitchWorldOk, null);
        else
        {
            ConfirmDialog cf = MenuMgr.getInstance().getConfirmDialog();
            cf.setLayout(600, 460);
            cf.setTitleY(40);
            cf.setContentRect(70, 140, 0, 460);
            cf.setDefaultButtonText();

            string str_Con = KBN.Datas.getArString("SpeciallWorld.Entrance_Desc");
            string str_Title = KBN.Datas.getArString("SpeciallWorld.Entrance_Title");

            MenuMgr.getInstance().PushConfirmDialog(str_Con, str_Title, (obj) => UnityNet.signup(worldInfo.worldId, SwitchWorldOk, null), null);
        }
    }

    void EnterNewWorld(object param)
    {
        UnityNet.signup(worldInfo.worldId, SwitchWorldOk, null);
    }

    void SwitchWorldOk()
    {
        // Logs out the role under the current uid, then stores the new world id before restartGame
        // is called.
        NativeCaller.RoleLogout(Datas.instance().tvuid().ToString());
        Datas.instance().setWorldid(worldInfo.worldId);
        GameMain.instance().restartGame();
    }
}


[System.Serializable]
public class PopMenuComponent : Menu
{
    /// <summary>
    /// Serialized template; Init clones it into m_bgMenu, which is what gets drawn and destroyed.
    /// </summary>
    [SerializeField]
    private Menu bgMenu;

    public Menu popMenu;

    private Menu m_bgMenu;
    [SerializeField]
    private float backAlpha;

    public PopMenuComponent()
    {
        // Default end alpha of the background fade; a serialized value can replace it.
        backAlpha = 0.6f;
    }

    public override Menu BgMenu
    {
        get { return m_bgMenu; }
    }

    #region Overriden Methods
    /// <summary>
    /// The null check makes Init idempotent, so SetVisible can call it lazily without creating a
    /// second clone.
    /// </summary>
    public override void Init()
    {
        if (m_bgMenu != null)
            return;

        m_bgMenu = (Menu)UnityEngine.Object.Instantiate(bgMenu);
        m_bgMenu.Init();

        Transition_Fade trans = new Transition_Fade();
        trans.SetFadeObject(m_bgMenu);
        trans.SetEndAlpha(backAlpha);
        m_bgMenu.transition = trans;
    }

    public override void handleNotification(string type, object body)
    {
        popMenu.handleNotification(type, body);
    }

    /// <summary>
    /// The background is drawn first so the popup appears over it.
    /// </summary>
    public override int Draw()
    {
        m_bgMenu.Draw();
        popMenu.Draw();
        return 0;
    }

    public override void Update()
    {
        m_bgMenu.Update();
        popMenu.Update();
    }

    public override void FixedUpdate()
    {
        if (popMenu != null)
            popMenu.FixedUpdate();
    }

    public override void SetPopMenu(Menu _menu)
    {
        popMenu = _menu;
    }
    public override Menu GetPopMenu()
    {
        return popMenu;
    }

    public override void OnPush(System.Object param)
    {
        if (popMenu != null)
            popMenu.OnPush(param);
    }

    public override void OnPushOver()
    {
        if (popMenu != null)
            popMenu.OnPushOver();
    }

    public override void OnPop()
    {
        if (popMenu != null)
            popMenu.OnPop();
    }

    /// <summary>
    /// After forwarding, destroys the background clone and this component, so neither can be used
    /// after the pop finishes.
    /// </summary>
    public override void OnPopOver()
    {
        if (popMenu != null)
            popMenu.OnPopOver();
        UIObject.TryDestroy(m_bgMenu);
        UIObject.TryDestroy(this);
    }

    /// <summary>
    /// Covers SetVisible being called before Init.
    /// </summary>
    public override void SetVisible(bool _isVisible)
    {
        if (m_bgMenu == null)
            this.Init();
        m_bgMenu.SetVisible(_isVisible);
        if (popMenu != null)
            popMenu.SetVisible(_isVisible);
    }

    public override void SetDisabled(bool _isDisabled)
    {
        m_bgMenu.SetDisabled(_isDisabled);
        if (popMenu != null)
            popMenu.SetDisabled(_isDisabled);
    }

    public override NavigatorController getmyNacigator()
    {
        // Relies on Menu's bool conversion; without a popup no navigator is returned.
        return ((!popMenu) ? null : popMenu.getmyNacigator());
    }

    public override bool OnBackButton()
    {
        // With no popup, back handling falls to the base Menu behaviour.
        return popMenu ? popMenu.OnBackButton() : base.OnBackButton();
    }


    #endregion
}
/// <summary>
/// Plain data holder with no behaviour of its own.
/// </summary>
[System.Serializable]
public class PopupInfor
{
    public int id;
    public string type;
    public int priority;
    public string message;
    public string title;
    public string URL;
    public long endTime;
    public string version;
    public bool isRepeat;
}
