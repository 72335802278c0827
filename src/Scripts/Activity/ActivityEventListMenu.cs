/*
 * Builds the activity board: a scroll list of four ActListItem rows, one per activity type (2, 3,
 * 1, 0 in that order), each with an icon, title, description, time text and a button. SetRowData
 * picks textures, texts and the click handler by actType, then shows or hides the button through
 * onActivityTurnOn/onActivityTurnOff. Each row's Update runs once per change of GameMain.unixtime,
 * re-polls whether its activity is on, and refreshes its time text. The menu first binds rows with
 * fixed on/off flags and requests tournament info. On "ToumamentInfoOK" it rebinds the same four
 * rows, with flags for types 1 and 0 read from AllianceBossController and TournamentManager.
 */
using System;
using System.Collections;
using UnityEngine;
using KBN;
using Array = UnityScript.Lang.Array;

[System.Serializable]
public class ActListItem : ListItem
{
    public Label backPic;
    public Label leftPic;
    public Label actStart;
    public Label actDescript;
    public Label actTitlePic;
    public Label actTitle;
    public Label fakeBtnImage;
    /// <summary>
    /// Selects the branch taken in SetRowData, Update and onActivityTurnOff; only 0, 1, 2 and 3 are
    /// handled, so any other value leaves the row without icon, texts or click handler.
    /// </summary>
    private int actType;
    /// <summary>
    /// Last unixtime seen by Update, kept as int; the refresh body runs only when the current
    /// second differs from this value.
    /// </summary>
    private int lastUpdateTime;
    public SimpleButton btnDefault;
    /// <summary>
    /// Starts from the bound ActListData and is rewritten by Update for every type except 2 when
    /// the polled state differs, so the button is shown or hidden only on a transition.
    /// </summary>
    private bool isActivityTurnedOn;
 
