/*
 * Quest menu with two tabs. Tab 0 lists normal quests grouped by category beside a
 * recommended-quest panel, and tab 1 hands drawing, updating and notifications to a
 * DailyQuestContent. Choosing a quest calls pushSubMenu, which fills missionItemObj and starts a
 * half-second SmoothStep slide of that detail panel from x 610 to 100; popSubMenu and the back
 * button slide it back. resetDataArray rebuilds the flat row list from the Quests singleton and
 * toggles the recommended-quest widgets. InitNormalQuestContent must run before OnPush, which uses
 * the menuHead and list array created there.
 */
using UnityEngine;
using System.Collections.Generic;
using KBN;

[System.Serializable]
public class Mission : Menu {
    #region UX related members
    /// <summary>
    /// Slide duration in seconds. The detail panel moves between g_endXPos (closed) and g_startXPos
    /// (open).
    /// </summary>
    private static float g_moveTime = .5f;
    private static int g_startXPos = 100;
    private static int g_endXPos = 610;
    #endregion

    #region toolbar related members
    [SerializeField]
    ToolBar toolBar;
    [SerializeField]
    string[] toolBarStringKeys;
    [SerializeField]
    ToolBarTextColors toolBarTextColors;
    /// <summary>
    /// Colors for the daily tab's label: normal is its resting color, and transNormal, transDelta
    /// and normal drive the flash set up in CheckToolBarFlashing.
    /// </summary>
    [System.Serializable]
    class ToolBarTextColors
    {
        public Color normal;
        public Color transNormal;
        public Color transDelta;
    }
    const int FLASH_FRAME_COUNT = 10;
    #endregion

    public ScrollList scrollList;
    public MIssionItemObj missionItemObj;
    public QuestListItem listItem;
    public MenuHead clone_menuHead;
    public MenuHead menuHead;
    public Label titleRec;
    public Label titleBg;
    public Label titleStar;
    public Label finishDescription;
    public Label iconWomen;
    public Label itemGoto;
    public Label itemTitle;
    public Button btnAchievement;
    public Label itemBg;
    public Label bg_title;
    public Label bg_flower;
    public ComposedUIObj componentRec;
    public Button btnGoto;
    public Button btnClaim;
    public Button btnClaimArea;
    /// <summary>
    /// Set by resetDataArray; handleClick ignores the goto button while it is false.
    /// </summary>
    private bool hasRecomandQuest;
    /// <summary>
    /// Maps each category title to the quests in it, taken from Quests.nonRecommandQuests; each key
    /// becomes a header row.
    /// </summary>
    private Dictionary<string, UnityScript.Lang.Array> g_displayQuests;
    private Quests.QuestItem g_displayRec;
    private object questlist;
    private object arStrings;
    /// <summary>
    /// The flat rows handed to scrollList: each category header followed by its quests.
    /// resetDataArray clears and refills it.
    /// </summary>
    private UnityScript.Lang.Array g_listDataArray;
    [SerializeField]
    private DailyQuestContent dailyQuestContent;

    /// <summary>
    /// Switching to the daily tab stops the flash on its label and asks the daily content to
    /// refresh.
    /// </summary>
    void OnTabIndexChanged(int index)
    {
        if (index == 1)
        {
            this.ResetToolBarColor();
            this.dailyQuestContent.ReqUpdateData();
        }
    }

    /// <summary>
    /// Tab labels are looked up from toolBarStringKeys in order, so the key array fixes what
    /// indices 0 (normal) and 1 (daily) mean everywhere else.
    /// </summary>
    void InitToolBar()
    {
        this.toolBar.Init();
        this.toolBar.indexChangedFunc = this.OnTabIndexChanged;
        List<string> strs = new List<string>();
        foreach (string key in this.toolBarStringKeys)
            strs.Add(KBN.Datas.getArString(key));
        this.toolBar.toolbarStrings = strs.ToArray();

        this.ResetToolBarColor();
    }

    void InitDailyQuestContent() { this.dailyQuestContent.Init(); }

    public override void Init()
    {
        this.InitToolBar();
        this.InitNormalQuestContent();
        this.InitDailyQuestContent();
    }
    
