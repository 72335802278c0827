/*
 * Builds the alliance boss map screen: a tiled top banner with a countdown, a scrolling list of
 * AllianceBossLevelListItem rows, and a bottom bar with buff, rank, report and reward buttons plus
 * chat. OnPush and OnBack call UpdateMenu, which rebuilds the list from the controller's layerList
 * and scrolls so the current layer stays in view. Update refreshes the countdown on every call.
 * handleNotification refreshes parts of the screen when controller and socket events arrive, and
 * runs a full rebuild only while this menu is on top. OnPop unregisters the socket and calls
 * loadLevel(5).
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization.Formatters.Binary;

using KBN;
using KBN.DataTable;

using UnityEngine;

using Boo.Lang;
using Boo.Lang.Runtime;







/// <summary>
/// 联盟Boss地图
/// </summary>
[global::System.Serializable]
public class AllianceBossListMenu : ComposedMenu
{
    /// <summary>
    /// Height of one ui_bg_wood_wen tile. It is used to compute repeatTimes and the height of the
    /// side borders.
    /// </summary>
    [System.NonSerialized]
    static float UI_BG_WOOD_WEN_HEIGHT = 20;
    //顶部墙壁
    [SerializeField]
    private KBN.Label topBackImage;
    //装饰条
    [SerializeField]
    private KBN.SimpleLabel backImg1;
    [SerializeField]
    private KBN.SimpleLabel backImg2;
    //顶部描述文字
    [SerializeField]
    private KBN.SimpleLabel topTips1;
    [SerializeField]
    private KBN.SimpleLabel topTips2;
    [SerializeField]
    private KBN.Button topInfoBtn;
    //分割线
    [SerializeField]
    KBN.SimpleLabel topLine;
    //关卡列表
    [SerializeField]
    global::ScrollList allianceBossLevelList;
    //关卡列表展开条目
    [SerializeField]
    KBN.ListItem allianceBossLevelItem;
    //中间参与人数
    [SerializeField]
    private KBN.SimpleLabel middleTips;
    //buff
    [SerializeField]
    private global::CircleButtonItem buffBtn;
    //rank
    [SerializeField]
    private global::CircleButtonItem rankBtn;
    //report
    [SerializeField]
    private global::CircleButtonItem reportBtn;
    //reward
    [SerializeField]
    private global::CircleButtonItem rewardBtn;

    [SerializeField]
    private KBN.SimpleLabel blackImage;
    [SerializeField]
    private KBN.SimpleLabel blackImage2;

    [SerializeField]
    SimpleLabel bgTop1;
    [SerializeField]
    SimpleLabel bgTop2;
    [SerializeField]
    SimpleLabel bgTop3;
    [SerializeField]
    SimpleLabel bgTop4;
    [SerializeField]
    SimpleLabel bgBottom1;
    [SerializeField]
    SimpleLabel bgBottom2;
    [SerializeField]
    SimpleLabel bgBottom3;
    [SerializeField]
    SimpleLabel bgBottom4;

    [SerializeField]
    ChatItem itemChat;

    //当前层关卡数显示位置
    [SerializeField]
    int listOffSet = 2;

    public AllianceBossListMenu()
    {
        listOffSet = 2;
    }

    public override void Init()
    {
        base.Init();
        // The serialized allianceBossLevelItem is the template the list uses for its rows.
        allianceBossLevelList.Init(allianceBossLevelItem);
        btnClose.OnClick = handleBack;
        topInfoBtn.OnClick = handleInfo;
        topInfoBtn.mystyle.normal.background = TextureMgr.instance().LoadTexture("infor_icon", TextureType.DECORATION);
        topInfoBtn.mystyle.active.background = TextureMgr.instance().LoadTexture("infor_icon", TextureType.DECORATION);

        topBackImage.useTile = true;
        Texture2D ui_bg_wood_lingkuang = TextureMgr.instance().LoadTexture("ui_bg_wood", TextureType.BACKGROUND);
        topBackImage.tile = TileSprite.CreateTile(ui_bg_wood_lingkuang, "ui_bg_wood");
        if (bgTop1.mystyle.normal.background == null)
            bgTop1.mystyle.normal.background = TextureMgr.instance().LoadTexture("pve-cave-bg1", TextureType.DECORATION);
        if (bgTop2.mystyle.normal.background == null)
            bgTop2.mystyle.normal.background = TextureMgr.instance().LoadTexture("pve-cave-bg1", TextureType.DECORATION);
        if (bgTop3.mystyle.normal.background == null)
            bgTop3.mystyle.normal.background = TextureMgr.instance().LoadTexture("pve-cave-bg1", TextureType.DECORATION);
        if (bgTop4.mystyle.normal.background == null)
            bgTop4.mystyle.normal.background = TextureMgr.instance().LoadTexture("pve-cave-bg1", TextureType.DECORATION);
        if (bgBottom1.mystyle.normal.background == null)
            bgBottom1.mystyle.normal.background = TextureMgr.instance().LoadTexture("pve-cave-bg1", TextureType.DECORATION);
        if (bgBottom2.mystyle.normal.background == null)
            bgBottom2.mystyle.normal.background = TextureMgr.instance().LoadTexture("pve-cave-bg1", TextureType.DECORATION);
        if (bgBottom3.mystyle.normal.background == null)
            bgBottom3.mystyle.normal.background = TextureMgr.instance().LoadTexture("pve-cave-bg1", TextureType.DECORATION);
        if (bgBottom4.mystyle.normal.background == null)
            bgBottom4.mystyle.normal.background = TextureMgr.instance().LoadTexture("pve-cave-bg1", TextureType.DECORATION);

        if (backImg1.mystyle.normal.background == null)
            backImg1.mystyle.normal.background = TextureMgr.instance().LoadTexture("Decorative_strips2", TextureType.DECORATION);
        if (backImg2.mystyle.normal.background == null)
            backImg2.mystyle.normal.background = TextureMgr.instance().LoadTexture("Decorative_strips2", TextureType.DECORATION);
        if (topLine.mystyle.normal.background == null)
            topLine.mystyle.normal.background = TextureMgr.instance().LoadTexture("frame_metal_top", TextureType.DECORATION);
        if (blackImage.mystyle.normal.background == null)
            blackImage.mystyle.normal.background = TextureMgr.instance().LoadTexture("black-Gradual-change", TextureType.DECORATION);
        if (blackImage2.mystyle.normal.background == null)
            blackImage2.mystyle.normal.background = TextureMgr.instance().LoadTexture("black-Gradual-change", TextureType.DECORATION);
        // 壁纸
        marginT = TextureMgr.instance().LoadTexture("ui_bg_wood_wen", TextureType.DECORATION);
        // Computes how many border tiles cover the banner. For example, a banner height of 415
        // gives (400 / 20) + 1 = 21, truncated to an int.
        repeatTimes = (int)(((topBackImage.rect.height - 15) / UI_BG_WOOD_WEN_HEIGHT) + 1);
        //chat
        itemChat.Init();
        buffBtn.Init();
        buffBtn.tile = TextureMgr.instance().ElseIconSpt().GetTile("rank_icon_citysiege");
        buffBtn.OnClick = handleClickBuff;
        rankBtn.Init();
        rankBtn.txt = string.Empty;
        rankBtn.Image = TextureMgr.instance().LoadTexture("button_icon_leaderboard", TextureType.BUTTON);
        rankBtn.OnClick = handleClickRank;
        reportBtn.Init();
        reportBtn.txt = string.Empty;
        reportBtn.Image = TextureMgr.instance().LoadTexture("fuction_icon_smallMail1", TextureType.DECORATION);
        reportBtn.OnClick = handleClickReport;
        rewardBtn.Init();
        rewardBtn.txt = string.Empty;
        rewardBtn.tile = TextureMgr.instance().ItemSpt().GetTile("BuyJisong_icon");
        rewardBtn.OnClick = handleClickReward;
    }

    public override void DrawItem()
    {
        //bg
        bgTop1.Draw();
        bgTop2.Draw();
        bgTop3.Draw();
        bgTop4.Draw();
        topBackImage.Draw();
        //边框
        GUI.DrawTextureWithTexCoords(new Rect(0, 0, 23, UI_BG_WOOD_WEN_HEIGHT * repeatTimes), marginT, new Rect(0, 0, 1, repeatTimes));
        GUI.DrawTextureWithTexCoords(new Rect(617, 0, 23, UI_BG_WOOD_WEN_HEIGHT * repeatTimes), marginT, new Rect(0, 0, 1, repeatTimes));
        Color nameColor = GUI.color;
        //顶部ui
        backImg1.Draw();
        backImg2.Draw();
        topTips1.Draw();
        topTips2.Draw();
        topInfoBtn.Draw();
        topLine.Draw();
        btnClose.Draw();
        //关卡列表
        allianceBossLevelList.Draw();
        blackImage2.Draw();
        //底部按钮
        buffBtn.Draw();
        rankBtn.Draw();
        reportBtn.Draw();
        rewardBtn.Draw();
        blackImage.Draw();
        bgBottom1.Draw();
        bgBottom2.Draw();
        bgBottom3.Draw();
        bgBottom4.Draw();
        itemChat.Draw();
    }

    public override void Update()
    {
        // 刷新活动倒计时
        UpdateEventTime();
        buffBtn.Update();
        rankBtn.Update();
        reportBtn.Update();
        rewardBtn.Update();
        allianceBossLevelList.Update();
        itemChat.Update();
    }

    private void UpdateEventTime()
    {
        // GetShowTime returns a time and a type. Types 1 and 2 format the time into different
        // countdown strings, type 3 shows the end title, and any other type leaves the text
        // unchanged.
        Hashtable ht = AllianceBossController.instance().GetShowTime() as Hashtable;
        int timer = _Global.INT32(ht["time"]);
        int type = _Global.INT32(ht["type"]);
        if (type == 1)
            topTips1.txt = string.Format(KBN.Datas.getArString("Dungeon.Countdown1"), _Global.timeFormatShortStrNotNull(timer, false));
        else if (type == 2)
            topTips1.txt = string.Format(KBN.Datas.getArString("Dungeon.Countdown2"), _Global.timeFormatShortStrNotNull(timer, false));
        else if (type == 3)
            topTips1.txt = KBN.Datas.getArString("Event.End_Title");
    }

    public override void OnPush(object param)
    {
        base.OnPush(param);
        topTips2.txt = KBN.Datas.getArString("Dungeon.Desc");
        // The damage leaderboard is requested only when the event state is OVER.
        if (AllianceBossController.instance().EventState == AllianceBossController.EVENT_TIME_STATE.OVER)
            LeaderBoardController.instance().ReqAllianceBossDamageLeaderBoard(LeaderBoardInfoBase.LEADERBOARD_TYPE.SHENGWANG, 0);
        UpdateMenu(true);
    }

    public override void UpdateMenu(bool isResetPos)
    {
        // 排行榜的红点信息
        if (KBN.AllianceBossController.instance().isHaveReward)
            rankBtn.BeginNotice();
        else
            rankBtn.EndNotice();
        // 层信息列表
        System.Collections.Generic.List<global::KBN.AllianceBossLayerInfo> unlockLayer = AllianceBossController.instance().layerList;
        // 层的滚动列表
        allianceBossLevelList.Clear();
        //关卡列表
        allianceBossLevelList.SetData(unlockLayer.ToArray());
        allianceBossLevelList.UpdateData();
        allianceBossLevelList.ResetPos();
        //修正可视区域，掌握最顶上的位置
        if (isResetPos && AllianceBossController.instance().curLayer >= allianceBossLevelList.rowPerPage - 2)
        {
            int topRow = Mathf.Clamp(AllianceBossController.instance().curLayer - listOffSet, 0, Mathf.Max(0, unlockLayer.Count - allianceBossLevelList.rowPerPage));
            allianceBossLevelList.SetOffSet((-1) * allianceBossLevelList.rowDist * topRow);
        }
        //参加人数
        middleTips.txt = string.Format(KBN.Datas.getArString("Dungeon.JoinedPlayer"), AllianceBossController.instance().joinPlayerNum);
        //buff
        float value = AllianceBossController.instance().buff / 10.0f;
        buffBtn.txt = "+" + value.ToString("f1") + "%";
        //聊天
        itemChat.UpdateMessage();
    }

    public override void OnPopOver()
    {
        base.OnPopOver();
        // Releases the list rows when another menu covers this one.
        allianceBossLevelList.Clear();
    }

    public override void OnPop()
    {
        base.OnPop();
        AllianceBossController.instance().SendSocketUnRegister();
        GameMain.instance().loadLevel(5);
    }

    void handleBack()
    {
        MenuMgr.getInstance().PopMenu("AllianceBossListMenu");
    }

    void handleInfo()
    {
        InGameHelpSetting tmp = new InGameHelpSetting();
        tmp.name = KBN.Datas.getArString("IngameHelp.Dungeon_Title");
        tmp.type = "one_context";
        tmp.key = KBN.Datas.getArString("IngameHelp.Dungeon_Text");
        MenuMgr.getInstance().PushMenu("InGameHelp", tmp as object, "trans_horiz");
    }

    void handleClickRank()
    {
        MenuMgr.getInstance().PushMenu("AllianceBossLeaderBoardMenu", null, "trans_zoomComp");
    }

    void handleClickBuff()
    {
        MenuMgr.getInstance().PushMenu("AllianceBossBuffLeaderBoardMenu", null, "trans_zoomComp");
    }

    void handleClickReport()
    {
        // Requests up to 10 reports. The callback either opens them or shows a toast.
        KBN.Message.getInstance().viewAllianceBossReport(onAllianceBossReportDataRedy, 10);
    }

    void handleClickTroopInfo()
    {
        AllianceBossController.instance().ReqAllianceBossTroopInfo();
    }

    void handleClickReward()
    {
        AllianceBossController.instance().ReqAllianceBossReward();
    }

    void onAllianceBossReportDataRedy(System.Collections.Generic.List<Hashtable> resultList)
    {
        // An empty result shows the Dungeon.Report_EmptyToaster message instead of an empty detail
        // view.
        if (resultList.Count > 0)
        {
            // The AllianceBoss flag plus the report list make up the parameter that SubEmailDetail
            // receives.
            Hashtable emailDetail = new Hash
            {
                { "AllianceBoss", 1 },
                { "data", resultList }
            };
            MenuMgr.getInstance().PushMenu("SubEmailDetail", emailDetail, "trans_zoomComp");
        }
        else
        {
            MenuMgr.getInstance().PushMessage(KBN.Datas.getArString("Dungeon.Report_EmptyToaster"));
        }
    }

    public override void handleNotification(string type, object body)
    {
        switch (type)
        {
            case "allinace_boss_report":
                // The report button shakes only while this menu is the top menu.
                if (MenuMgr.getInstance().GetCurMenuName() == menuName)
                    reportBtn.BeginShake();
                break;
            case "allinace_boss_reset":
                object name = body;
                // Only the "second" body replays row animations. The loop walks rows from index 0
                // and stops at the first GetItem result that is not an AllianceBossLevelListItem.
                if (name as string == "second")
                {
                    int index = 0;
                    AllianceBossLevelListItem level;
                    while (true)
                    {
                        level = allianceBossLevelList.GetItem(index) as AllianceBossLevelListItem;
                        if (level == null)
                            break;
                        level.ShowAnimation();
                        index++;
                    }
                    //刷新数据
                    float value = AllianceBossController.instance().buff / 10.0f;
                    buffBtn.txt = "+" + value.ToString("f1") + "%";
                }
                break;
            case "allinace_boss_join_player":
                middleTips.txt = string.Format(KBN.Datas.getArString("Dungeon.JoinedPlayer"), AllianceBossController.instance().joinPlayerNum);
                break;
            case "allinace_boss_reward_refresh":
                if (AllianceBossController.instance().isHaveReward)
                    rankBtn.BeginNotice();
                else
                    rankBtn.EndNotice();
                break;
            case "pve_update_march_data":
            case "allinace_boss_msg":
            case "allinace_boss_other_attack":
                // A full rebuild runs only when this menu is on top. Otherwise OnBack rebuilds it
                // when the user returns.
                if (MenuMgr.getInstance().GetCurMenuName() == menuName)
                    UpdateMenu(true);
                break;
            case "socket_re_connect":
            case "alliance_boss_error":
                // After a reconnect or a boss error, fresh boss info is requested.
                AllianceBossController.instance().ReqAllianceBossInfo();
                break;
            case "socket_error":
                // A socket error closes this menu through the same path as the close button.
                handleBack();
                break;
            default:
                break;
        }
    }

    public override void OnBack(string preMenuName)
    {
        //不是从重置界面返回时要刷新数据
        if (preMenuName != "AllianceBossResetMenu")
        {
            UpdateMenu(true);
        }
    }
}