    /// <summary>
    /// Refreshed each tick for type 3 rows by updateWorldBossEvent from GameMain.IsHaveBossEvent.
    /// </summary>
    public bool isHaveWolrdBoss;

public override void Init()
{
    base.Init();
    btnDefault.mystyle.normal.background = TextureMgr.instance().LoadTexture("a_0_square", TextureType.BACKGROUND);
    btnDefault.mystyle.active.background = TextureMgr.instance().LoadTexture("square_black_button_mask", TextureType.MAP17D3A_UI);
    // Starts the time text empty; type 3 rows get no time text in SetRowData, so they stay blank
    // until the first Update tick.
    actStart.txt = string.Empty;
}

public override void SetRowData(object data)
{
    ActListData act = new ActListData();
    act = (data as ActListData);
    actType = act.actType;
    backPic.setBackground("event_Background", TextureType.DECORATION);
    isActivityTurnedOn = (act.isActivityTurnedOn);
    //左側
    actTitlePic.setBackground("event_BackgroundBanner", TextureType.DECORATION);
    //右側
    HashObject seed = GameMain.instance().getSeed();
    // Read once at bind time and captured by the click closures below, so a click checks the
    // alliance ID seen when the row was bound, not a fresh seed value.
    int loacl_allianceID = _Global.INT32(seed["player"]["allianceId"].Value);

	fakeBtnImage.mystyle.normal.background = TextureMgr.instance().LoadTexture("button_flip_right_normal", TextureType.BUTTON);

    // Type 0 branch: a click with alliance ID 0 only shows a toast; otherwise it opens the notice
    // pad via PvPToumamentInfoData.
    if (actType == 0)
    {
        leftPic.setBackground("icon_pvp", TextureType.ICON);
        actStart.txt = TournamentManager.getInstance().getTournamentTimeNotice();
        actDescript.txt = Datas.getArString("Board.PVP_Info");
        actTitle.txt = Datas.getArString("PVP.Event_Title");
        btnDefault.OnClick = new Action(delegate
        {
            if (loacl_allianceID == 0)
            {
                MenuMgr.instance.PushMessage(Datas.getArString("PVP.Battle_FailToaster"));
                return;
            }
            NoticePadMenu.backButtonMotifIsHome = false;
            PvPToumamentInfoData.instance().PopUpNoticePad(0);
        });
        if (act.isActivityTurnedOn)
            onActivityTurnOn();
        else
            onActivityTurnOff();
    }
    else if (actType == 1)
    {
        leftPic.setBackground("icon_pve", TextureType.ICON);
        actStart.txt = Datas.getArString("Board.Dungeon_Countdown");
        actDescript.txt = Datas.getArString("Board.Dungeon_Info");
        actTitle.txt = Datas.getArString("Dungeon.Event_Title");
        // If PVE is not opened, an error is pushed and no OnClick is assigned, so the button stays
        // hidden whatever act.isActivityTurnedOn says.
        if (!GameMain.instance().IsPveOpened())
        {
            ErrorMgr.instance().PushError(string.Empty, Datas.getArString("Common.Campaign_ShutDownDesc"), true, "OK");
            onActivityTurnOff();
        }
        else
        {
            btnDefault.OnClick = new Action(delegate
            {
                if (loacl_allianceID == 0)
                {
                    MenuMgr.instance.PushMessage(Datas.getArString("PVP.Battle_FailToaster"));
                    return;
                }

                var mySeed = GameMain.instance().getSeed();
                int local_minLevel = _Global.INT32(mySeed["xp"]["lvl"].Value);
                // The player's level from seed xp.lvl must reach PveController's minimum; for
                // example, level 9 against a minimum of 10 shows the unactive error and nothing
                // else happens.
                if (local_minLevel < PveController.instance().GetPveMinLevel())
                {
                    ErrorMgr.instance().PushError(string.Empty, Datas.getArString("Common.Campaign_UnactiveDesc"), true, "OK");
                    return;
                }
                // Steps before entering the campaign scene: close the tile popup, switch to
                // MainChrom, hide this row, then set both touch-forbidden flags before
                // GotoCampaignScene is called.
                GameMain.instance().hideTileInfoPopup();
                MenuMgr.instance.SwitchMenu("MainChrom", null);
                SetVisible(false);
                GameMain.singleton.TouchForbidden = true;
                GameMain.singleton.ForceTouchForbidden = true;
                GameMain.instance().GotoCampaignScene();
            });
            if (act.isActivityTurnedOn)
                onActivityTurnOn();
            else
                onActivityTurnOff();
        }
    }
    else if (actType == 2)
    {
        leftPic.setBackground("icon_event_ava", TextureType.ICON);
        // Type 2 texts come from GameMain.Ava.Event and are rewritten every tick in Update,
        // whether the row is on or off.
        actStart.txt = GameMain.Ava.Event.GetLeftTimeTips();
        actDescript.txt = GameMain.Ava.Event.GetEventDesc();
        actTitle.txt = Datas.getArString("Event.AVA_AVAactivitytitle");
        btnDefault.OnClick = new Action(() => MenuMgr.instance.PushMenu("AvAEventMenu"));
        if (act.isActivityTurnedOn)
                    onActivityTurnOn();
        else
                    onActivityTurnOff();
    }
    else if (actType == 3)
    {
        leftPic.setBackground("icon_worldboss", TextureType.ICON);
        actDescript.txt = Datas.getArString("WorldBoss.Event_Desc");
        actTitle.txt = Datas.getArString("WorldBoss.Event_Title");
        btnDefault.OnClick = new Action(() =>
        {
            int eventID = GameMain.singleton.GetCurBossEventId();
            // A current boss event ID of 0 makes the click do nothing; otherwise the detail
            // request's reply goes to ViewBossEventDetail.
            if (eventID != 0)
            {
                EventCenter.getInstance().reqGetBossEventDetailInfo(eventID, new Action<HashObject, HashObject[]>(ViewBossEventDetail));
            }
        });
		
        if (act.isActivityTurnedOn)
            onActivityTurnOn();		
        else
            onActivityTurnOff();
    }
}

/// <summary>
/// Callback for the boss detail request; rankData is not used here, and OpenWorldBossEventType is
/// reset to 0 before the detail menu is pushed with the detail object.
/// </summary>
private void ViewBossEventDetail(HashObject detail, HashObject[] rankData)
{
    _Global.Log("打开世界boss detail" + detail.ToString());
    _Global.OpenWorldBossEventType = 0;
    MenuMgr.instance.PushMenu("WorldBossEventMenu", detail);
}

public override void Update()
{
    long unixTime = GameMain.unixtime();
    if (unixTime != lastUpdateTime)
    {
        lastUpdateTime = (int)unixTime;
        // isNowTurn defaults to the tournament state. Type 1 replaces it with "alliance boss
        // rewardEndTime is non-zero", while types 0 and 3 keep the tournament value for the on/off
        // check below.
        bool isNowTurn = TournamentManager.getInstance().isTournamentTurnedOn();
        if (actType == 0)
            isNowTurn = TournamentManager.getInstance().isTournamentTurnedOn();
        else if (actType == 1)
            isNowTurn = AllianceBossController.instance().rewardEndTime != 0;
        // While on, types 0 and 1 refresh their time text first; then any type except 2 turns off
        // and stores the new flag if the polled state went false.
        if (isActivityTurnedOn)
        {
            if (actType == 0)
            {
                actStart.txt = TournamentManager.getInstance().getTournamentTimeNotice();
            }
            else if (actType == 1)
            {
                UpdatePveTime();
            }
            // The nested ifs keep type 2 out of both transitions, so its button keeps the state
            // set in SetRowData.
            if (actType != 2)
            if (!isNowTurn)
            {
                onActivityTurnOff();
                isActivityTurnedOn = isNowTurn;
            }
        }
        else
        {
            if (actType != 2)
            if (isNowTurn)
            {
                onActivityTurnOn();
                isActivityTurnedOn = isNowTurn;
            }
        }
        // Type 2 texts and the type 3 boss check run every tick, after the transition check above.
        if (actType == 2)
        {
            actStart.txt = GameMain.Ava.Event.GetLeftTimeTips();
            actDescript.txt = GameMain.Ava.Event.GetEventDesc();
        }
		if (actType == 3)
			updateWorldBossEvent();
    }
}

/// <summary>
/// Shows or hides the button from IsHaveBossEvent against the current flag, without writing
/// isActivityTurnedOn; the boss time tip is set last, after any turn-off has cleared the text.
/// </summary>
private void updateWorldBossEvent()
{
    isHaveWolrdBoss= GameMain.singleton.IsHaveBossEvent();
    if (isActivityTurnedOn)
    {
        if (!isHaveWolrdBoss)
            onActivityTurnOff();
    }
    else
    {
        if (isHaveWolrdBoss)
            onActivityTurnOn();
    }
	actStart.txt = GameMain.singleton.GetWorldBossTimeTip();
}
private void onActivityTurnOn()
{
    fakeBtnImage.visible = true;
    btnDefault.SetVisible(true);
}
/// <summary>
/// Clears the time text for every type except 2, whose text Update rewrites each tick anyway.
/// </summary>
private void onActivityTurnOff()
{
    fakeBtnImage.visible = false;
    btnDefault.SetVisible(false);
    if(actType!=2)
        actStart.txt = string.Empty;
}
/// <summary>
/// GetShowTime's result is read as a Hashtable with "time" and "type". Types 1 and 2 format a
/// countdown from time with different strings, type 3 shows the end title, and any other type
/// leaves the previous text.
/// </summary>
private void UpdatePveTime()
{
    Hashtable showObj = AllianceBossController.instance().GetShowTime() as Hashtable;
    int time = _Global.INT32(showObj["time"]);
    int type = _Global.INT32(showObj["type"]);
    if (type == 1)
        actStart.txt = string.Format(Datas.getArString("Dungeon.Countdown1"), _Global.timeFormatShortStrEx(time));
    else if (type == 2)
        actStart.txt = string.Format(Datas.getArString("Dungeon.Countdown2"), _Global.timeFormatShortStrEx(time));
    else if (type == 3)
        actStart.txt = Datas.getArString("Event.End_Title");
}
/// <summary>
/// Draw order sets the layering inside the row's group: the background goes first and the button
/// last, on top of the fake button image.
/// </summary>
public override int Draw()
{
    GUI.BeginGroup(rect);
    backPic.Draw();
    actTitlePic.Draw();
    leftPic.Draw();
    actStart.Draw();
    actDescript.Draw();
    actTitle.Draw();
    fakeBtnImage.Draw();
    btnDefault.Draw();
    GUI.EndGroup();
    return 0;
}
}
[System.Serializable]
public class ActivityEventListMenu : Menu
{
    public MenuHead clone_menuHead;
    public MenuHead menuHead;
    public ScrollList actList;
    public ActListItem actListTemplate;
    public override void Init()
    {
        base.Init();
        // Padding that enlarges the close button: its rect becomes 108 wide and 111 high, anchored
        // at rect.width - 108 on the top edge.
        int OFFSET_X = 8 ;
        int OFFSET_Y = 11 ;
        if (btnClose)
        {
            btnClose.rect = new Rect(rect.width - 100 - OFFSET_X, 0, 100 + OFFSET_X, 100 + OFFSET_Y);
            // Default close textures load only when none are assigned, so textures set elsewhere
            // are kept.
            if (btnClose.mystyle.normal.background == null)
            {
                var textureMgr = TextureMgr.instance();
                btnClose.mystyle.normal.background = textureMgr.LoadTexture("button_popup1_close_normal", TextureType.BUTTON);
                btnClose.mystyle.active.background = textureMgr.LoadTexture("button_popup1_close_down", TextureType.BUTTON);
            }
            // Overflow lets the texture spill past the 100-pixel base; for example, a 120-wide
            // texture gets 20 pixels of left overflow, while top and right pull in by the padding.
            btnClose.mystyle.overflow.left = btnClose.mystyle.normal.background.width - 100 ;
            btnClose.mystyle.overflow.bottom = btnClose.mystyle.normal.background.height - 100 ;
            btnClose.mystyle.overflow.top = -OFFSET_Y;
            btnClose.mystyle.overflow.right = -OFFSET_X;
            btnClose.OnClick = new Action(OnCloseClick);
        }
        // The header is a fresh clone of the template, so each Init gets its own header, and
        // OnPopOver destroys it.
        menuHead = (MenuHead)UnityEngine.Object.Instantiate(clone_menuHead);
        menuHead.Init();
        menuHead.SetVisible(true);
        menuHead.l_title.txt = Datas.getArString("Board.Title");
        actList.Init(actListTemplate);
        // First binding: rows in order 2, 3, 1, 0, with types 2 and 3 on and types 1 and 0 off
        // until the notification below rebinds them with live state.
        var rData = new Array();
        ActListData listD = new ActListData();
        listD = new ActListData();
        listD.actType = 2;
        listD.isActivityTurnedOn = true;
        rData.Add(listD);
        listD = new ActListData();
        listD.actType = 3;
        listD.isActivityTurnedOn = true;
        rData.Add(listD);
        listD = new ActListData();
        listD.actType = 1;
        listD.isActivityTurnedOn = false;
        rData.Add(listD);
        listD = new ActListData();
        listD.actType = 0;
        listD.isActivityTurnedOn = false;
        rData.Add(listD);
        actList.SetData(rData);
        PvPToumamentInfoData.instance().RequestToumamentInfo();
    }
    public override void Update()
    {
        base.Update();
        actList.Update();
    }
    public override void OnPush(object param)
    {
        base.OnPush(param);
        // Each push asks for a seed refresh; the header is resized to 90 high with a 130-high back
        // tile, and the middle background is rebuilt.
        UpdateSeed.instance().update_seed_ajax();
        menuHead.rect.height = 90;
        var texture = TextureMgr.instance().LoadTexture("ui_paper_bottomSystem",TextureType.BACKGROUND);
        menuHead.backTile.rect = new Rect(menuHead.backTile.rect.x, menuHead.backTile.rect.y, menuHead.backTile.rect.width, 130);
        bgMiddleBodyPic = TileSprite.CreateTile(texture, "ui_paper_bottom");
    }
    public override void OnPopOver()
    {
        base.OnPopOver();
        // Empties the rows and destroys the header clone made in Init, which the next Init
        // recreates.
        actList.Clear();
        UIObject.TryDestroy(menuHead);
    }
    public override void DrawBackground()
    {
        menuHead.Draw();
        DrawMiddleBg();
    }
    public override void DrawItem()
    {
        frameTop.Draw();
        btnClose.Draw();
        actList.Draw();
    }
    public override void handleNotification(string type, object param)
    {
        switch (type)
        {
            // Rebuilds all four rows in the same order as Init; only types 1 and 0 change, taking
            // their on flag from rewardEndTime != 0 and isTournamentTurnedOn.
            case "ToumamentInfoOK":
                var rData = new Array();
                ActListData listD = new ActListData();
                listD = new ActListData();
                listD.actType = 2;
                listD.isActivityTurnedOn = true;
                rData.Add(listD);
                listD = new ActListData();
                listD.actType = 3;
                listD.isActivityTurnedOn = true;
                rData.Add(listD);
                listD = new ActListData();
                listD.actType = 1;
                if (AllianceBossController.instance().rewardEndTime != 0)
                    listD.isActivityTurnedOn = true;
                else
                    listD.isActivityTurnedOn = false;
                rData.Add(listD);
                listD = new ActListData();
                listD.actType = 0;
                if (TournamentManager.getInstance().isTournamentTurnedOn())
                    listD.isActivityTurnedOn = true;
                else
                    listD.isActivityTurnedOn = false;
                rData.Add(listD);
                actList.SetData(rData);
                break;

        }
    }
    void OnCloseClick()
    {
        MenuMgr.instance.PopMenu(string.Empty);
    }
}