    /// <summary>
    /// priv_moveToRight, then forcing the elapsed time to g_moveTime and the position to g_endXPos,
    /// puts the detail panel at rest on the closed side at once instead of animating.
    /// </summary>
    public override void InitNormalQuestContent()
    {
        priv_moveToRight();
        m_totalEscapeTime = g_moveTime;
        m_curXPos = g_endXPos;
        // -1 means no quest row is highlighted.
        QuestListItem.g_curSelectedId = -1;
        // A fresh copy of the prefab head, destroyed again in OnPopOver.
        menuHead = (MenuHead)GameObject.Instantiate(clone_menuHead);
        missionItemObj.Init();
        missionItemObj.setBtnBackVisible(false);
        missionItemObj.rect.x = priv_getCurrentPos();

        g_displayQuests = new Dictionary<string, UnityScript.Lang.Array>();
        g_listDataArray = new UnityScript.Lang.Array();
        menuHead.Init();
        titleRec.Init();
        titleBg.Init();
        titleStar.Init();
        
        iconWomen.Init();
        iconWomen.setBackground("Quest_Morgause", TextureType.DECORATION);
        if (_Global.IsLargeResolution())
        {
            iconWomen.rect = new Rect(45,117,100,115);
        }
        else
        {
            iconWomen.rect = new Rect(45, 105, 128, 147);
        }
        itemGoto.Init();
        itemTitle.Init();
        btnAchievement.Init();
        finishDescription.Init();
        TextureMgr tm = TextureMgr.instance();
        btnClaim.Init();
        btnClaim.OnClick = new System.Action(this.handleClaim);
		btnClaim.mystyle.normal.background = tm.LoadTexture("claim_normal",TextureType.BUTTON);
        btnClaim.mystyle.active.background = tm.LoadTexture("claim_down", TextureType.BUTTON);
        btnClaim.txt = KBN.Datas.getArString("fortuna_gamble.win_claimButton");
        
        // This button has no background or text and shares handleClaim, so it works as an extra
        // invisible hit area for claiming.
        btnClaimArea.Init();
        btnClaimArea.OnClick = new System.Action(this.handleClaim);
        btnClaimArea.mystyle.normal.background = null;
        btnClaimArea.mystyle.active.background = null;
        btnClaimArea.txt = null;
        
        scrollList.Init(listItem);
        scrollList.bindActRectToRect = false;
        // actRect is unbound from rect so DrawItem can shrink its width each frame to the gap left
        // of the sliding detail panel.
        scrollList.actRect = new Rect(scrollList.rect);
        btnGoto.OnClick = new System.Action(this.handleClick);
        titleBg.useTile = true;
        titleBg.tile = TextureMgr.instance().BackgroundSpt().GetTile("title bar");
        // Grouping the normal tab's widgets here lets DrawItem and Update handle that whole page
        // with one call each.
        componentRec.component = new UIObject[]{
            scrollList,
            itemBg,
            bg_title,
            bg_flower,
            titleBg,
            titleStar,itemTitle,iconWomen,btnClaim,btnClaimArea,
            itemGoto,
            btnAchievement,
            titleRec,
            finishDescription,
            btnGoto
        };
    }

    /// <summary>
    /// Requests the recommended quest's reward and closes the detail panel at once, without waiting
    /// for the reply. On success, successClaim rebuilds the list and shows the reward message.
    /// </summary>
    private void handleClaim()
    {
        if (g_displayRec != null)
            Quests.instance().getReward(g_displayRec.questId, new CallableAction(() => this.successClaim(null)));
        this.popSubMenu(true);
    }

    private void successClaim(HashObject param) { this.resetDisplayInfor(g_displayRec.questId); }

    private void playClaimMusic() { SoundMgr.instance().PlayEffect("quest_complete", "Audio/"); }

    public override void resetDisplayInfor(int _id)
    {
        // Invoke finds playClaimMusic by name, so renaming that method silently stops the sound;
        // it plays one second after the claim.
        this.Invoke("playClaimMusic", 1);
        resetDataArray();
        scrollList.SetData(g_listDataArray);
        string txt = KBN.Datas.getArString("QuestsModal.ClaimReward");
        txt += "\n";
        UnityScript.Lang.Array rewards = Quests.instance().rewards(_id);
        int index = 0 ;
        Quests.DataReward rec ;
        // Rewards are written as "name: count" followed by two spaces, with a line break after
        // every second one. Three rewards give two on the first line and one on the next.
        for(int i = 0 ; i < rewards.length;i++){
            rec = rewards[i] as Quests.DataReward;
            txt += rec.name+ ": " + rec.count+ "  ";
            index ++ ;
            if(index == 2){
                index = 0 ;
                txt += "\n";
            }
        }
        MenuMgr.getInstance().PushQuestRewardMessage(txt ,_id);
    }

