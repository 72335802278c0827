/*
 * Leaderboard row that shows a rank, a name and a score, and highlights the row that belongs to
 * the current player or alliance. Serialized enums choose how the name is built, whether the score
 * is plain or a percentage, and whether ownership is judged by user ID or by alliance ID.
 * SetRowData does the main work. It stores the LeaderBoardItemInfo, fills the texts, runs ShowName
 * and Judge, and sets the colours, the highlight bar and the receive button from Judge's result
 * and the controller's hasReward flag. The optional arrow, receive and default buttons forward
 * clicks to callbacks registered through setters, which only accept a callback when the matching
 * button exists.
 */
using System;
using Boo.Lang.Runtime;
using KBN;
using UnityEngine;
[Serializable]
public class PveLeaderListItem : ListItem
{
    [Serializable]
    public enum DISPLAYE_NAME_TYPE
    {
        UER_NAME,
        ALLIANCE_NAME,
        UER_NAME_AND_ALLIANCE_NAME
    }
    [Serializable]
    public enum DISPLAYE_SCORE_TYPE
    {
        NORMAL,
        PERCENT
    }
    [Serializable]
    public enum JUDGE_TYPE
    {
        USER_ID,
        ALLIANCE_ID
    }
    [UnityEngine.SerializeField]
    private PveLeaderListItem.JUDGE_TYPE judgeType;
    [UnityEngine.SerializeField]
    private PveLeaderListItem.DISPLAYE_NAME_TYPE displayNameType;
    [UnityEngine.SerializeField]
    private PveLeaderListItem.DISPLAYE_SCORE_TYPE scoreType;
    [UnityEngine.SerializeField]
    private Label pveName;
    [UnityEngine.SerializeField]
    private Label pveScore;
    [UnityEngine.SerializeField]
    private Label pveLine;
    [UnityEngine.SerializeField]
    private Label pveBigLine;
    [UnityEngine.SerializeField]
    private float bigLineAlpha;
    [UnityEngine.SerializeField]
    private Button arrawBtn;
    [UnityEngine.SerializeField]
    private Button receiveBtn;
    [UnityEngine.SerializeField]
    private string colorStr;
    private System.Action clickArrawFuncton;
    private System.Action<LeaderBoardItemInfo> clickReceiveFuncton;
    private System.Action<LeaderBoardItemInfo> clickFuncton;
    private LeaderBoardItemInfo m_data;
    [UnityEngine.SerializeField]
    private bool useDefaltColor;
    [UnityEngine.SerializeField]
    private SimpleButton btnDefault;
    /// <summary>
    /// Defaults for a new instance; for a serialized row, Unity serialization replaces them with
    /// the inspector values.
    /// </summary>
    public PveLeaderListItem()
    {
        this.judgeType = PveLeaderListItem.JUDGE_TYPE.USER_ID;
        this.displayNameType = PveLeaderListItem.DISPLAYE_NAME_TYPE.UER_NAME;
        this.scoreType = PveLeaderListItem.DISPLAYE_SCORE_TYPE.NORMAL;
        this.useDefaltColor = true;
    }
    public override void Init()
    {
        base.Init();
        pveLine.setBackground("between line_list_small", TextureType.DECORATION);
        pveBigLine.setBackground("Event_mytiao", TextureType.DECORATION);
        if (arrawBtn != null)
        {
            arrawBtn.setNorAndActBG("button_moreinfo_small3_normal", "button_moreinfo_small3_normal");
            arrawBtn.SetVisible(true);
            arrawBtn.OnClick = new Action(this.handleArrawClick);
        }
        if (!RuntimeServices.EqualityOperator(btnDefault, null))
        {
            // The default button spans the whole row in coordinates relative to the group that
            // Draw opens at rect, so a click anywhere on the row reaches handleClick. It takes the
            // row size at Init and does not follow later size changes.
            btnDefault.rect = new Rect(0f,0f,rect.width,rect.height);
            btnDefault.OnClick = new Action(this.handleClick);
        }
        if (receiveBtn != null)
        {
            receiveBtn.txt = KBN.Datas.getArString("receive");
            receiveBtn.OnClick = new Action(this.handleReceiveClick);
        }
    }
    /// <summary>
    /// The callback is stored only when an arrow button exists. Without one it is discarded and
    /// handleArrawClick stays a no-op.
    /// </summary>
    public override void SetArrawClickFunction(System.Action _clickFuncton)
    {
        if (arrawBtn == null)
        {
            return;
        }
        this.clickArrawFuncton = _clickFuncton;
    }
    /// <summary>
    /// Same rule as the arrow setter, keyed on btnDefault: without that button the callback is
    /// discarded.
    /// </summary>
    public virtual void SetClickFunction(System.Action<LeaderBoardItemInfo> _clickFuncton)
    {
        if (RuntimeServices.EqualityOperator(btnDefault, null))
        {
            return;
        }
        this.clickFuncton = _clickFuncton;
    }
    public virtual void SetClickReceiveFunction(System.Action<LeaderBoardItemInfo> _clickFuncton)
    {
        if (receiveBtn == null)
        {
            return;
        }
        this.clickReceiveFuncton = _clickFuncton;
    }
    public override int Draw()
    {
        GUI.BeginGroup(this.rect);
        this.pveLine.Draw();
        // The highlight bar is drawn at bigLineAlpha by changing the global GUI colour for a
        // moment. The saved alpha is then restored so the texts and buttons after it draw at their
        // previous opacity.
        float oldAlpha = GUI.color.a;
        Color color = GUI.color;
        color.a = this.bigLineAlpha;
        GUI.color = color;
        this.pveBigLine.Draw();
        color = GUI.color;
        color.a = oldAlpha;
        GUI.color = color;
        this.title.Draw();
        this.pveName.Draw();
        this.pveScore.Draw();
        if (this.arrawBtn != null)
        {
            this.arrawBtn.Draw();
        }
        if (this.receiveBtn != null)
        {
            this.receiveBtn.Draw();
        }
        if (!RuntimeServices.EqualityOperator(btnDefault, null))
        {
            btnDefault.Draw();
        }
        GUI.EndGroup();
        return -1;
    }
    public override void Update()
    {
    }

