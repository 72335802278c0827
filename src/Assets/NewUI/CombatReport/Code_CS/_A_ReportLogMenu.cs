/*
 * Popup that shows a battle log. OnPush takes a ReportLogAndLineData and places an instantiated
 * bezier line item at the top of the scroll view. It then adds either a single hint item, when the
 * report is too weak to inspect, or one item per parsed log entry, before laying out and scrolling
 * to the top. OnPopOver clears the scroll view, so the next push starts empty.
 */
using UnityEngine;
using KBN;

[System.Serializable]
public class ReportLogMenu : PopMenu
{
	[SerializeField]
	private ScrollView 	scrollView;
	[SerializeField]
	private Label bgLine;
	[SerializeField]
	private HashObject	reportLog;
	[SerializeField]
	private ReportLogItem 	reportLogItem;
	[SerializeField]
	public ReportBezierLineObj reportBezierLine;
	
	public override void Init()
	{
		base.Init();
        scrollView.Init();
		
	}
	
	/// <summary>
	/// param must be a ReportLogAndLineData; any other type leaves data null, and the first field
	/// access throws.
	/// </summary>
	public override void OnPush(object param)
	{
        this.checkIphoneXAdapter();
        title.txt=Datas.getArString("BattleReport.BattleLog_Title");
		var data = param as ReportLogAndLineData;

		reportLog = data.log;

		var bezierLine = MonoBehaviour.Instantiate(reportBezierLine) as ReportBezierLineObj;
		bezierLine.refresh(data.line);
		this.scrollView.addUIObject(bezierLine);

        if (data.tooWeakToInspect)
        {
            var tooweakItem = MonoBehaviour.Instantiate(this.reportLogItem) as ReportLogItem;
            tooweakItem.Init();
            // The hint item has empty content. Like every log item, it is sized to the scroll
            // view's width.
            tooweakItem.SetLogData(Datas.getArString("Report.UnrevealTips"), string.Empty, (int)this.scrollView.rect.width);
            this.scrollView.addUIObject(tooweakItem);
        }
        else
        {
            var allLogData = ReportLogData.CreateReportLogData(this.reportLog);
            for (int i = 0; i < allLogData.logDatas.Count; ++i)
            {
                var logData = allLogData.logDatas[i];
                var	reportLogItem = MonoBehaviour.Instantiate(this.reportLogItem) as ReportLogItem;
                reportLogItem.Init();
                reportLogItem.SetLogData(logData.title, logData.content, (int)this.scrollView.rect.width);
                this.scrollView.addUIObject(reportLogItem);
            }
        }

		// Layout runs once, after all items are added, so positions reflect the final list.
		this.scrollView.AutoLayout();
		this.scrollView.MoveToTop();
	}
	
	public override void DrawItem()
	{
		this.scrollView.Draw();
		this.bgLine.Draw();
	}
	
	public override void Update()
	{
        this.scrollView.Update();
	}
	
	public override void OnPopOver()
	{
		this.Clear();
	}
	
	private void Clear()
	{
        this.scrollView.clearUIObject();
	}
}