    /// <summary>
    /// Opens the detail panel for the recommended quest, passing its id and finish flag.
    /// </summary>
    private void handleClick()
    {
        if (!hasRecomandQuest) return;
        MissionItem itms = new MissionItem();
        itms.id = g_displayRec.questId;
        itms.isFinished = g_displayRec.isFinish;
        pushSubMenu(itms);
    }
    /// <summary>
    /// Setting g_curSelectedId makes QuestListItem highlight the matching row while the panel is
    /// open.
    /// </summary>
    public override void pushSubMenu(MissionItem _data)
    {
        missionItemObj.setData(_data);
           
        priv_moveToLeft();
        QuestListItem.g_curSelectedId = _data.id;
    }

    /// <summary>
    /// When not closing through back, quest data is re-read so changes made in the detail view show
    /// in the list.
    /// </summary>
    public override void popSubMenu(bool isBack)
    {
        priv_moveToRight();
        if (!isBack)
        {
            resetDataArray();
            scrollList.SetData(g_listDataArray);
        }
        QuestListItem.g_curSelectedId = -1;
        
    }


    #region Drawing relevant codes
    /// <summary>
    /// Only tab 0 uses the sliding panel. On repaint the page is drawn under the panel. For input
    /// events the panel is drawn first so its controls can take a click before the page beneath.
    /// The scroll list and goto button are widened to reach 5 pixels past the panel's left edge,
    /// and afterwards their widths are restored.
    /// </summary>
    public override void DrawItem()
    {
        int selectedIndex = this.toolBar.selectedIndex;
        if (selectedIndex == 0)
        {
            missionItemObj.rect.x = priv_getCurrentPos();
            // The list's active area shrinks as the panel slides in; at x 100 with the list at x
            // 20 it would be 80 wide.
            scrollList.actRect.width = missionItemObj.rect.x - scrollList.rect.x;
            switch (Event.current.type)
            {
                case EventType.Repaint:
                    {
                        this.componentRec.Draw();
                        missionItemObj.Draw();
                    }
                    break;
                default:
                    {
                        var backupW1 = scrollList.rect.width;
                        scrollList.rect.width =
                            missionItemObj.rect.x - scrollList.rect.x + 5;
                        var backupW2 = btnGoto.rect.width;
                        btnGoto.rect.width =
                            missionItemObj.rect.x - btnGoto.rect.x + 5;


                        missionItemObj.Draw();
                        this.componentRec.Draw();

                        // Restoring the widths confines the widening to input handling, so repaint
                        // uses the original sizes.
                        scrollList.rect.width = backupW1;
                        btnGoto.rect.width = backupW2;
                    }
                    break;
            }

        }
        else if (selectedIndex == 1)
            this.dailyQuestContent.Draw();

        // Drawn after either tab so the frame and tabs sit on top.
        frameTop.Draw();
        toolBar.Draw();
    }
    #endregion

    public override void Update()
    {
        // The slide advances every frame whichever tab is shown; only the visible tab's content is
        // updated.
        priv_updateCurrentPos();
        menuHead.Update();

        this.toolBar.Update();
        int selectedIndex = this.toolBar.selectedIndex;
        if (selectedIndex == 0)
            this.componentRec.Update();
        else if (selectedIndex == 1)
            this.dailyQuestContent.Update();
    }