    public override void SetRowData(object data)
    {
        // Fetched for its hasReward flag, which decides whether the player's own row shows the
        // receive button.
        LeaderBoardInfoBase leaderBoardInfoBase = (LeaderBoardController.instance().GetLeaderBoard() as LeaderBoardInfoBase);
        this.m_data = (data as LeaderBoardItemInfo);
        // Concatenating with an empty string turns the numeric rank into text.
        this.title.txt = RuntimeServices.op_Addition(this.m_data.rank, string.Empty);
        if (this.scoreType == PveLeaderListItem.DISPLAYE_SCORE_TYPE.NORMAL)
        {
            this.pveScore.txt = RuntimeServices.op_Addition(this.m_data.score, string.Empty);
        }
        else
        {
            // Percent mode divides the score by ten, so a score of 875 shows as 87.5%.
            this.pveScore.txt = RuntimeServices.op_Addition((float)this.m_data.score / 10f, "%");
        }
        this.ShowName();
        // For the viewer's own row, the texts turn orange when default colours are on and the
        // highlight bar is shown. The receive button appears only if the leaderboard has a reward.
        // The early return skips the reset branch below.
        if (this.Judge())
        {
            if (useDefaltColor)
            {
                this.title.SetNormalTxtColor(FontColor.ORANGE);
                this.pveScore.SetNormalTxtColor(FontColor.ORANGE);
                this.pveName.SetNormalTxtColor(FontColor.ORANGE);
            }
            this.pveBigLine.SetVisible(true);
            if (leaderBoardInfoBase.hasReward && this.receiveBtn != null)
            {
                this.receiveBtn.SetVisible(true);
            }
            else
            {
                if (this.receiveBtn != null)
                {
                    this.receiveBtn.SetVisible(false);
                }
            }
            return;
        }
        // Any other row is reset to white, with the bar and the receive button hidden. This way a
        // row given new data drops any highlight left from earlier data.
        if (useDefaltColor)
        {
            this.title.SetNormalTxtColor(FontColor.WHITE);
            this.pveScore.SetNormalTxtColor(FontColor.WHITE);
            this.pveName.SetNormalTxtColor(FontColor.WHITE);
        }
        this.pveBigLine.SetVisible(false);
        if (this.receiveBtn != null)
        {
            this.receiveBtn.SetVisible(false);
        }
    }

    private void ShowName()
    {
        switch (this.displayNameType)
        {
            case PveLeaderListItem.DISPLAYE_NAME_TYPE.UER_NAME:
            {
                this.pveName.txt = RuntimeServices.op_Addition(this.m_data.displayName, string.Empty);
                break;
            }
            case PveLeaderListItem.DISPLAYE_NAME_TYPE.ALLIANCE_NAME:
            {
                this.pveName.txt = RuntimeServices.op_Addition(this.m_data.allianceName, string.Empty);
                break;
            }
            case PveLeaderListItem.DISPLAYE_NAME_TYPE.UER_NAME_AND_ALLIANCE_NAME:
            {
                // Builds two lines: the alliance name, then the player name wrapped in a rich-text
                // colour tag made from colorStr, which is written without the hash. For example,
                // colorStr ff0000 gives allianceName, a newline, then
                // <color=#ff0000>displayName</color>.
                this.pveName.txt = RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(this.m_data.allianceName, "\n<color=#"), this.colorStr), ">"), this.m_data.displayName), "</color>");
                break;
            }
        }
    }

    /// <summary>
    /// Decides whether the row is the viewer's own by comparing the row's user ID with the local
    /// tvuid, or the row's alliance ID with MyAllianceId. Any other judge type yields false.
    /// </summary>
    private bool Judge()
    {
        if (this.judgeType == PveLeaderListItem.JUDGE_TYPE.USER_ID)
        {
            return global::Datas.instance().tvuid() == this.m_data.userID;
        }
        if (this.judgeType == PveLeaderListItem.JUDGE_TYPE.ALLIANCE_ID)
        {
            return Alliance.getInstance().MyAllianceId() == this.m_data.allianceId;
        }
        return false;
    }

    public override void handleArrawClick()
    {
        if (this.clickArrawFuncton != null)
        {
            this.clickArrawFuncton();
        }
    }

    /// <summary>
    /// Callbacks receive the LeaderBoardItemInfo from the most recent SetRowData. If no callback is
    /// registered, the click does nothing.
    /// </summary>
    public override void handleClick()
    {
        if (this.clickFuncton != null)
        {
            this.clickFuncton(this.m_data);
        }
    }

    public override void handleReceiveClick()
    {
        if (this.clickReceiveFuncton != null)
        {
            this.clickReceiveFuncton(this.m_data);
        }
    }

    public override LeaderBoardItemInfo GetData()
    {
        return this.m_data;
    }
    /// <summary>
    /// ShowName reads m_data, so this must only be called after SetRowData has given the row its
    /// data.
    /// </summary>
    public override void SetDisplayNameType(PveLeaderListItem.DISPLAYE_NAME_TYPE _type)
    {
        this.displayNameType = _type;
        this.ShowName();
    }
    /// <summary>
    /// Only stores the type; the highlight is recomputed at the next SetRowData.
    /// </summary>
    public override void SetJudgeType(PveLeaderListItem.JUDGE_TYPE _type)
    {
        this.judgeType = _type;
    }
}
