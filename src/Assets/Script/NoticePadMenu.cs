/*
 * Drives a three-tab tournament notice screen. Tab 0 shows event details and rewards, tab 1 a
 * paged list of shared tiles with edit tools for leaders only, and tab 2 a paged alliance or
 * individual leaderboard. Init wires every control once. After that, buttons and tab switches only
 * send requests through PvPToumamentInfoData, and the replies come back as named notifications.
 * handleNotification then rebuilds the lists from the data that singleton now holds. Page numbers
 * live in the cur_Page and cur_rank_Page label texts and are read back with int.Parse, with
 * rankCurPage kept in step for the leaderboard.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;
using KBN;

using Object = UnityEngine.Object;
using Array = UnityScript.Lang.Array;

[Serializable]
public class NoticePadMenu : Menu
{
    /// <summary>
    /// Static, so every instance shares it. DrawItem switches on it and Update checks it, so it
    /// decides which tab is drawn and whether the edit buttons animate. Init seeds it from
    /// PvPToumamentInfoData.noticeIndexOfSelectTab, and SelectTab overwrites it.
    /// </summary>
    [NonSerialized] public static int indexOfSelectTab;
    public Label lineup;
    public Label linedown;

    public ToolBar toolbar;
    public MenuHead clone_menuHead;
    public MenuHead menuHead;
    public Label deadLineTime;

    public Label labelIntroduction;
    public Label labelIntroductionPic;
    public Label labelActivityReward;
    public Button btn_DetialIntroduction;
    public Button btn_ViewLoss;
    public Label pic_ViewLoss;
    public Label pic_ViewLossUp;
    public ScrollList toumamentInfoList;
    public ToumamentInfoItem toumamentInfoTemplate;
    public Label toumamentInfoDesc;
    public AllianceBossSelectItem alliance;
    public AllianceBossSelectItem personal;

    public Button btn_Edit;
    public Button btn_Cancel;
    public ScrollList SharedInfoList;
    public SharedInfoItem SharedInfoTemplate;
    public Button btn_DeleteItem;
    public Button btn_MoveUpItem;
    public Button btn_FirstPage;
    public Button btn_LastPage;
    public Button btn_PrePage;
    public Button btn_NextPage;
    public Label cur_Page;

    public ToggleButton tb_SelectAll;
    private bool isLeader;
    private bool _isEdit;
    /// <summary>
    /// Setting edit mode pushes the new flag to every SharedInfoItem already in the list. It also
    /// pushes whatever isLeader holds at that moment.
    /// </summary>
    private bool isEdit
    {
        get { return _isEdit; }
        set
        {
            _isEdit = value;
            SharedInfoList.ForEachItem((li) =>
            {
                var item = li as SharedInfoItem;
                item.IsEdit = _isEdit;
                item.IsLeader = isLeader;
                return true;
            });
        }
    }

    public ToggleButton tb_All;
    public ToggleButton tb_MyLot;
    public Label tb_lb_All;
    public Label tb_lb_MyLot;
    public Label shareInfoEmpty;
    public Label shareInfoEmptyback;
    private int maxPage;
    public SharedTileInfoData tmpshdata;
    /// <summary>
    /// Rows of SharedTileInfoData for the shared-tile page now shown. It is rebuilt on each page
    /// reply and filtered after a delete. The edit, delete, move-up and select-all handlers read
    /// each row's isTb_Selected flag from it.
    /// </summary>
    public Array shdata = new Array();
    /// <summary>
    /// Page count of the shared list, at least 1 once a page reply has arrived. The next and last
    /// buttons compare the page label against it.
    /// </summary>
    public int shareTotalPage;
    public int shareCurPage = 1;

    public ToggleButton tb_AllRank;
    public ToggleButton tb_IndividualRank;
    /// <summary>
    /// These two static flags are set as a pair by the rank toggles, the rank reply, the bonus
    /// notifications and RequestAndInitRankData.
    /// </summary>
    [NonSerialized] public static bool isIndiviRank;
    public Label tb_lb_AllRank;
    public Label tb_lb_IndividualRank;
    public ScrollList toumamentRankList;
    public ToumamentRankItem toumamentRankTemplate;
    public Label label_Rank;
    public Label label_Name;
    public Label label_Integration;
    public Label label_Reward;
    public Button btn_rank_FirstPage;
    public Button btn_rank_LastPage;
    public Button btn_rank_PrePage;
    public Button btn_rank_NextPage;
    public Label cur_rank_Page;
    public Label rank_background;
    /// <summary>
    /// Leaderboard page count and 1-based current page. Every paging handler moves rankCurPage
    /// together with the cur_rank_Page text, and the alliance bonus lookup reads it.
    /// </summary>
    private int rankTotalPage;
    private int rankCurPage = 1;

    /// <summary>
    /// Read in OnPush to choose between the home and the arrow back-button motif on the header.
    /// </summary>
    [NonSerialized] public static bool backButtonMotifIsHome = true;
    [NonSerialized] public static bool isAllianRank = true;

    /// <summary>
    /// Builds every control once. The header is cloned from clone_menuHead, textures and localized
    /// texts are assigned, and all button, toggle and tab callbacks are hooked up. Only a starting
    /// tab of 2 sends a data request from here. The shared list starts empty and fills when a page
    /// notification arrives.
    /// </summary>
    public override void Init()
    {
        base.Init();

        // If alliance info is already known, it is cached in myAlliance. Otherwise a fetch is
        // started, and its alliance_info_loaded notification is handled later in
        // handleNotification.
        if (Alliance.getInstance().hasGetAllianceInfo)
            myAlliance = Alliance.getInstance().myAlliance;
        else
            Alliance.getInstance().reqAllianceInfo();

        toumamentInfoList.Init(toumamentInfoTemplate);

        // A fresh copy of the header template is made on each Init. OnPopOver destroys this copy
        // and nulls the field, and the setBackButtonMotif methods check for that null.
        menuHead = ((MenuHead)Object.Instantiate(clone_menuHead));
        menuHead.Init();
        menuHead.SetVisible(true);
        menuHead.l_title.txt = Datas.getArString("PVP.Event_Title");
        menuHead.l_title.rect.x = 65;
        menuHead.l_title.rect.width = 400;

        toolbar.Init();
        toolbar.toolbarStrings = new string[]
        {
            Datas.getArString("PVP.Event_Detail_Title"),
            Datas.getArString("PVP.Event_Share_Title"),
            Datas.getArString("PVP.Event_Leaderboard_Title")
        };

        toolbar.ToSubTabTexture();
        TextureMgr tMgr = TextureMgr.instance();
        toolbar.mystyle.normal.background = tMgr.LoadTexture("tab_normal", TextureType.BUTTON);
        toolbar.mystyle.onNormal.background = tMgr.LoadTexture("tab_selectedmail", TextureType.BUTTON);

        // Restores the last tab from the data singleton and routes later tab clicks to SelectTab.
        indexOfSelectTab = PvPToumamentInfoData.instance().noticeIndexOfSelectTab;
        toolbar.selectedIndex = indexOfSelectTab;
        toolbar.indexChangedFunc = SelectTab;

        if (toolbar.selectedIndex == 2)
        {
            RequestAndInitRankData();
        }

        alliance.Init();
        personal.Init();

        alliance.txt = Datas.getArString("PVP.Details_AllianceReward");
        personal.txt = Datas.getArString("Event.IndividualRewards");
        alliance.OnClick = handleSelectAlliance;
        personal.OnClick = handleSelectPersonal;

        labelIntroduction.setBackground("Quest_kuang", TextureType.DECORATION);
        labelIntroduction.txt = string.Empty;

        labelIntroductionPic.setBackground("Decorative_strips2", TextureType.DECORATION);

        labelActivityReward.setBackground("Quest_kuang1", TextureType.DECORATION);
        labelActivityReward.txt = string.Empty;

        btn_ViewLoss.txt = Datas.getArString("PVP.Event_Detail_ViewTroop");
        btn_ViewLoss.mystyle.normal.background = TextureMgr.instance().LoadTexture("square_black_4", TextureType.DECORATION);
        btn_ViewLoss.mystyle.active.background = TextureMgr.instance().LoadTexture("square_black2", TextureType.DECORATION);
        // Opens the troop restore menu in view mode with the world-map menu type, passed in a seed
        // hash.
        btn_ViewLoss.OnClick = new Action(delegate
        {
            HashObject seedTemp = new HashObject (new Boo.Lang.Hash(){
				{"MenuType",TournamentTroopRestoreMenu.MENU_TYPE.WORLD_MAP},
				{"isViewTroop",true}
			});
            MenuMgr.getInstance().PushMenu("TournamentTroopRestoreMenu", seedTemp, "trans_zoomComp");
        });
        pic_ViewLoss.setBackground("button-pve-bg", TextureType.DECORATION);
        pic_ViewLossUp.setBackground("troop_restore_report_icon", TextureType.MAP17D3A_UI);

        btn_DetialIntroduction.OnClick = new Action(delegate { MenuMgr.getInstance().PushMenu("DetialPopUpMenu", null, "trans_zoomComp"); });

        tb_lb_All.txt = Datas.getArString("PVP.Event_Share_All");
        tb_lb_MyLot.txt = Datas.getArString("PVP.Event_Share_Mine");

        tb_All.mystyle.normal.background = TextureMgr.instance().LoadTexture("radio_box2", TextureType.DECORATION);
        tb_MyLot.mystyle.normal.background = TextureMgr.instance().LoadTexture("radio_box2", TextureType.DECORATION);
        tb_All.mystyle.onNormal.background = TextureMgr.instance().LoadTexture("radio_box1", TextureType.DECORATION);
        tb_MyLot.mystyle.onNormal.background = TextureMgr.instance().LoadTexture("radio_box1", TextureType.DECORATION);
        tb_All.mystyle.active.background = TextureMgr.instance().LoadTexture("radio_box1", TextureType.DECORATION);
        tb_MyLot.mystyle.active.background = TextureMgr.instance().LoadTexture("radio_box1", TextureType.DECORATION);
        btn_Edit.txt = Datas.getArString("Common.Edit");
        btn_Edit.changeToBlueNew();
        btn_Cancel.txt = Datas.getArString("Common.Cancel");
        btn_Cancel.changeToBlueNew();

        btn_DeleteItem.txt = string.Empty;
        btn_DeleteItem.mystyle.normal.background = TextureMgr.instance().LoadTexture("alliancewall_Delete", TextureType.BUTTON);
        btn_DeleteItem.mystyle.active.background = TextureMgr.instance().LoadTexture("alliancewall_Delete2", TextureType.BUTTON);
        btn_DeleteItem.rect.x = 640;
        btn_MoveUpItem.txt = string.Empty;
        btn_MoveUpItem.mystyle.normal.background = TextureMgr.instance().LoadTexture("shared_Up", TextureType.BUTTON);
        btn_MoveUpItem.mystyle.active.background = TextureMgr.instance().LoadTexture("shared_Up2", TextureType.BUTTON);
        btn_MoveUpItem.rect.x = 640;

        btn_FirstPage.txt = string.Empty;
        btn_FirstPage.mystyle.normal.background = TextureMgr.instance().LoadTexture("button_flip2_dark_left_normal", TextureType.BUTTON);
        btn_FirstPage.mystyle.active.background = TextureMgr.instance().LoadTexture("button_flip2_dark_left_down", TextureType.BUTTON);
        btn_LastPage.txt = string.Empty;
        btn_LastPage.mystyle.normal.background = TextureMgr.instance().LoadTexture("button_flip2_dark_right_normal", TextureType.BUTTON);
        btn_LastPage.mystyle.active.background = TextureMgr.instance().LoadTexture("button_flip2_dark_right_down", TextureType.BUTTON);
        btn_PrePage.txt = string.Empty;
        btn_PrePage.mystyle.normal.background = TextureMgr.instance().LoadTexture("button_flip_dark_left_normal", TextureType.BUTTON);
        btn_PrePage.mystyle.active.background = TextureMgr.instance().LoadTexture("button_flip_dark_left_down", TextureType.BUTTON);
        btn_NextPage.txt = string.Empty;
        btn_NextPage.mystyle.normal.background = TextureMgr.instance().LoadTexture("button_flip_dark_right_normal", TextureType.BUTTON);
        btn_NextPage.mystyle.active.background = TextureMgr.instance().LoadTexture("button_flip_dark_right_down", TextureType.BUTTON);
        cur_Page.txt = "1";
        cur_Page.mystyle.normal.background = TextureMgr.instance().LoadTexture("square_black2", TextureType.DECORATION);

        SharedInfoList.Init(SharedInfoTemplate);
        shdata.Clear();

        shareInfoEmpty.txt = Datas.getArString("PVP.Event_Share_Empty");
        shareInfoEmptyback.setBackground("square_black2", TextureType.DECORATION);

        SharedInfoList.SetData(shdata);

        // Collects the tile ids of the selected rows. It asks for their removal from the alliance
        // list when All is selected, or from the player list when My Lot is. Rows whose flagid is
        // 4 or 5 are kept out of the request and only raise the shared isHasAllianceMemberTile
        // flag; that flag shows one toast and is then cleared. If nothing else is selected, no
        // request is sent, but the toast can still appear.
        btn_DeleteItem.OnClick = new Action<object>((param) =>
        {
            bool lisAll = true;
            ArrayList list = new ArrayList();
            foreach (SharedTileInfoData sharedTileInfoData in shdata)
            {
                if (sharedTileInfoData.isTb_Selected)
                {
                    if (sharedTileInfoData.flagid == 4 || sharedTileInfoData.flagid == 5)
                    {
                        SharedTileInfoData.isHasAllianceMemberTile = true;
                        continue;
                    }
                    list.Add(sharedTileInfoData.tileid);
                }
            }

            if (list.Count != 0)
            {
                if (tb_All.selected == lisAll)
                {
                    PvPToumamentInfoData.instance().RequestDeleteAllianceSharedTile(list);
                }
                else if (tb_MyLot.selected == lisAll)
                {
                    PvPToumamentInfoData.instance().RequestDeletePlayerSharedTile(list);
                }
            }
            if (SharedTileInfoData.isHasAllianceMemberTile == lisAll)
            {
                SharedTileInfoData.isHasAllianceMemberTile = false;
                MenuMgr.instance.PushMessage(Datas.getArString("PVP.Event_Share_Toaster"));
            }
        });

        // Sends the selected tile ids, in shdata order, as a new order to the alliance or player
        // list, chosen by the filter toggle. Unlike delete, flagid filters nothing here. The
        // reply, SetOrderOK, reloads page 1 of the All list.
        btn_MoveUpItem.OnClick = new Action<object>((param) =>
        {
            bool lisAll = true;
            ArrayList list = new ArrayList();
            foreach (SharedTileInfoData sharedTileInfoData in shdata)
            {
                if (sharedTileInfoData.isTb_Selected)
                {
                    list.Add(sharedTileInfoData.tileid);
                }
            }

            if (list.Count != 0)
            {
                if (tb_All.selected == lisAll)
                {
                    PvPToumamentInfoData.instance().RequestSetAllianceOrderSharedTile(list);
                }
                else if (tb_MyLot.selected == lisAll)
                {
                    PvPToumamentInfoData.instance().RequestSetPlayerOrderSharedTile(list);
                }
            }
        });

        // Entering edit mode shrinks the list to height 552. Update then slides the delete and
        // move-up buttons in from x 640.
        btn_Edit.OnClick = new Action<object>((param) =>
        {
            isEdit = true;
            SharedInfoList.SetData(shdata);
            SharedInfoList.rect.height = 552;
        });
        // Leaving edit mode restores height 608 and parks both edit buttons back at x 640, so the
        // next edit restarts their slide. The select-all toggle ends up off.
        btn_Cancel.OnClick = new Action<object>((param) =>
        {
            isEdit = false;
            SharedInfoList.SetData(shdata);
            SharedInfoList.rect.height = 608;
            SharedInfoList.SetData(shdata);

            btn_MoveUpItem.rect.x = 640;
            btn_DeleteItem.rect.x = 640;
            tb_SelectAll.selected = true;
            tb_SelectAll.selected = false;
        });

        // Select-all writes the same flag into every row of the current page only, then reloads
        // the list so the items show it.
        tb_SelectAll.valueChangedFunc = (val) =>
        {
            foreach (SharedTileInfoData sharedTileInfoData in shdata)
            {
                sharedTileInfoData.isTb_Selected = val;
            }
            SharedInfoList.SetData(shdata);
        };

        // The shared page number lives only in the cur_Page text. Next on the last page just
        // rewrites that text; otherwise it adds one and requests that page. For example, with 3
        // pages, "2" becomes "3" and page 3 is requested, while from "3" nothing is sent.
        btn_NextPage.OnClick = new Action<object>((param) =>
        {
            if (int.Parse(cur_Page.txt) == shareTotalPage)
            {
                cur_Page.txt = shareTotalPage + string.Empty;
            }
            else
            {
                cur_Page.txt = int.Parse(cur_Page.txt) + 1 + string.Empty;
                RefreshSharedPageData();
            }
        });
        // Previous mirrors next: on page 1 nothing is requested, otherwise the label drops by one
        // and that page is fetched.
        btn_PrePage.OnClick = new Action<object>(delegate
        {
            if (int.Parse(cur_Page.txt) == 1)
            {
                cur_Page.txt = 1 + string.Empty;
            }
            else
            {
                cur_Page.txt = int.Parse(cur_Page.txt) - 1 + string.Empty;
                RefreshSharedPageData();
            }
        });
        // First and last send a request only when the label is not already on that page.
        btn_FirstPage.OnClick = new Action<object>(delegate
        {
            if (int.Parse(cur_Page.txt) != 1)
            {
                cur_Page.txt = 1 + string.Empty;
                RefreshSharedPageData();
            }
        });
        btn_LastPage.OnClick = new Action<object>(delegate
        {
            if (int.Parse(cur_Page.txt) != shareTotalPage)
            {
                cur_Page.txt = shareTotalPage + string.Empty;
                RefreshSharedPageData();
            }
        });

        // The two shared filters act as a pair of radio buttons, with All selected at start.
        tb_All.selected = true;
        tb_MyLot.selected = false;

        // Selecting All requests page 1 with code 3 and resets the label to 1. Turning it off only
        // marks My Lot selected and sends nothing. Either way, select-all is cleared and edit mode
        // ends.
        tb_All.valueChangedFunc = delegate(bool val)
        {
            bool isAll = true;
            if (val == isAll)
            {
                tb_All.selected = true;
                tb_MyLot.selected = false;
                PvPToumamentInfoData.instance().RequestSharedInfo(3, 1,
                    PvPToumamentInfoData.instance().sharePageSize);
                cur_Page.txt = 1 + string.Empty;
            }
            else
            { tb_MyLot.selected = true; }
            tb_SelectAll.selected = false;
            isEdit = false;
        };
        // Selecting My Lot requests page 1 with code 2; everything else mirrors the All toggle.
        tb_MyLot.valueChangedFunc = delegate(bool val)
        {
            bool isAll = true;
            if (val == isAll)
            {
                tb_MyLot.selected = true;
                tb_All.selected = false;
                PvPToumamentInfoData.instance().RequestSharedInfo(2, 1,
                    PvPToumamentInfoData.instance().sharePageSize);
                cur_Page.txt = 1 + string.Empty;
            }
            else
            { tb_All.selected = true; }
            tb_SelectAll.selected = false;
            isEdit = false;
        };
        toumamentRankList.Init(toumamentRankTemplate);

        tb_lb_AllRank.txt = Datas.getArString("PVP.Event_Leaderboard_Alliance");
        tb_lb_IndividualRank.txt = Datas.getArString("PVP.Event_Leaderboard_Player");

        tb_AllRank.mystyle.normal.background = TextureMgr.instance().LoadTexture("radio_box2", TextureType.DECORATION);
        tb_IndividualRank.mystyle.normal.background = TextureMgr.instance().LoadTexture("radio_box2", TextureType.DECORATION);
        tb_AllRank.mystyle.onNormal.background = TextureMgr.instance().LoadTexture("radio_box1", TextureType.DECORATION);
        tb_IndividualRank.mystyle.onNormal.background = TextureMgr.instance().LoadTexture("radio_box1", TextureType.DECORATION);
        tb_AllRank.mystyle.active.background = TextureMgr.instance().LoadTexture("radio_box1", TextureType.DECORATION);
        tb_IndividualRank.mystyle.active.background = TextureMgr.instance().LoadTexture("radio_box1", TextureType.DECORATION);

        tb_AllRank.selected = true;
        tb_IndividualRank.selected = false;

        // The alliance board uses code 1 and the individual board code 2. Selecting one resets
        // both the label and rankCurPage to 1 and sets the static rank flags. Turning one off only
        // reselects the other.
        tb_AllRank.valueChangedFunc = delegate(bool val)
        {
            bool isAll = true;
            if (val == isAll)
            {
                tb_AllRank.selected = true;
                tb_IndividualRank.selected = false;
                PvPToumamentInfoData.instance().RequestRankInfo(1, 1,
                    PvPToumamentInfoData.instance().rankPageSize);
                cur_rank_Page.txt = 1 + string.Empty;
                rankCurPage = 1;
                isAllianRank = true; isIndiviRank = false;
            }
            else
            { tb_IndividualRank.selected = true; }
        };
        tb_IndividualRank.valueChangedFunc = delegate(bool val)
        {
            bool isAll = true;
            if (val == isAll)
            {
                tb_IndividualRank.selected = true;
                tb_AllRank.selected = false;
                PvPToumamentInfoData.instance().RequestRankInfo(2, 1,
                    PvPToumamentInfoData.instance().rankPageSize);
                cur_rank_Page.txt = 1 + string.Empty;
                rankCurPage = 1;
                isIndiviRank = true; isAllianRank = false;
            }
            else
            {
                tb_AllRank.selected = true;
            }
        };

        label_Rank.txt = Datas.getArString("PVP.Event_Leaderboard_SubTitle1");
        label_Name.txt = Datas.getArString("PVP.Event_Leaderboard_SubTitle2");
        label_Integration.txt = Datas.getArString("PVP.Event_Leaderboard_SubTitle3");
        label_Reward.txt = Datas.getArString("PVP.Event_Leaderboard_SubTitle4");

        btn_rank_FirstPage.txt = string.Empty;
        btn_rank_FirstPage.mystyle.normal.background = TextureMgr.instance().LoadTexture("button_flip2_dark_left_normal", TextureType.BUTTON);
        btn_rank_FirstPage.mystyle.active.background = TextureMgr.instance().LoadTexture("button_flip2_dark_left_down", TextureType.BUTTON);
        btn_rank_LastPage.txt = string.Empty;
        btn_rank_LastPage.mystyle.normal.background = TextureMgr.instance().LoadTexture("button_flip2_dark_right_normal", TextureType.BUTTON);
        btn_rank_LastPage.mystyle.active.background = TextureMgr.instance().LoadTexture("button_flip2_dark_right_down", TextureType.BUTTON);
        btn_rank_PrePage.txt = string.Empty;
        btn_rank_PrePage.mystyle.normal.background = TextureMgr.instance().LoadTexture("button_flip_dark_left_normal", TextureType.BUTTON);
        btn_rank_PrePage.mystyle.active.background = TextureMgr.instance().LoadTexture("button_flip_dark_left_down", TextureType.BUTTON);
        btn_rank_NextPage.txt = string.Empty;
        btn_rank_NextPage.mystyle.normal.background = TextureMgr.instance().LoadTexture("button_flip_dark_right_normal", TextureType.BUTTON);
        btn_rank_NextPage.mystyle.active.background = TextureMgr.instance().LoadTexture("button_flip_dark_right_down", TextureType.BUTTON);
        cur_rank_Page.txt = "1";
        cur_rank_Page.mystyle.normal.background = TextureMgr.instance().LoadTexture("square_black2", TextureType.DECORATION);
        rankCurPage = 1;
        rank_background.mystyle.normal.background = TextureMgr.instance().LoadTexture("square_black2", TextureType.DECORATION);

        // Rank paging moves the cur_rank_Page text and rankCurPage together. The reply handler
        // reads the text for row positions and rankCurPage for alliance bonus ranks. On the last
        // page, next only pins both to rankTotalPage without a request.
        btn_rank_NextPage.OnClick = new Action<object>((param) =>
        {
            if (int.Parse(cur_rank_Page.txt) == rankTotalPage)
            {
                cur_rank_Page.txt = rankTotalPage + string.Empty;
                rankCurPage = rankTotalPage;
            }
            else
            {
                cur_rank_Page.txt = int.Parse(cur_rank_Page.txt) + 1 + string.Empty;
                rankCurPage++;
                RefreshRankedPageData();
            }
        });

        btn_rank_PrePage.OnClick = new Action<object>((param) =>
        {
            if (int.Parse(cur_rank_Page.txt) == 1)
            {
                cur_rank_Page.txt = 1 + string.Empty;
                rankCurPage = 1;
            }
            else
            {
                cur_rank_Page.txt = int.Parse(cur_rank_Page.txt) - 1 + string.Empty;
                rankCurPage--;
                RefreshRankedPageData();
            }
        });

        btn_rank_FirstPage.OnClick = new Action<object>((param) =>
        {
            if (int.Parse(cur_rank_Page.txt) != 1)
            {
                cur_rank_Page.txt = 1 + string.Empty;
                rankCurPage = 1;
                RefreshRankedPageData();
            }
        });

        // Last fetches rankTotalPage only when the label is not already on it, setting rankCurPage
        // to match.
        btn_rank_LastPage.OnClick = new Action<object>((param) =>
        {
            if (int.Parse(cur_rank_Page.txt) != rankTotalPage)
            {
                cur_rank_Page.txt = rankTotalPage + string.Empty;
                rankCurPage = rankTotalPage;
                RefreshRankedPageData();
            }
        });
    }

    /// <summary>
    /// Applies server replies named by type. Each branch reads the reply already stored in
    /// PvPToumamentInfoData and rebuilds the matching list, then calls SetData, UpdateData and
    /// ResetPos on it. Types not listed are ignored.
    /// </summary>
    public override void handleNotification(string type, object param)
    {
        if (type == "ToumamentInfoOK")
        {
            // The details tab takes its reward items, deadline text and introduction text from the
            // tournament reply.
            Array list = (Array)PvPToumamentInfoData.instance().itemDataList.ToArray();
            toumamentInfoList.SetData(list);
            toumamentInfoList.UpdateData();
            toumamentInfoList.ResetPos();
            deadLineTime.txt = TournamentManager.getInstance().getTournamentTimeNotice();
            toumamentInfoDesc.txt = PvPToumamentInfoData.instance().labelIntroduction;
        }
        else if (type == "SharedPageAllOK" || type == "SharedPageMyLotOK")
        {
            // Pages are the total divided by the page size, rounded up. For example, a total of 45
            // with size 20 gives 2.25, so 3 pages. A total of 0 gives 0, which is raised to 1 so
            // the pager still has a page.
            shareTotalPage = (int)Mathf.Ceil(PvPToumamentInfoData.instance().shareData.total * 1f / PvPToumamentInfoData.instance().sharePageSize);
            if (shareTotalPage == 0) shareTotalPage = 1;
            shdata.Clear();

            // isLeader comes from the latest page reply, so the leader-only edit controls follow
            // it.
            isLeader = PvPToumamentInfoData.instance().shareData.isLeader;
            for (var i = 0; i < PvPToumamentInfoData.instance().shareData.items.Count; i++)
            {
                SharedTileInfoData sharedTileInfoData = new SharedTileInfoData();
                sharedTileInfoData.flagid = PvPToumamentInfoData.instance().shareData.items[i].status;
                sharedTileInfoData.intergration = PvPToumamentInfoData.instance().shareData.items[i].integration;
                sharedTileInfoData.might = PvPToumamentInfoData.instance().shareData.items[i].might;
                sharedTileInfoData.tileKind = PvPToumamentInfoData.instance().shareData.items[i].tileKind;
                // A tile with userId 0 shows the localized none text for both the occupant and the
                // alliance name.
                if (PvPToumamentInfoData.instance().shareData.items[i].userId == 0)
                {
                    sharedTileInfoData.s_occupantName = Datas.getArString("Common.None");
                    sharedTileInfoData.s_allinaceName = Datas.getArString("Common.None");
                }
                else
                {
                    sharedTileInfoData.s_occupantName = PvPToumamentInfoData.instance().shareData.items[i].userName;
                    sharedTileInfoData.s_allinaceName = PvPToumamentInfoData.instance().shareData.items[i].allianceName;
                }
                sharedTileInfoData.level = PvPToumamentInfoData.instance().shareData.items[i].level;
                sharedTileInfoData.coordinateX = PvPToumamentInfoData.instance().shareData.items[i].xcoord;
                sharedTileInfoData.coordinateY = PvPToumamentInfoData.instance().shareData.items[i].ycoord;
                sharedTileInfoData.tileid = PvPToumamentInfoData.instance().shareData.items[i].tileId;
                shdata.Add(sharedTileInfoData);
            }
            SharedInfoList.SetData(shdata);
            SharedInfoList.UpdateData();
            SharedInfoList.ResetPos();
        }
        else if (type == "DeleteSharedOK")
        {
            // Removes the deleted rows locally instead of fetching again. The rows kept are the
            // unselected ones plus selected rows with flagid 4 or 5, which the delete handler left
            // out of its request. shdata is replaced by the filtered array, and select-all is
            // cleared.
            Array array = new Array();
            foreach (SharedTileInfoData sharedTileInfoData in shdata)
            {
                if (!sharedTileInfoData.isTb_Selected || (sharedTileInfoData.isTb_Selected && (sharedTileInfoData.flagid == 4 || sharedTileInfoData.flagid == 5)))
                {
                    array.Add(sharedTileInfoData);
                }
            }

            shdata = array;
            SharedInfoList.SetData(array);
            SharedInfoList.UpdateData();
            SharedInfoList.ResetPos();

            tb_SelectAll.selected = false;
        }
        else if (type == "SetOrderOK")
        {
            // A reorder reloads page 1 of the All filter and resets the label and edit button
            // visibility.
            RequestAndInitSharedData();
        }
        else if (type == "AbandonTileOK")
        {
            // Abandoning a tile fetches the current shared page again with the current filter.
            RefreshSharedPageData();
        }
        else if (type == "RankPageAllianOK" || type == "RankPageIndiOK")
        {
            Array array = new Array();
            // Uses the same rounding as the shared pager, with 0 raised to 1.
            rankTotalPage = (int)Mathf.Ceil(PvPToumamentInfoData.instance().rankData.total * 1f /
                PvPToumamentInfoData.instance().rankPageSize);
            if (rankTotalPage == 0) rankTotalPage = 1;
            // First 1-based rank on this page. With page 3 and page size 10, startPosition is 21,
            // and row i = 4 is shown as rank 25.
            int startPosition = (int.Parse(cur_rank_Page.txt) - 1) * PvPToumamentInfoData.instance().rankPageSize + 1;
            PBMsgLeaderboard.PBMsgLeaderboard rankData = PvPToumamentInfoData.instance().rankData;
            // Before actionStartTime, bonuses come from m_tournamentFinishInfo; from then on they
            // come from m_tournamentInfo.
            long curTime = GameMain.unixtime();
            long actionStartTime = PvPToumamentInfoData.instance().actionStartTime;
            for (int i = 0; i < rankData.data.Count; i++)
            {
                ToumamentRankData toumamentRankDataList = new ToumamentRankData();
                toumamentRankDataList.status = PvPToumamentInfoData.instance().rankData.status;
                // The selected toggle decides the row layout: alliance rows carry the alliance id,
                // individual rows carry the player's alliance name. The alliance bonus rank is
                // built from rankCurPage, while the individual one uses startPosition from the
                // label. The paging handlers keep both sources in step, so they give the same
                // number.
                if (tb_AllRank.selected)
                {
                    isAllianRank = true; isIndiviRank = false;
                    toumamentRankDataList.r_Name = rankData.data[i].allianceName;
                    toumamentRankDataList.r_Integration = rankData.data[i].score;
                    toumamentRankDataList.r_AllianceIdOfPlayer = rankData.data[i].allianceId;
                    toumamentRankDataList.r_position = startPosition + i; ;
                    if (curTime < actionStartTime)
                    {
                        toumamentRankDataList.m_bonus = GetBonusByRank((i + 1 + (rankCurPage - 1) *
                            PvPToumamentInfoData.instance().rankPageSize),
                            PvPToumamentInfoData.instance().m_tournamentFinishInfo, true);
                    }
                    else
                    {
                        toumamentRankDataList.m_bonus = GetBonusByRank((i + 1 + (rankCurPage - 1) *
                            PvPToumamentInfoData.instance().rankPageSize),
                            PvPToumamentInfoData.instance().m_tournamentInfo, true);
                    }
                }
                else if (tb_IndividualRank.selected)
                {
                    isIndiviRank = true; isAllianRank = false;
                    toumamentRankDataList.r_Name = PvPToumamentInfoData.instance().rankData.data[i].displayName;
                    toumamentRankDataList.r_Integration = PvPToumamentInfoData.instance().rankData.data[i].score;
                    toumamentRankDataList.r_AllianceOfPlayer = PvPToumamentInfoData.instance().rankData.data[i].allianceName;
                    toumamentRankDataList.r_position = startPosition + i;
                    if (curTime < actionStartTime)
                    {
                        toumamentRankDataList.m_bonus = GetBonusByRank(i + startPosition,
                            PvPToumamentInfoData.instance().m_tournamentFinishInfo, false);
                    }
                    else
                    {
                        toumamentRankDataList.m_bonus = GetBonusByRank(i + startPosition,
                            PvPToumamentInfoData.instance().m_tournamentInfo, false);
                    }

                }
                array.Add(toumamentRankDataList);
            }
            // A nonzero position is the requester's own rank. If it falls outside the ranks on
            // this page, for example position 57 with rows 21 to 30, one extra row is added at the
            // end with that rank, score and bonus.
            if (rankData.position != 0)
            {
                int p = startPosition + rankData.data.Count - 1;
                if (rankData.position < startPosition || rankData.position > p)
                {
                    ToumamentRankData toumamentRankDataList = new ToumamentRankData();
                    toumamentRankDataList.r_position = rankData.position;
                    toumamentRankDataList.r_Integration = rankData.score;
                    if (curTime < actionStartTime)
                    {
                        toumamentRankDataList.m_bonus = GetBonusByRank(rankData.position,
                            PvPToumamentInfoData.instance().m_tournamentFinishInfo, tb_AllRank.selected);
                    }
                    else
                    {
                        toumamentRankDataList.m_bonus = GetBonusByRank(rankData.position,
                            PvPToumamentInfoData.instance().m_tournamentInfo, tb_AllRank.selected);
                    }
                    // Names come from the local seed: the alliance name from allianceDiplomacies,
                    // the alliance id from player, and the nickname from the players entry keyed
                    // by "u" plus tvuid. If the seed or its player entry is null, the extra row is
                    // still added, but without a name.
                    HashObject seed = GameMain.singleton.getSeed();
                    if (!RuntimeServices.EqualityOperator(seed, null) &&
                        !RuntimeServices.EqualityOperator(seed["player"], null))
                    {
                        string srcAllianceName = string.Empty;
                        if (!RuntimeServices.EqualityOperator(seed["allianceDiplomacies"], null) &&
                            !RuntimeServices.EqualityOperator(seed["allianceDiplomacies"]["allianceName"], null))
                        {
                            srcAllianceName = _Global.ToString(seed["allianceDiplomacies"]["allianceName"]);
                        }
                        if (tb_AllRank.selected)
                        {
                            toumamentRankDataList.r_Name = srcAllianceName;
                            toumamentRankDataList.r_AllianceIdOfPlayer = RuntimeServices.EqualityOperator(seed["player"]["allianceId"], null) ? 0 : _Global.INT32(seed["player"]["allianceId"].Value); ;
                        }
                        else if (tb_IndividualRank.selected)
                        {
                            int tvuid = global::Datas.instance().tvuid();
                            string srcNickname = (string)seed["players"]["u" + tvuid]["n"].Value;
                            toumamentRankDataList.r_Name = srcNickname;
                            toumamentRankDataList.r_AllianceOfPlayer = srcAllianceName;
                        }
                    }
                    array.Add(toumamentRankDataList);
                }
            }
            toumamentRankList.SetData(array);
            toumamentRankList.UpdateData();
            toumamentRankList.ResetPos();
        }
        else if (type == "ReceiveTournamentBonusForPlayer")
        {
            // After a player bonus is claimed, the view switches to page 1 of the individual
            // board. The next branch does the same for the alliance board.
            tb_IndividualRank.selected = true;
            tb_AllRank.selected = false;
            PvPToumamentInfoData.instance().RequestRankInfo(2, 1, PvPToumamentInfoData.instance().rankPageSize);
            cur_rank_Page.txt = 1 + string.Empty;
            isIndiviRank = true; isAllianRank = false;
        }
        else if (type == "ReceiveTournamentBonusForAlliance")
        {
            tb_IndividualRank.selected = false;
            tb_AllRank.selected = true;
            PvPToumamentInfoData.instance().RequestRankInfo(1, 1, PvPToumamentInfoData.instance().rankPageSize);
            cur_rank_Page.txt = 1 + string.Empty;
            isIndiviRank = false; isAllianRank = true;
        }
        else if (type == "alliance_info_loaded")
        {
            var info = Alliance.getInstance().myAlliance;
            // Stores the alliance name for rank items, or an empty string when no alliance is
            // loaded.
            ToumamentRankItem.myAllianceName = info == null ? string.Empty : info.name;
        }

    }

    /// <summary>
    /// Fetches the page shown in cur_Page again for the current filter: code 3 when All is
    /// selected, code 2 otherwise.
    /// </summary>
    public override void RefreshSharedPageData()
    {
        bool filter = true;
        if (tb_All.selected == filter)
            PvPToumamentInfoData.instance().RequestSharedInfo(3, int.Parse(cur_Page.txt),
                PvPToumamentInfoData.instance().sharePageSize);
        else
            PvPToumamentInfoData.instance().RequestSharedInfo(2, int.Parse(cur_Page.txt),
                PvPToumamentInfoData.instance().sharePageSize);
    }

    /// <summary>
    /// Fetches the page in cur_rank_Page again: code 1 for the alliance board, code 2 otherwise.
    /// </summary>
    public override void RefreshRankedPageData()
    {
        bool filter = true;
        if (tb_AllRank.selected == filter)
            PvPToumamentInfoData.instance().RequestRankInfo(1, int.Parse(cur_rank_Page.txt),
                PvPToumamentInfoData.instance().rankPageSize);
        else
            PvPToumamentInfoData.instance().RequestRankInfo(2, int.Parse(cur_rank_Page.txt),
                PvPToumamentInfoData.instance().rankPageSize);
    }

    /// <summary>
    /// Stores the detail selection index and asks for tournament info again; the reply arrives as
    /// ToumamentInfoOK.
    /// </summary>
    private void SelectTypeForToolbarForToumament(int index)
    {
        PvPToumamentInfoData.instance().indexOfSelectTabForToumament = index;

        //build and send request
        PvPToumamentInfoData.instance().RequestToumamentInfo();
    }

    /// <summary>
    /// Highlights the alliance card, dims the personal card, and reloads details with index 0.
    /// handleSelectPersonal does the same with the roles swapped and index 1.
    /// </summary>
    private void handleSelectAlliance()
    {
        alliance.SetState(AllianceBossSelectItem.ItemState.BOSS_SELECT);
        personal.SetState(AllianceBossSelectItem.ItemState.BOSS_SELECT_BACKGROUND);

        PvPToumamentInfoData.instance().indexOfSelectTabForToumament = 0;
        PvPToumamentInfoData.instance().RequestToumamentInfo();
    }

    private void handleSelectPersonal()
    {
        personal.SetState(AllianceBossSelectItem.ItemState.BOSS_SELECT);
        alliance.SetState(AllianceBossSelectItem.ItemState.BOSS_SELECT_BACKGROUND);

        PvPToumamentInfoData.instance().indexOfSelectTabForToumament = 1;
        PvPToumamentInfoData.instance().RequestToumamentInfo();
    }

    /// <summary>
    /// Every tab switch ends edit mode and restores list height 608 before the tab's data is
    /// requested. The shared and rank tabs go back to their first page and default filter.
    /// </summary>
    public override void SelectTab(int index)
    {
        indexOfSelectTab = index;
        isEdit = false;
        SharedInfoList.rect.height = 608;
        if (index == 0)
        {
            PvPToumamentInfoData.instance().RequestToumamentInfo();
        }
        else if (index == 1)
        {
            RequestAndInitSharedData();
        }
        else if (index == 2)
        {
            RequestAndInitRankData();
        }
    }

    /// <summary>
    /// Edit is offered only while the current unix time lies within actionStartTime to
    /// actionEndTime, inclusive. Page 1 of the All list is then requested.
    /// </summary>
    public override void RequestAndInitSharedData()
    {
        long actionStartTime = PvPToumamentInfoData.instance().actionStartTime;
        long actionEndTime = PvPToumamentInfoData.instance().actionEndTime;
        long curTime = GameMain.unixtime();
        if (curTime > actionEndTime || curTime < actionStartTime)
        {
            btn_Edit.visible = false;
        }
        else
        {
            btn_Edit.visible = true;
        }
        PvPToumamentInfoData.instance().RequestSharedInfo(3, 1, PvPToumamentInfoData.instance().sharePageSize);
        cur_Page.txt = 1 + string.Empty;
        tb_All.selected = true;
    }

    /// <summary>
    /// Requests a seed update, then page 1 of the alliance board. The seed supplies the names used
    /// for the requester's own row.
    /// </summary>
    public override void RequestAndInitRankData()
    {
        UpdateSeed.instance().update_seed_ajax(true, null);
        PvPToumamentInfoData.instance().RequestRankInfo(1, 1, PvPToumamentInfoData.instance().rankPageSize);
        cur_rank_Page.txt = 1 + string.Empty;
        rankCurPage = 1;
        tb_AllRank.selected = true;
        isAllianRank = true;
    }

    /// <summary>
    /// Besides ticking the child controls and the deadline text, Update slides the edit buttons in
    /// while a leader is in edit mode on the shared tab. The delete button moves 9 per frame from
    /// 640 toward 390; after 27 frames it is at 397, within 9, so it snaps to 390. The move-up
    /// button moves 3 per frame toward 560 and snaps once it is within 3.
    /// </summary>
    public override void Update()
    {
        base.Update();
        menuHead.Update();
        toumamentInfoList.Update();
        SharedInfoList.Update();
        toumamentRankList.Update();
        UpdateTime();
        if ( indexOfSelectTab == 1 && isLeader && isEdit == true)
        {
            if ((btn_DeleteItem.rect.x-390) <= 9 && (btn_DeleteItem.rect.x-390) >= -9)
            {
                btn_DeleteItem.rect.x = 390;
            }
            else
            {
                btn_DeleteItem.rect.x -= 9;
            }

            if ((btn_MoveUpItem.rect.x - 560) <= 3 && (btn_MoveUpItem.rect.x - 390) >= -3)
            {
                btn_MoveUpItem.rect.x = 560;
            }
            else
            {
                btn_MoveUpItem.rect.x -= 3;
            }
        }
    }

    /// <summary>
    /// Sets the header height, the paper background tile and the back-button motif chosen by
    /// backButtonMotifIsHome. It then starts with the alliance card selected and the leaderboard on
    /// page 1.
    /// </summary>
    public override void OnPush(object param)
    {
        base.OnPush(param);
        menuHead.rect.height = 150;

        var left = TextureMgr.instance().LoadTexture("ui_paper_bottomSystem", TextureType.BACKGROUND);
        bgMiddleBodyPic = TileSprite.CreateTile(left, "ui_paper_bottomSystem");

        if (backButtonMotifIsHome)
        {
            setBackButtonMotif_Home();
        }
        else
        {
            setBackButtonMotif_Back();
        }

        //預設 : 聯盟
        alliance.SetState(AllianceBossSelectItem.ItemState.BOSS_SELECT);
        personal.SetState(AllianceBossSelectItem.ItemState.BOSS_SELECT_BACKGROUND);

        rankCurPage = 1;

    }

    /// <summary>
    /// Tears down what Init built. The lists are cleared, the cloned header is destroyed and
    /// nulled, and the edit buttons return to x 640 with edit mode off, so a later Init starts from
    /// the same state.
    /// </summary>
    public override void OnPopOver()
    {
        toumamentInfoList.Clear();
        SharedInfoList.Clear();
        UIObject.TryDestroy(menuHead);
        toumamentRankList.Clear();
        menuHead = null;
        btn_MoveUpItem.rect.x = 640;
        btn_DeleteItem.rect.x = 640;
        isEdit = false;
    }

    public override void DrawTitle()
    {
        menuHead.Draw();
    }

    /// <summary>
    /// Draws the frame and toolbar, then only the controls of the tab held in indexOfSelectTab.
    /// </summary>
    public override void DrawItem()
    {
        frameTop.Draw();
        toolbar.Draw();

        switch (indexOfSelectTab)
        {
            case 0:
                labelIntroduction.Draw();
                labelIntroductionPic.Draw();
                deadLineTime.Draw();
                toumamentInfoList.Draw();
                labelActivityReward.Draw();
                btn_DetialIntroduction.Draw();
                btn_ViewLoss.Draw();
                pic_ViewLoss.Draw();
                pic_ViewLossUp.Draw();
                toumamentInfoDesc.Draw();
                alliance.Draw();
                personal.Draw();
                break;
            case 1:
                tb_All.Draw();
                tb_MyLot.Draw();
                btn_FirstPage.Draw();
                btn_LastPage.Draw();
                btn_PrePage.Draw();
                btn_NextPage.Draw();
                cur_Page.Draw();
                SharedInfoList.Draw();

                tb_lb_All.Draw();
                tb_lb_MyLot.Draw();

                // Non-leaders see no edit controls. Leaders see the Edit button, or in edit mode
                // the delete, move-up, select-all and cancel controls.
                if (isLeader && isEdit)
                {
                    btn_DeleteItem.Draw();
                    btn_MoveUpItem.Draw();
                    tb_SelectAll.Draw();
                    btn_Cancel.Draw();
                }
                else if (isLeader)
                {
                    btn_Edit.Draw();
                }

                // With no rows on the page, an empty-list notice is drawn over the list.
                if (shdata.Count == 0)
                {
                    shareInfoEmptyback.Draw();
                    shareInfoEmpty.Draw();
                }

                break;
            case 2:
                rank_background.Draw();
                tb_AllRank.Draw();
                tb_IndividualRank.Draw();
                toumamentRankList.Draw();
                label_Rank.Draw();
                label_Name.Draw();
                label_Integration.Draw();
                label_Reward.Draw();
                btn_rank_FirstPage.Draw();
                btn_rank_LastPage.Draw();
                btn_rank_PrePage.Draw();
                btn_rank_NextPage.Draw();
                cur_rank_Page.Draw();
                tb_lb_AllRank.Draw();
                tb_lb_IndividualRank.Draw();
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Called every frame from Update, so the deadline text keeps up with the tournament manager's
    /// current notice.
    /// </summary>
    public override void UpdateTime()
    {
        deadLineTime.txt = TournamentManager.getInstance().getTournamentTimeNotice();
    }

    /// <summary>
    /// Sums every reward tier whose inclusive min-to-max range contains rank, visiting tiers from
    /// last to first. Alliance or player rewards are chosen by isAlliance. The result maps item id
    /// text to a count stored as text; for example, rank 3 with tiers 1–3 giving item 100 x5 and
    /// 1–10 giving item 100 x2 yields "100" = "7". Returns null when info is null, and an empty
    /// hash when no tier matches.
    /// </summary>
    public override HashObject GetBonusByRank(int rank, PBMsgWorldMapEvent.PBMsgWorldMapEvent info, bool isAlliance)
    {
        bool isAll = true;
        if (RuntimeServices.EqualityOperator(info, null))
        {
            return null;
        }

        HashObject bonusData = new HashObject();

        List<PBMsgWorldMapEvent.PBMsgWorldMapEvent.Reward> r = new List<PBMsgWorldMapEvent.PBMsgWorldMapEvent.Reward>();
        if (isAlliance == isAll) r = info.rewards; else r = info.playerRewards;
        for (int i = r.Count - 1; i >= 0; i--)
        {
            int rmin = r[i].min;
            int rmax = r[i].max;
            if (rank >= rmin && rank <= rmax)
            {
                int itemId = r[i].itemId;
                int num = r[i].num;
                string s = string.Empty + itemId;
                // The first matching tier for an item creates its entry at "0", so the addition
                // below has a number to start from.
                if (RuntimeServices.EqualityOperator(bonusData[s], null))
                {
                    bonusData[s] = new HashObject();
                    bonusData[s].Value = "0";
                }
                string intToString = string.Empty + (KBN._Global.INT32(bonusData[s]) + num);
                bonusData[s].Value = intToString;
            }
        }

        return bonusData;
    }

    public override void RequestTouRankSelfAllianData()
    {
        AllianceVO myAlliance = null;
        if (Alliance.getInstance().hasGetAllianceInfo)
            myAlliance = Alliance.getInstance().myAlliance;
        else
            Alliance.getInstance().reqAllianceInfo();
    }

    /// <summary>
    /// Both motif setters do nothing once OnPopOver has nulled the header.
    /// </summary>
    public override void setBackButtonMotif_Home()
    {
        if (menuHead != null)
            menuHead.setBackButtonMotif(MenuHead.BACK_BUTTON_MOTIF_HOME);
    }

    public override void setBackButtonMotif_Back()
    {
        if (menuHead == null)
            return;

        if (menuHead != null)
            menuHead.setBackButtonMotif(MenuHead.BACK_BUTTON_MOTIF_ARROW);
    }

    public AllianceVO myAlliance;
}