    /// <summary>
    /// Asks Quests to rebuild its display data, then reads the recommended quest and category map
    /// from it. With no recommended quest, the goto, claim and title widgets hide and the finished
    /// description shows instead.
    /// </summary>
    private void resetDataArray()
    {
        Quests.instance().createDisplayInfor();
        g_displayQuests = Quests.instance().nonRecommandQuests;
        g_displayRec = Quests.instance().recommandQuest;
            
        g_listDataArray.clear();
        if (g_displayRec != null) { 
            hasRecomandQuest = true;
            btnGoto.visible = true;
            if (g_displayRec.isFinish) { 
                btnClaim.visible = true;
                btnClaimArea.visible = true ;
            }
            else{
                btnClaim.visible = false;
                btnClaimArea.visible = false ;
            }
            itemTitle.txt = KBN.Datas.getArString("questName."+"q"+g_displayRec.questId)+string.Empty;
        }
        else { 
            hasRecomandQuest = false;
            btnGoto.visible = false;
            btnClaim.visible = false;
            btnClaimArea.visible = false ;
            itemGoto.visible = false;
            itemTitle.visible = false;
            finishDescription.visible = true;
            titleRec.visible = false;
            titleStar.visible = false;
        }

        Quests.QuestItem temp = null;
        MissionItem temp2 = null;

        // Category header texts are compared with these localized strings to choose a MissionType,
        // so a title matches only if it equals one of these lookups exactly; anything else is
        // Unkown.
        var ccr = KBN.Datas.getArString("questCategory.q1000");
        var ccs = KBN.Datas.getArString("questCategory.q1013");
        var cct = KBN.Datas.getArString("questCategory.q1052");
        var ccu = KBN.Datas.getArString("questCategory.q1091");
        var ccv = KBN.Datas.getArString("questCategory.q11002");
        var ccw = KBN.Datas.getArString("questCategory.q1112");
        System.Func<string, MissionItem.MissionType> categoryTranslater = strData => {
            if (strData == ccr)
                return MissionItem.MissionType.City;
            else if (strData == ccs)
                return MissionItem.MissionType.Economy;
            else if (strData == cct)
                return MissionItem.MissionType.City;
            else if (strData == ccu)
                return MissionItem.MissionType.Army;
            else if (strData == ccv)
                return MissionItem.MissionType.Unkown;
            else if (strData == ccw)
                return MissionItem.MissionType.Research;
            else
                return MissionItem.MissionType.Unkown;
        };

        // Each category adds a header row, then one row per quest. All but the last quest get
        // needDivideLine, so a category with 3 quests yields a header, two rows with dividers and
        // one without.
        foreach (string title in this.g_displayQuests.Keys)
        {
            var titlePiece = this.g_displayQuests[title];
            temp2 = new MissionItem();
            temp2.isTitle = true;
            temp2.title = title;
            temp2.missionType = categoryTranslater(temp2.title);
            g_listDataArray.push(temp2);

            for (int i = 0; i < titlePiece.length; ++i)
            {
                temp2 = new MissionItem();
                if (i == titlePiece.length - 1)
                {
                    temp = titlePiece[i] as Quests.QuestItem;
                    temp2.isTitle = false;
                    temp2.name = KBN.Datas.getArString("questName."+"q"+temp.questId);
                    temp2.isFinished = temp.isFinish;
                    temp2.needDivideLine = false;
                    temp2.id = temp.questId;
                }
                else
                {
                    temp = titlePiece[i] as Quests.QuestItem;
                    temp2.isTitle = false;
                    temp2.name = KBN.Datas.getArString("questName."+"q"+temp.questId);
                    temp2.isFinished = temp.isFinish;
                    temp2.needDivideLine = true;
                    temp2.id = temp.questId;
                }
                g_listDataArray.push(temp2);
            }
        }
    }

    public override void OnPop()
    {
        MenuMgr.getInstance().MainChrom.StopQuestAnimation();
        base.OnPop();
    }

    /// <summary>
    /// Destroys the head copy made in InitNormalQuestContent and leaves menuHead null.
    /// InitNormalQuestContent has to run again before the next OnPush uses it.
    /// </summary>
    public override void OnPopOver()
    {
        this.dailyQuestContent.OnPopOver();
        scrollList.Clear();
        missionItemObj.clear();
        
        UIObject.TryDestroy(menuHead);
        menuHead = null;
    }

    /// <summary>
    /// Resets the recommended-panel widgets to visible and rebuilds the list. A string param then
    /// picks a start: "recommand" opens the recommended quest's detail, and "daily" switches to the
    /// daily tab.
    /// </summary>
    public override void OnPush(System.Object param)
    {
        base.OnPush(param);
        MenuMgr.getInstance().MainChrom.StopQuestAnimation();
        Texture2D hall_bg = TextureMgr.instance().LoadTexture("ui_paper_bottomSystem", TextureType.BACKGROUND);
        bgStartY = 140;
        bgMiddleBodyPic = TileSprite.CreateTile(hall_bg, "ui_paper_bottomSystem");
        iconWomen.visible = true;
        itemGoto.visible = true;
        itemTitle.visible = true;
        titleRec.visible = true;
        finishDescription.visible = false;
        titleStar.visible = true;
        btnGoto.visible = false;
        finishDescription.txt = KBN.Datas.getArString("QuestsModal.QuestsFinish");
        menuHead.setTitle(KBN.Datas.getArString("ModalTitle.Quest"));
        titleRec.txt = KBN.Datas.getArString("Common.Recommended");

        btnAchievement.SetVisible(false);
        questlist = global::Datas.instance().questlist();

        this.resetDataArray();
        // The list is only handed over when it has rows.
        if (g_listDataArray.length != 0)
        scrollList.SetData(g_listDataArray);
        
        if (param != null)
        {
            string target = param as string;
            if (target == "recommand")
                this.handleClick();
            else if (target == "daily")
                this.toolBar.selectedIndex = 1;
        }
    }

