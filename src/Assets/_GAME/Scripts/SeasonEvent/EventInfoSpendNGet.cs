/*
 * Shows one spend-and-get event: icon, name, description, a phase-dependent timer line, a gem
 * progress component, a scroll list with a reward row per milestone, and a help button. Init must
 * run before SetData, because it stores the navigator, prepares the children and places the scroll
 * view below the progress component. SetData builds a GameEventDetailInfoSpendNGet from the two
 * hashes, passes it to the progress component and to new reward rows, and creates a
 * TimeBasedUpdateHelper from the event's three timestamps with one init and one update callback
 * per phase. Update drives that helper, whose update callbacks rewrite the timer label, and the
 * navigator's pop callback clears the children.
 */
using UnityEngine;
using System;
using System.Collections;

[System.Serializable]
public class EventInfoSpendNGet : UIObject
{
    [SerializeField]
    private SimpleLabel iconLabel;
    [SerializeField]
    private SimpleLabel nameLabel;
    [SerializeField]
    private SimpleLabel descLabel;
    [SerializeField]
    private SimpleLabel timerLabel;

    [SerializeField]
    private Button helpBtn;

    [SerializeField]
    private GameEventSpendNGetProgressComponent progressComponent;
    [SerializeField]
    private ScrollView scrollView;

    [SerializeField]
    private Label rewardTip;
    [SerializeField]
    private GameEventSpendNGetRewardItem perMilestoneRewardTemplate;

    /// <summary>
    /// Placeholders: {0} is the localized phase prefix, {1} the color code from timeColorCode, {2}
    /// the formatted remaining time; all three countdown updates use this format.
    /// </summary>
    [SerializeField]
    private string timerLabelFormat = "{0} <color={1}>{2}</color>";
    /// <summary>
    /// Vertical gap between the bottom of the progress component and the top of the scroll view.
    /// </summary>
    [SerializeField]
    private float scrollViewTopMargin = 5f;

    private NavigatorController nc;

    private GameEventDetailInfoSpendNGet data;

    private TimeBasedUpdateHelper updateHelper;

    /// <summary>
    /// Computed once in Init from DARK_BROWN and inserted into the color tag of timerLabelFormat.
    /// </summary>
    private string timeColorCode;

    #region UIObject
    public override void Init(NavigatorController nc)
    {
        // The navigator is kept because SetData later assigns its popedFunc.
        resetNC(nc);

        progressComponent.Init();
        scrollView.Init();

        rewardTip.txt = KBN.Datas.getArString("SpendCurrency.RewardDesc");

        timeColorCode = KBN._Global.ColorToString(FontMgr.GetColorFromTextColorEnum(FontColor.DARK_BROWN));

        InitHelpButton();
        // InitLayout reads progressComponent.rect, so the serialized rects must already be in
        // place; the scroll view takes the rest of the panel's height.
        InitLayout();
    }
    public override void Update()
    {
        // The helper is null until SetData runs, so before that only the scroll view updates.
        if (updateHelper != null)
            updateHelper.Update();

        scrollView.Update();
    }
    public override int Draw()
    {
        if (!visible)
            return -1;

        // Children are drawn inside a group, so their rects are relative to this panel; the help
        // button is drawn last so it sits on top.
        GUI.BeginGroup(rect);
        iconLabel.Draw();
        nameLabel.Draw();
        descLabel.Draw();
        timerLabel.Draw();

        progressComponent.Draw();
        scrollView.Draw();

        helpBtn.Draw();
        GUI.EndGroup();

        return -1;
    }
    public override void Clear()
    {
        scrollView.clearUIObject();
        progressComponent.Clear();
    }
    public override void resetNC(NavigatorController nc)
    {
        this.nc = nc;
    }

    public override void SetData(HashObject mainData, HashObject detailInfo)
    {
        // Each call builds a new model; the progress markers and reward rows are rebuilt from it.
        this.data = new GameEventDetailInfoSpendNGet(mainData, detailInfo);

        iconLabel.tile = TextureMgr.instance().ItemSpt().GetTile(data.ImageName);
        nameLabel.txt = data.Name;
        // Left empty here; the helper's update callback for the current phase fills it.
        timerLabel.txt = string.Empty;
        descLabel.txt = data.Desc1;

        InitUpdateHelper();

        progressComponent.SetData(data);
        SetScrollViewData();

        // Lets a pop of the navigator clear this panel's children through OnPopOver.
        nc.popedFunc = OnPopOver;
    }
    #endregion UIObject

