/*
 * Shows one battle report inside the email menu and wires up its bottom buttons. OnPush picks one
 * of two modes. A shared report comes in a Hashtable with otherData; that mode hides navigation,
 * delete, compose and share, and sends Back to PopShareReport. Otherwise a stored report is looked
 * up by g_type and g_index. Whenever g_header changes (OnPush, nextEmail, preEmail), the same
 * three steps follow: Parse hands the box content to GearReport for both sides,
 * reportObject.setData refreshes the view, and setShareBtnState recolours Share. handleShare and
 * setShareBtnState test the same march-type sets, so change them together.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class SubEmailReport : BaseSubEmail
{
    public ReportObj reportObject;

    public Button btnCompose;
    public Label bgBottom;
    public Button btnShare;

    /// <summary>
    /// True while showing a report passed in through OnPush params rather than one from the
    /// mailbox; OnPop sets it back to false.
    /// </summary>
    private bool g_isReportShare = false;

    public SubEmailReport() : base()
    {

    }

    public override void Init()
    {
        base.Init();
        reportObject.Init();
    }


    /// <summary>
    /// Later draws paint over earlier ones, so the report sits underneath the bottom bar and
    /// buttons, and the base items draw last.
    /// </summary>
    public override void DrawItem()
    {
        reportObject.Draw();

        bgBottom.Draw();

        btnCompose.Draw();


        btnShare.Draw();


        base.DrawItem();
    }

    /// <summary>
    /// Only the report view is updated; base.Update is not called here.
    /// </summary>
    public override void Update()
    {
        reportObject.Update();
    }

    public override void OnPop()
    {
        base.OnPop();
        this.g_isReportShare = false;
        EmailMenu.getInstance().resetComponentsUnclicked();
    }

    public override void OnPush(object param)
    {
        base.OnPush(param);

        // Labels and handlers are assigned again on every push, so a reused instance always holds
        // fresh delegates.
        this.btnCompose.txt = KBN.Datas.getArString("Common.Compose");
        this.btnCompose.OnClick = new System.Action(handleCompose);

        this.btnShare.txt = KBN.Datas.getArString("Common.Share");
        this.btnShare.OnClick = new System.Action(handleShare);

        Hashtable paramH = param as Hashtable;
        // A Hashtable carrying otherData marks a shared report. senderID is read from the same
        // table, and the header is built from otherData instead of the stored message list.
        if (paramH != null && paramH["otherData"] != null)
        {
            int senderID = KBN._Global.INT32(paramH["senderID"]);
            this.g_header = Message.getInstance().GetReportItem(paramH["otherData"] as HashObject, senderID);
            this.g_isReportShare = true;
        }
        else
        {
            this.g_header = Message.getInstance().getMessageHeader(g_type, g_index);
            this.g_isReportShare = false;
        }

        this.Parse(g_header);
        // Parse accepts a null header, but setData is skipped for one.
        if (this.g_header != null && reportObject != null)
            reportObject.setData(g_header);

        this.setShareBtnState();

        if (this.g_isReportShare)
        {
            this.btnCompose.visible = false;
            this.btnShare.visible = false;
            this.btnDelete.visible = false;
            this.btnNext.visible = false;
            this.btnPre.visible = false;

            // In share mode Back pops the shared report instead of using the normal back handling.
            this.btnBack.OnClick = new System.Action(this.handleShareBack);
            this.bgBottom.visible = false;
        }
        else
        {
            this.btnCompose.visible = true;
            this.btnShare.visible = true;
            this.btnDelete.visible = true;
            this.btnNext.visible = true;
            this.btnPre.visible = true;
            this.bgBottom.visible = true;

            this.btnBack.OnClick = new System.Action(handleBackBtn);
        }
    }

    /// <summary>
    /// side selects this player's half of boxContent, and the enemy takes the other index, 1 -
    /// side: side 0 gives enemy 1 and side 1 gives enemy 0. Unless both boxContent and side are
    /// present, nothing is parsed and GearReport keeps its earlier data.
    /// </summary>
    private void Parse(HashObject hash)
    {
        if (hash != null && hash["boxContent"] != null && hash["side"] != null)
        {
            GearReport.Instance().ParseSelf(hash["boxContent"], KBN._Global.INT32(hash["side"]));
            GearReport.Instance().ParseEnemy(hash["boxContent"], 1 - KBN._Global.INT32(hash["side"]));
        }
    }

    /// <summary>
    /// Runs the base step first, then fetches the header again for the current g_type and g_index
    /// and repeats the parse, view and share-state refresh that OnPush does.
    /// </summary>
    protected override void nextEmail()
    {
        base.nextEmail();

        g_header = Message.getInstance().getMessageHeader(g_type, g_index);
        this.Parse(g_header);

        reportObject.setData(g_header);
        this.setShareBtnState();
    }


    private void handleCompose()
    {
        EmailMenu.getInstance().handleCompose();
    }

    protected override void preEmail()
    {
        base.preEmail();

        g_header = Message.getInstance().getMessageHeader(g_type, g_index);
        this.Parse(g_header);

        reportObject.setData(g_header);
        this.setShareBtnState();
    }

    protected override void handleDelete()
    {
        if (g_header == null)
            return;

		// Deletes by report id; the menu is popped only inside successDeleteFunc.
		int[] reportIds = new[]{KBN._Global.INT32(g_header["rid"])};
		Message.getInstance().DeleteReportMessages(reportIds, successDeleteFunc);
    }

    void successDeleteFunc()
    {
        EmailMenu.getInstance().PopSubMenu();
        EmailMenu.getInstance().successDeleteMesReportNew();

        // g_header still holds the deleted report at this point, so listeners receive its data.
        MenuMgr.getInstance().sendNotification("DeleteFuncAction", g_header);
    }

    protected override void handleShare()
    {
		if (g_header == null)
			return;

        int rid = KBN._Global.INT32(g_header["rid"].Value);
        // For example, rid 1234 gives the share tag Report(1234).
        string ridStr = "Report" + "(" + rid + ")";
        Hashtable p = null;

        p = new Hashtable();
        p.Add("tabName", "normal");
        p.Add("ReportShare", ridStr);

        // winner stays 0 when boxContent or its winner entry is missing.
        int winner = 0;
        if (g_header["boxContent"] != null && g_header["boxContent"]["winner"] != null)
            winner = Boo.Lang.Runtime.RuntimeServices.UnboxInt32(g_header["boxContent"]["winner"].Value);
        string ownerName = g_header["atknm"].Value.ToString();
        string targetName = g_header["defnm"].Value.ToString();
        int marchType = KBN._Global.INT32(g_header["marchtype"]);

        // Types 20 and 23 qualify only when the report carries a winner entry.
        bool isNotWinningAtk = (marchType == 20 || 
                           marchType == 23) &&
                              g_header["boxContent"] != null &&
                              g_header["boxContent"]["winner"] != null;

        bool isCountDes = marchType == 14 || 
                          marchType == 19 ||
                          marchType == 17;

        // Types 14, 19 and 17 go to the AVA chat with the world id and event id appended
        // (target:owner:winner:rid:world:act). Types 4, 10 and 101, plus qualifying 20/23, go to
        // the normal chat with only the first four fields. Any other type pushes no menu.
        if(isCountDes){
            string txt = targetName + ":" + ownerName + ":" + winner + ":" + rid + ":" + KBN.Datas.singleton.worldid() + ":" + KBN.GameMain.Ava.Event.GetActId();
            p.Add("ReportShareTxt", txt);
            MenuMgr.getInstance().PushMenu("AvaChatMenu", p);
        }else if(marchType == 4 ||
                 marchType == 10 ||
                 marchType == 101 ||
                 isNotWinningAtk){
            
            string txt = targetName + ":" +  ownerName + ":" + winner + ":" + rid;
            p.Add("ReportShareTxt", txt);
            MenuMgr.getInstance().PushMenu("ChatMenu", p);
        }
    }

    /// <summary>
    /// Blue only for report-type mail whose march type handleShare can send, grey otherwise. A
    /// missing header or marchtype leaves marchType at 0, and 0 fails the 20/23 test first, so the
    /// g_header lookups in isNotWinningAtk are never reached with a null header.
    /// </summary>
    private void setShareBtnState()
    {
        int marchType = 0;
        if(g_header != null && g_header["marchtype"] != null)
            marchType = KBN._Global.INT32(g_header["marchtype"]);

        bool isNotWinningAtk = (marchType == 20 || 
                           marchType == 23) &&
                              g_header["boxContent"] != null &&
                              g_header["boxContent"]["winner"] != null;

        if(g_type == EmailMenu.REPORT_TYPE && marchType != 0 &&
           (marchType == 4 || 
           marchType == 10 ||
           marchType == 101 ||
           marchType == 14 ||
           marchType == 19 ||
           marchType == 17 ||
           isNotWinningAtk)){
                this.btnShare.changeToBlueNew();
        }else{
            this.btnShare.changeToGreyNew();
        }
    }

    private void handleShareBack()
    {
        EmailMenu.getInstance().PopShareReport();
    }
}