    public override void OnPushOver()
    {
        this.CheckToolBarFlashing();
    }
    #region UX code
    public override void DrawBackground()
    {
        menuHead.Draw();
        DrawMiddleBg();
    }

    /// <summary>
    /// Slide state: m_curXPos is interpolated from m_curStart to m_curTarget over g_moveTime. All
    /// of it starting at g_endXPos, with elapsed time already equal to g_moveTime, means the panel
    /// begins at rest and closed.
    /// </summary>
    float m_curXPos = g_endXPos;
    int m_curStart = (int)g_endXPos;
    int m_curTarget = (int)g_endXPos;
    float m_totalEscapeTime = g_moveTime;

    float priv_getCurrentPos()
    {
        return m_curXPos;
    }

    void priv_updateCurrentPos()
    {
        m_totalEscapeTime += Time.deltaTime;

        // SmoothStep clamps t to 0..1, so past g_moveTime the position holds at the target. At
        // 0.25 s of 0.5 s it is halfway, 610 + (100 − 610) × 0.5 = 355.
        m_curXPos = Mathf.SmoothStep(m_curStart, m_curTarget, m_totalEscapeTime / g_moveTime);
    }

    void priv_moveToLeft()
    {
        // A start above the target means a leftward slide is under way or done, so repeat calls
        // don't restart it.
        if (m_curStart > m_curTarget) return;
        missionItemObj.setBtnBackVisible(true);
        m_curStart = g_endXPos;
        m_curTarget = g_startXPos;
        m_totalEscapeTime = 0;
    }

    void priv_moveToRight()
    {
        // A start below the target means a rightward slide is under way or done, so repeat calls
        // don't restart it.
        if (m_curStart < m_curTarget) return;
        missionItemObj.setBtnBackVisible(false);
        m_curStart = g_startXPos;
        m_curTarget = g_endXPos;
        m_totalEscapeTime = 0;
    }
    #endregion

    /// <summary>
    /// While the panel is open or opening (target left of g_endXPos), back closes it instead of
    /// leaving the menu.
    /// </summary>
    public override bool OnBackButton() {
        bool bDone;
        if (m_curTarget < g_endXPos) {
            this.popSubMenu(true) ;
            bDone = true ;
        } else {
            bDone = base.OnBackButton();
        }

        return bDone;
    }


    /// <summary>
    /// Daily progress notices re-check the tab flash. Other notices reach the daily content only
    /// while its tab is selected.
    /// </summary>
    public override void handleNotification(string type, object body)
    {
        if (type == "DailyQuestProgressIncreased")
            this.CheckToolBarFlashing();

        if (this.toolBar.selectedIndex == 1)
            this.dailyQuestContent.HandleNotification(type, body);
    }

    /// <summary>
    /// The daily tab label flashes only when some daily quest can be claimed and that tab isn't
    /// already selected; otherwise its color is reset.
    /// </summary>
    private void CheckToolBarFlashing()
    {
        if (DailyQuestManager.Instance.CanClaimAny)
        {
            if (this.toolBar.selectedIndex != 1)
            {
                this.toolBar.styles[1].normal.textColor
                    = this.toolBarTextColors.transNormal;
                this.toolBar.setColorChangedValue(
                    this.toolBarTextColors.transDelta, FLASH_FRAME_COUNT,
                    2, this.toolBarTextColors.normal);
                this.toolBar.changeColorByIndex(1);
            }
            else { this.ResetToolBarColor(); }
        }
        else { this.ResetToolBarColor(); }
    }

    /// <summary>
    /// The running color effect is cleared first so it can't overwrite the restored color.
    /// </summary>
    private void ResetToolBarColor()
    {
        this.toolBar.clearColorOperation();
        this.toolBar.styles[1].normal.textColor
            = this.toolBarTextColors.normal;
    }



    #region Inner types
    /// <summary>
    /// One row of the quest list: either a category header (isTitle, title, missionType) or a quest
    /// (name, id, isFinished, needDivideLine).
    /// </summary>
    [System.Serializable]
    public class MissionItem
    {
        [System.Serializable]
        public enum MissionType
        {
            Economy,
            City,
            Research,
            Army,
            Unkown
        }

        public MissionType missionType;
        public bool isTitle;
        public string name;
        public bool isFinished;
        public bool needDivideLine;
        public int id;
        public string title;
        public MissionItem() { missionType = MissionType.Unkown; }
    }
    #endregion
}