    private void InitHelpButton()
    {
        helpBtn.mystyle.normal.background = TextureMgr.instance().LoadTexture("icon_i", TextureType.DECORATION);
        helpBtn.mystyle.active.background = TextureMgr.instance().LoadTexture("icon_down", TextureType.BUTTON);
        helpBtn.OnClick = new Action<object>(OnHelp);
    }
    void OnHelp(object param)
    {
        // The event's second description is passed to the rules menu as its content.
        MenuMgr.getInstance().PushMenu("EventRulesMenu", data.Desc2, "trans_zoomComp");
    }
    private void InitLayout()
    {
        // Example: progress component yMax 200 and margin 5 give y 205; with a panel yMax of 800
        // the scroll view's height becomes 595.
        scrollView.rect.y = (float)(progressComponent.rect.yMax + scrollViewTopMargin);
        scrollView.rect.height = rect.yMax - scrollView.rect.y;
    }
    private void SetScrollViewData()
    {
        // Clearing first keeps a repeated SetData from appending a second set of rows.
        scrollView.clearUIObject();

        // The reward tip is the first scroll entry, above all milestone rows.
        scrollView.addUIObject(rewardTip);
        for (int i = 0; i < data.Milestones.Count; i++)
        {
            // Each row is cloned from the template and gets the event id and milestone under the
            // keys "eventId" and "milestone", which its SetRowData reads.
            GameEventSpendNGetRewardItem rewardItem = GameObject.Instantiate(perMilestoneRewardTemplate) as GameEventSpendNGetRewardItem;
            rewardItem.Init();

            var hash = new Hashtable();
            hash["eventId"] = data.Id;
            hash["milestone"] = data.Milestones[i];
            rewardItem.SetRowData(hash);

            scrollView.addUIObject(rewardItem);
        }
        scrollView.AutoLayout();
        // Layout is computed before scrolling to the top, so a rebuilt list starts at its first
        // entry.
        scrollView.MoveToTop();
    }

    #region NavigatorController Event
    private void OnPopOver(NavigatorController nc, UIObject uiObj)
    {
        Clear();
        // Unregisters itself so later pops do not call back into this panel.
        nc.popedFunc = null;
    }
    #endregion NavigatorController Event

    #region Timer
    private void InitUpdateHelper()
    {
        // Timestamps in phase order: start, end, end of the reward window.
        var arg1 = new long[] {data.StartTime, data.EndTime, data.RewardEndTime };
        var arg2 = new Action<long>[]
            {
                InitForUpdateBeforeStart,
                InitForUpdateEventOngoing,
                InitForUpdateRewardTime,
                InitForUpdateRewardEnd
            };
        var arg3 = new Action<long>[]
            {
                UpdateBeforeStart,
                UpdateEventOngoing,
                UpdateRewardTime,
                curTime => UpdateRewardEnd()
            };

        updateHelper = new TimeBasedUpdateHelper(arg1, arg2, arg3);
    }
    private void InitForUpdateBeforeStart(long curTime)
    {
    }
    private void UpdateBeforeStart(long curTime)
    {
        // Shows the time left until StartTime, measured from curTime.
        timerLabel.txt = string.Format(timerLabelFormat,
                                       KBN.Datas.getArString("EventCenter.StartsIn"),
                                       timeColorCode,
                                       KBN._Global.timeFormatShortStr(data.StartTime - curTime, true));
    }
    private void InitForUpdateEventOngoing(long curTime)
    {
    }
    private void UpdateEventOngoing(long curTime)
    {
        timerLabel.txt = string.Format(timerLabelFormat,
                                       KBN.Datas.getArString("EventCenter.EndsIn"),
                                       timeColorCode,
                                       KBN._Global.timeFormatShortStr(data.EndTime - curTime, true));
    }
    private void InitForUpdateRewardTime(long curTime)
    {
    }
    private void UpdateRewardTime(long curTime)
    {
        // "0" means no prize yet: Status "2" shows no prize, any other status shows processing;
        // "1" counts down to RewardEndTime; "2" shows already claimed; any other value leaves the
        // label as it was.
        string prizeStatus = data.PrizeStatus;
        if (prizeStatus == "0")
        {
            if (data.Status == "2")
                timerLabel.txt = KBN.Datas.getArString("EventCenter.NoPrize");
            else
                timerLabel.txt = KBN.Datas.getArString("EventCenter.ProcessingResults");
        }
        else if (prizeStatus == "1")
        {
            timerLabel.txt = string.Format(timerLabelFormat,
                                           KBN.Datas.getArString("EventCenter.WonPrize"),
                                           timeColorCode,
                                           KBN._Global.timeFormatShortStr(data.RewardEndTime - curTime, true));
        }
        else if (prizeStatus == "2")
        {
            timerLabel.txt = KBN.Datas.getArString("EventCenter.AlreadyClaimed");
        }
    }
    private void InitForUpdateRewardEnd(long curTime)
    {
    }
    private void UpdateRewardEnd()
    {
        // After the reward window the whole panel hides, so Draw returns at once.
        SetVisible(false);
    }
    #endregion Timer
}
