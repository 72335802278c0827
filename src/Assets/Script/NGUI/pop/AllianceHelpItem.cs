/*
 * A list row showing one alliance help request as a label with its text and remaining time, a
 * progress bar and a help button. SetRowData binds an AllianceHelpMarchData, sets up the button
 * and bar, and keeps the march text in s1. Update then counts curValue up in real time while the
 * row is visible, redraws the bar and label, and hides the row and asks for a list refresh once no
 * time is left. A click posts a chat message chosen by march type and sends a request to
 * allianceHelp.php, whose reply goes to okFunc.
 */
using System;
using System.Collections;
using UnityEngine;
using Boo.Lang.Runtime;
using KBN;

[Serializable]
public class AllianceHelpItem : ListItem
{
    public Label marchInfo;
    public Button btn_Help;
    public PercentBar allianBar;
    public Label linedown;
    public AllianceHelpMarchData tmpdata;
    public float curValue;
    string s1;
    string s2;

    public AllianceHelpItem()
    {
        tmpdata = new AllianceHelpMarchData();
        s1 = String.Empty;
        s2 = String.Empty;
    }

    public override void Init()
    {
    }

    public override void SetRowData(System.Object data)
    {
        // The data passed in must be an AllianceHelpMarchData, because every later line reads
        // tmpdata's fields directly.
        tmpdata = data as AllianceHelpMarchData;
       	btn_Help.txt = Datas.getArString ("Alliance.Request_March_Help");
        allianBar.FocusRecalcPercentBarWidth();
        allianBar.Init((float)tmpdata.barCurValue, (float)tmpdata.barMaxValue);
        btn_Help.mystyle.normal.background = TextureMgr.instance().LoadTexture("button_ChatHelp_Brown_normal", TextureType.BUTTON);
        btn_Help.mystyle.active.background = TextureMgr.instance().LoadTexture("button_ChatHelp_Brown_down", TextureType.BUTTON);

        linedown.setBackground("bg_line_bright", TextureType.DECORATION);
        // curValue starts at the bar's current value and grows in Update; both the bar and the
        // click request read it.
        curValue = tmpdata.barCurValue;
        btn_Help.OnClick = delegate(System.Object param)
        {
            string msg = String.Empty;
            // Clamps barCurValue into 0..barMaxValue before the request is built, so a value of
            // 130 with a maximum of 120 becomes 120.
            if (tmpdata.barCurValue > tmpdata.barMaxValue)
            {
                tmpdata.barCurValue = tmpdata.barMaxValue;
            }
            else if (tmpdata.barCurValue < 0)
            {
                tmpdata.barCurValue = 0;
            }

            // Gives the remaining seconds from the current unix time: an end time of 1000 at time
            // 940 gives 60.
            long finalSecond = tmpdata.marchEndTime - GameMain.unixtime();

            string finalTime = TournamentManager.getInstance().getTimeFormat2Digits(finalSecond);

            // Only these five march types get a message; any other type leaves msg empty, and that
            // empty text is still sent to chat and as "dlv".
            if (tmpdata.m_marchType == (int)marchTypesEnum.MT_ARMY_DESTORY_GATE)
                msg = string.Format(Datas.getArString("Alliance.MarchRequestSub4"), finalTime);
            else if (tmpdata.m_marchType == (int)marchTypesEnum.MT_ARMY_DESTROY_ORCHESTRA)
                msg = string.Format(Datas.getArString("Alliance.MarchRequestSub2"), finalTime);
            else if (tmpdata.m_marchType == (int)marchTypesEnum.MT_ARMY_GATHER_TROOPS)
                msg = string.Format(Datas.getArString("Alliance.MarchRequestSub3"), finalTime);
            else if (tmpdata.m_marchType == (int)marchTypesEnum.MT_RESEARCH_ACCELERATE || tmpdata.m_marchType == (int)marchTypesEnum.MT_BUILD_ACCELERATE)
                msg = string.Format(Datas.getArString("Alliance.MarchRequestSub1"), finalTime);

            MenuMgr.getInstance().getChatMenu().sendAllianceChat(msg);

            Hashtable package = new Hashtable();
            // addTime is curValue truncated at click time, so 45.8 is sent as 45.
            int addTime = (int)curValue;
            package.Add("htype", "help");
            package.Add("cid", string.Empty + tmpdata.m_cityID);
            package.Add("dtype", "AllianceSpeedUp");
            package.Add("dstype", string.Empty + tmpdata.m_cityID + "_" + 3 + "_" + tmpdata.m_marchID + "_" + tmpdata.marchStartTime);
            package.Add("did", string.Empty + tmpdata.m_marchID + "_" + addTime + "_" + tmpdata.barMaxValue + "_" + tmpdata.marchEndTime + "_" + tmpdata.marchStartTime);
            package.Add("dlv", msg);
            UnityNet.reqWWW("allianceHelp.php", package, delegate(HashObject result)
            {
                okFunc(result);
            });
        };
        s1 = tmpdata.marchInfo;
    }

    /// <summary>
    /// Only when the reply's "ok" is true does this close the top menu and show the success text;
    /// otherwise nothing happens.
    /// </summary>
    public override void okFunc(HashObject result)
    {
        if (RuntimeServices.ToBool(result["ok"].Value))
        {
            MenuMgr.getInstance().PopMenu(string.Empty);
            MenuMgr.getInstance().PushMessage(Datas.getArString("Common.actionSucess"));
        }
    }

    public override int Draw()
    {
        if (!visible)
        {
            return 0;
        }
        // The children draw inside this group, so their rects are relative to the row's rect.
        GUI.BeginGroup(rect);

        marchInfo.Draw();
        btn_Help.Draw();
        allianBar.Draw();
        linedown.Draw();

        GUI.EndGroup();
        return 0;
    }

    public override void Update()
    {
        if (visible == true)
        {
            // Time.deltaTime is in seconds, so curValue grows by one each real second.
            curValue += Time.deltaTime;
            // Remaining whole seconds: a maximum of 120 with curValue 119.4 gives 0, and the row
            // then hides.
            Int32 tmpSec = (Int32)(tmpdata.barMaxValue - curValue);

            allianBar.update(curValue);

            // Writes the truncated progress back into the shared data, which the click handler
            // clamps and reads.
            tmpdata.barCurValue = (int)curValue;
            
            if (tmpSec <= 0)
            {
                visible = false;
                MenuMgr.instance.SendNotification("RefreshTheAllianceHelpList", null);
            }

            marchInfo.txt = s1 + " " + KBN._Global.timeFormatShortStrEx(tmpSec);
        }
    }
}
