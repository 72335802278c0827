/*
 * Shows a paged leaderboard menu in one of two modes, a normal ranking or a city-siege ranking,
 * chosen by the parameter given to OnPush. OnPush builds the list of ranking types for the mode,
 * turns it into tab labels and stores a mode-specific fetch method in getDataSource. Every reload,
 * whether from tab changes, search, clearing the keyword or page changes, goes through
 * inputPager_Changed to that delegate. Both fetch paths end in priv_setData, which fills the
 * scroll list, recomputes the page count and toggles the empty-result label.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using KBN;
using Array = UnityScript.Lang.Array;

/// <summary>
/// Init must run before OnPush, because OnPush relies on the toolbars, pager and list being
/// initialized and their handlers hooked.
/// </summary>
[Serializable]
public class LeaderboardMenu : ComposedMenu
{
    /// <summary>
    /// Passed as the OnPush parameter; a null parameter means NormalRank.
    /// </summary>
    [Serializable]
    public enum ERankType
    {
        NormalRank = 0,
        CitySiegeRank = 1,
    }

    public Label l_bg;
    public Label lblTipsBack;
    public Label lblTipColumns;

    public Label lblRank;
    public Label lblAlcAndName;
    public Label lblMight;

    public ToolBar toolBarTypes;
    public ToolBar toolBarDates;
    public Button btnHelp;

    public InputText input_key;
    public Button btn_x;

    public Button btn_search;

    [SerializeField]
    private SimpleLabel m_selfRank; //名次
    [SerializeField]
    private SimpleLabel m_selfPoint; //我的点数

    public Label lbl_noresult;
    public Label lblTips1;
    public Label lblTips2;

    public Label lblCutLine1;
    public Label lblCutLine2;

    public ScrollList leaderList;
    public FullClickItem itemTemplate;
    public Input2Page inputPager;
    /// <summary>
    /// Stores the previously fetched rows; every fetch here passes its rows straight to
    /// priv_setData instead.
    /// </summary>
    private Array dataSource;
    /// <summary>
    /// Holds the committed search filter, which changes only in Search or ClearKeyword, not while
    /// the user types.
    /// </summary>
    private string keyword;

    /// <summary>
    /// Maps a type-toolbar tab index to a Leaderboard.Type value; rebuilt on every push, so its
    /// length depends on the mode.
    /// </summary>
    private List<string> indexToType;
    /// <summary>
    /// Maps each Leaderboard.Type to the localization key of its tab title; it must cover every
    /// type indexToType can hold, or InitTypeToolBar throws.
    /// </summary>
    private Dictionary<string, string> typeToTitleKey;

    /// <summary>
    /// Takes a 1-based page number; OnPush must assign it before the first inputPager_Changed call.
    /// </summary>
    private Action<int> getDataSource;

    /// <summary>
    /// 排行榜类别
    /// </summary>
    private ERankType m_rankType;

    /// <summary>
    /// Page size sent with city-siege requests and used to turn a row index into an absolute rank.
    /// </summary>
    [System.NonSerialized]
    private static int CITY_SIEGE_RANK_PAGE = 30;

    /// <summary>
    /// 初始化ToolBar的indexToType列表
    /// </summary>
    private void InitIndexToTypeList(ERankType rankType)
    {
        // Both branches add at least one entry, so the list is never empty after this, which
        // CurType depends on.
        indexToType = new List<string>();

        switch (rankType)
        {
            // On a PVP server only the kills ranking is offered, so it becomes the single tab at
            // index 0.
            case ERankType.NormalRank:
                if (GameMain.instance().IsPvpServer)
                {
                    indexToType.Add(Leaderboard.Type.Killed);
                }
                else
                {
                    indexToType.Add(Leaderboard.Type.Might);
                    indexToType.Add(Leaderboard.Type.Gained);
                    indexToType.Add(Leaderboard.Type.Killed);
                }
            break;
            case ERankType.CitySiegeRank:
                indexToType.Add(Leaderboard.Type.Attack);
                indexToType.Add(Leaderboard.Type.Defend);
            break;
        }
    }

    private void InitTypeToTitleKeyDict()
    {
        typeToTitleKey = new Dictionary<string, string>();
        typeToTitleKey.Add(Leaderboard.Type.Might, "Leaderboard.Might");
        typeToTitleKey.Add(Leaderboard.Type.Gained, "Leaderboard.MightGained");
        typeToTitleKey.Add(Leaderboard.Type.Killed, "Leaderboard.TroopsKilled");
        typeToTitleKey.Add(Leaderboard.Type.Attack, "Common.Attack");
        typeToTitleKey.Add(Leaderboard.Type.Defend, "SelectiveDefense.DefenseTab");
    }

    /// <summary>
    /// Tab labels follow the order of indexToType, so tab index i always stands for indexToType[i].
    /// </summary>
    private void InitTypeToolBar()
    {
        // 生成当前显示的ToolBar字符串
        List<string> strTypes = new List<string>();
        for (int i = 0; i < indexToType.Count; i++)
        {
            string type = indexToType[i];
            string key = typeToTitleKey[type];
            string strContent = Datas.getArString(key);
            strTypes.Add(strContent);
        }

        toolBarTypes.toolbarStrings = strTypes.ToArray();
    }

    public override void Init()
    {
        base.Init();

        toolBarDates.Init();
        toolBarTypes.Init();

        toolBarDates.toolbarStrings = new string[]{
            Datas.getArString("Leaderboard.AllTime"),
            Datas.getArString("Leaderboard.CurrentWeek"),
            Datas.getArString("Leaderboard.LastWeek")};

        // The toolbars call these back when their selection changes, and each callback reloads
        // page 1.
        toolBarTypes.indexChangedFunc = new System.Action(delegate { toolBarTypes_SelectedIndex_Changed(); });
        toolBarDates.indexChangedFunc = new System.Action(delegate { toolBarDateTypes_SelectedIndex_Changed(); });

        // Search is allowed only from three characters, checked in Search.
        input_key.hidInput = true;
        input_key.maxChar = 15;

        leaderList.Init(itemTemplate);
        btn_search.OnClick = new Action(Search);
        btn_search.txt = Datas.getArString("Common.Search");

        inputPager.Init();
        inputPager.pageChangedHandler = inputPager_Changed;

        btn_x.OnClick = new Action(ClearKeyword);

        lbl_noresult.txt = Datas.getArString("Alliance.NO_Alliances");
        lbl_noresult.visible = false;

        keyword = string.Empty;

        btnHelp.OnClick = new Action<object>(OnShowHelp);
    }

    /// <summary>
    /// Order matters: the type list and title dictionary must exist before the tab labels are
    /// built, and getDataSource must be set before the closing fetch.
    /// </summary>
    public override void OnPush(object param)
    {
        base.OnPush(param);

        ERankType rankType = ERankType.NormalRank;
        if (param == null)
        {
            rankType = ERankType.NormalRank;
        }
        else
        {
            rankType = (ERankType)param;
        }
        m_rankType = rankType;

        InitIndexToTypeList(rankType);
        InitTypeToTitleKeyDict();
        InitTypeToolBar();

        lblRank.txt = Datas.getArString("Rank.CampaignRank_Tex1");
        lblAlcAndName.txt = Datas.getArString("Rank.CampaignRank_Tex2");

        // setup
        switch (rankType)
        {
            case ERankType.NormalRank:
            {
                input_key.SetVisible(true);
                btn_x.SetVisible(true);
                btn_search.SetVisible(true);

                m_selfRank.SetVisible(false);
                m_selfPoint.SetVisible(false);

                // Normal mode fetches through Leaderboard.ReqLeaderBoard with the keyword;
                // city-siege mode sends its own protobuf request and offers no search.
                this.getDataSource = ResetDataSource;
                this.menuHead.setTitle(Datas.getArString("Leaderboard.Title"));
                lblTips1.txt = Datas.getArString("Leaderboard.tipTrain");
                lblTips2.txt = Datas.getArString("Leaderboard.tipDaily");

                lblMight.txt = Datas.getArString("Rank.CampaignRank_Tex3");
            }
            break;
            case ERankType.CitySiegeRank:
            {
                input_key.SetVisible(false);
                btn_x.SetVisible(false);
                btn_search.SetVisible(false);

                m_selfRank.SetVisible(true);
                m_selfPoint.SetVisible(true);

                this.getDataSource = GetCitySiegeRankData;
                this.menuHead.setTitle(Datas.getArString("CitySiegeRank.Title"));
                lblTips1.txt = Datas.getArString("CitySiegeRank.AtkTips");
                lblTips2.txt = string.Empty;

                lblMight.txt = Datas.getArString("CitySiegeRank.Point");
            }
            break;
        }

        // Both toolbars restart on their first tab so a second push does not keep a stale index
        // from the previous mode.
        toolBarTypes.selectedIndex = 0;
        toolBarDates.selectedIndex = 0;
        this.displaySetting();

        this.menuHead.rect.height = 150;
        this.menuHead.btn_back.setNorAndActBG("button_back2_normal", "button_back2_down");
        leaderList.ResetPos();

        // Loads page 1 for the first tab through the delegate chosen above.
        inputPager_Changed(1);
    }

    public override void OnPopOver()
    {
        leaderList.Clear();
        base.OnPopOver();
    }

    /// <summary>
    /// Input shorter than three characters shows an error and leaves the current keyword and
    /// results as they are.
    /// </summary>
    public override void Search()
    {
        // 限制3个字符以上才能搜索
        if (input_key.txt == null || input_key.txt.Length < 3)
        {
            ErrorMgr.instance().PushError(string.Empty, Datas.getArString("Leaderboard.inputErr"));
            return;
        }

        keyword = input_key.txt;
        InputText.closeActiveInput();
        // Send request
        inputPager_Changed(1);
    }

    /// <summary>
    /// An out-of-range tab index falls back to the first type instead of throwing.
    /// </summary>
    string CurType()
    {
        if (this.toolBarTypes.selectedIndex >= this.indexToType.Count ||
            this.toolBarTypes.selectedIndex < 0)
        {
            return this.indexToType[0];
        }
        else
        {
            return this.indexToType[this.toolBarTypes.selectedIndex];
        }
    }

    /// <summary>
    /// Any index other than 0, 1 or 2 falls back to the all-time ranking.
    /// </summary>
    string CurDateType()
    {
        switch (this.toolBarDates.selectedIndex)
        {
            case 0: return Leaderboard.DateType.All;
            case 1: return Leaderboard.DateType.ThisWeek;
            case 2: return Leaderboard.DateType.LastWeek;
            default: return Leaderboard.DateType.All;
        }
    }

    public override void ClearKeyword()
    {
        // With no committed keyword the results are already unfiltered, so only the input text is
        // cleared and no request is sent.
        if (keyword == null || keyword == string.Empty)
        {
            this.input_key.setKeyboardTxt(string.Empty);
            input_key.txt = string.Empty;
        }
        else
        {
            this.input_key.setKeyboardTxt(string.Empty);
            keyword = string.Empty;
            input_key.txt = string.Empty;
            // Send request
            inputPager_Changed(1);
        }
    }

    protected override void inputPager_Changed(int pageIndex)
    {
        getDataSource(pageIndex);
    }

    /// <summary>
    /// Requests one page of the attack or defense siege ranking and builds MightItem rows from the
    /// reply.
    /// </summary>
    private void GetCitySiegeRankData(int pageIndex)
    {
        PBMsgReqHeroLeaderboard.PBMsgReqHeroLeaderboard reqData = new PBMsgReqHeroLeaderboard.PBMsgReqHeroLeaderboard();
        // If the tab index is out of range, leaderboardType keeps its default value.
        if (this.toolBarTypes.selectedIndex < this.indexToType.Count)
        {
            if (this.indexToType[this.toolBarTypes.selectedIndex] == Leaderboard.Type.Attack)
            {
                reqData.leaderboardType = 1;
            }
            else if (this.indexToType[this.toolBarTypes.selectedIndex] == Leaderboard.Type.Defend)
            {
                reqData.leaderboardType = 0;
            }
            else
            {
                reqData.leaderboardType = 0;
            }
        }

        reqData.page = pageIndex;
        reqData.pageSize = CITY_SIEGE_RANK_PAGE;

        // Runs when the reply arrives and reads the tab selected at that moment to pick the point
        // label.
        KBN.OKHandler ok = delegate(byte[] data)
        {
            PBMsgPveLeaderboard.PBMsgPveLeaderboard res = KBN._Global.DeserializePBMsgFromBytes<PBMsgPveLeaderboard.PBMsgPveLeaderboard>(data);

            int total = res.total;
            int myPosition = res.position;
            int myPoint = (int)res.score;

            if (this.indexToType[this.toolBarTypes.selectedIndex] == Leaderboard.Type.Attack)
            {
                this.m_selfPoint.txt = System.String.Format(Datas.getArString("CitySiegeRank.AtkPoint"), myPoint);
            }
            else if (this.indexToType[this.toolBarTypes.selectedIndex] == Leaderboard.Type.Defend)
            {
                this.m_selfPoint.txt = System.String.Format(Datas.getArString("CitySiegeRank.DefPoint"), myPoint);
            }
            else
            {
                this.m_selfPoint.txt = string.Empty;
            }

            // A position of zero or less means the player is unranked, so the rank text is
            // formatted with an empty value.
            if (myPosition > 0)
            {
                this.m_selfRank.txt = System.String.Format(Datas.getArString("Rank.CampaignRank_MyRank"), myPosition.ToString());
            }
            else
            {
                this.m_selfRank.txt = System.String.Format(Datas.getArString("Rank.CampaignRank_MyRank"), string.Empty);
            }

            List<MightItem> lstConds = new List<MightItem>(res.data.Count);
            for (int i = 0; i != res.data.Count; ++i)
            {
                PBMsgPveLeaderboard.PBMsgPveLeaderboard.PBMsgPveLeaderboardList lstLeaderboardData = res.data[i];

                MightItem item = new MightItem();

                // Turns the row index within the page into an absolute rank: with page 2, page
                // size 30 and i = 0, the rank is 0 + 30 + 1 = 31.
                item.Rank = i + reqData.pageSize * (reqData.page - 1) + 1;
                item.Name = lstLeaderboardData.displayName;

                // The alliance name is shown only for a positive alliance id with a name present,
                // so players without an alliance keep the item's default name.
                if (lstLeaderboardData.allianceIdSpecified &&
                    lstLeaderboardData.allianceId > 0 &&
                    lstLeaderboardData.allianceNameSpecified)
                {
                    item.AllianceName = lstLeaderboardData.allianceName;
                }

                item.Might = lstLeaderboardData.score;

                item.UserId = lstLeaderboardData.userId;
                item.AllianceId = lstLeaderboardData.allianceId;
                lstConds.Add(item);
            }

            Array source = (Array)lstConds.ToArray();

            this.priv_setData(source, total, reqData.pageSize, reqData.page);
        };

        KBN.UnityNet.RequestForGPB("leaderboardlist.php", reqData,
            ok, null);

    }

    /// <summary>
    /// Shared sink for both fetch paths; pageindex is 1-based and pagesize must not be zero.
    /// </summary>
    private void priv_setData(Array source, int total, int pagesize, int pageindex)
    {
        leaderList.SetData(source);
        leaderList.ResetPos();

        // Rounds up: total 65 with page size 30 gives 65 / 30 = 2 plus 1 for the remainder 5, so 3
        // pages.
        int pages = KBN._Global.INT32((total/pagesize)) + ((total % pagesize) > 0 ? 1 : 0);
        // With no results the pager gets page 0 of 0 instead of page 1 of 0.
        if (pages == 0)
        {
            pageindex = 0;
        }
        inputPager.setPages(pageindex, pages);

        if (source.length > 0)
        {
            lbl_noresult.visible = false;
        }
        else
        {
            lbl_noresult.visible = true;
        }
        
        // Update might time
        if (this.CurType() == Leaderboard.Type.Might)
        {
            // A last-update time of zero or less means none is known, so the generic daily tip is
            // shown instead of an elapsed time.
            if (Leaderboard.GetLastUpdate() > 0)
            {
                long passTime = KBN.GameMain.unixtime() - Leaderboard.GetLastUpdate();
                string strTime = KBN._Global.timeFormatStrAbout(passTime);
                lblTips2.txt = Datas.getArString("Leaderboard.tipPre") + " " + strTime + " " + Datas.getArString("Leaderboard.ago");
            }
            else
            {
                lblTips2.txt = Datas.getArString("Leaderboard.tipDaily");
            }
        }
    }

    /// <summary>
    /// The callback arguments come in the order rows, total, page size, page index, matching
    /// priv_setData.
    /// </summary>
    private void ResetDataSource(int pageIndex)
    {
        string t = this.CurType();
        string dateType = this.CurDateType();
        Leaderboard.ReqLeaderBoard(new CallableDelegate(delegate(object[] a)
            {
                this.priv_setData((Array)a[0], _Global.INT32(a[1]), _Global.INT32(a[2]), _Global.INT32(a[3]));
            }), pageIndex, keyword, t, dateType);
    }

    public override void Update()
    {
        base.Update();
        leaderList.Update();
    }

    public override void DrawItem()
    {
        toolBarDates.Draw();
        btnHelp.Draw();

        lblTips1.Draw();
        lblTips2.Draw();

        lblRank.Draw();
        lblAlcAndName.Draw();
        lblMight.Draw();

        input_key.Draw();
        btn_x.Draw();
        btn_search.Draw();
        leaderList.Draw();
        lbl_noresult.Draw();
        inputPager.Draw();

        m_selfRank.Draw();
        m_selfPoint.Draw();
    }

    public override void DrawTitle()
    {
        base.DrawTitle();
    }

    public override void DrawBackground()
    {
        base.DrawBackground();
        lblTipColumns.Draw();
        l_bg.Draw();
        lblTipsBack.Draw();
        lblCutLine1.Draw();
        lblCutLine2.Draw();
    }
    
    /// <summary>
    /// The might and siege rankings hide the date toolbar and show the tip labels; other types show
    /// the date toolbar and hide the tips, as does an out-of-range index.
    /// </summary>
    private void displaySetting()
    {
        int type = this.toolBarTypes.selectedIndex;
        if (type < 0 || type >= this.indexToType.Count)
        {
            this.priv_changeSubBarDisplayState(true);
        }
        else
        {
            string strActType = this.indexToType[type];
            if (   strActType == Leaderboard.Type.Might
                || strActType == Leaderboard.Type.Attack
                || strActType == Leaderboard.Type.Defend)
            {
                this.priv_changeSubBarDisplayState(false);
            }
            else
            {
                this.priv_changeSubBarDisplayState(true);
            }

            // Only siege tabs change lblTips1 here; normal types keep the tip text set in OnPush.
            if (strActType == Leaderboard.Type.Attack)
            {
                this.lblTips1.txt = Datas.getArString("CitySiegeRank.AtkTips");
            }
            else if (strActType == Leaderboard.Type.Defend)
            {
                this.lblTips1.txt = Datas.getArString("CitySiegeRank.DefTips");
            }
        }
    }

    /// <summary>
    /// True shows the date toolbar and hides the tip background and both tip labels; false does the
    /// reverse.
    /// </summary>
    private void priv_changeSubBarDisplayState(bool isShowSearch)
    {
        this.lblTipsBack.visible = !isShowSearch;
        this.lblTips1.visible = !isShowSearch;
        this.lblTips2.visible = !isShowSearch;
        
        this.toolBarDates.visible = isShowSearch;
    }
    
    /// <summary>
    /// Closes any open keyboard before reloading page 1 for the new type.
    /// </summary>
    public override void toolBarTypes_SelectedIndex_Changed()
    {
        displaySetting();
        input_key.setDone();
        if (InputText.getKeyBoard() != null)
        {
            InputText.getKeyBoard().active = false;
        }
        // Restores the committed keyword, so text typed but never searched is dropped.
        input_key.txt = keyword;

        inputPager_Changed(1);
    }

    /// <summary>
    /// Same steps as a type change except displaySetting, since the date choice does not change
    /// which bars are shown.
    /// </summary>
    public override void toolBarDateTypes_SelectedIndex_Changed()
    {
        input_key.setDone();
        if (InputText.getKeyBoard() != null)
        {
            InputText.getKeyBoard().active = false;
        }
        input_key.txt = keyword;

        inputPager_Changed(1);
    }

    /// <summary>
    /// After clearing the list, may offer the rating prompt when Leaderboard.shouldPopUp is set.
    /// </summary>
    public override void OnPop() 
    {
        base.OnPop();
        leaderList.Clear();
        
        if( Leaderboard.shouldPopUp == true )
        {
            GameMain.instance().CheckAndOpenRaterAlert("leaderboard");
        }
    }

    /// <summary>
    /// 显示帮助界面, 类比VIP/Bag的帮助按钮
    /// </summary>
    private void OnShowHelp(object param)
    {
        //填充数据并显示帮助界面
        InGameHelpSetting setting = new InGameHelpSetting();

        // Each mode opens its own help entry; any other rank type opens no help.
        if (this.m_rankType == ERankType.NormalRank)
        {
            setting.type = "other";
            setting.key = "rank";
            setting.name = Datas.getArString("Leaderboard.Title");
        }
        else if (this.m_rankType == ERankType.CitySiegeRank)
        {
            setting.type = "raw";
            setting.key = "BattleRank";
            setting.name = Datas.getArString("CitySiegeRank.Title");
        }
        else
        {
            return;
        }

        MenuMgr.getInstance().PushMenu("InGameHelp", setting, "trans_horiz");
    }
}
