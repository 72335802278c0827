/*
 * A container for one report's detail view. Init clones a ReportObj template and adds it alongside
 * a navigation header. showReportDetail loads the data, updates the back button and makes the
 * content visible, so Init must run before it because rpt_content is created there.
 */
using UnityEngine;

[System.Serializable]
public class AllianceReportDetailCon : ComposedUIObj
{
	public NavigatorHead nav_head;
	
	public ReportObj clone_reportObj;
	public Color txtColor;
	public ReportObj rpt_content;
	
	public override void Init ()
	{
		nav_head.Init();
		
		nav_head.titleTxt = string.Empty;
		
		// Instantiate makes a separate copy, so later changes leave the template unchanged.
		rpt_content = UnityEngine.Object.Instantiate(clone_reportObj) as ReportObj;
		rpt_content.Init();
		rpt_content.setObjColor(txtColor);
		
		rpt_content.scrollDisplay.rect.height = 800;
		
		addUIObject(rpt_content);
		addUIObject(nav_head);
		
	}
	
	public override void showReportDetail(object head)
	{
		rpt_content.setData(head);
		nav_head.updateBackButton();
		ShowContent(true);
	}
	
	public override void Update()
	{
		rpt_content.Update();
	}
	
	public override void ShowContent(bool b)
	{
		rpt_content.SetVisible(b);
	}
	
	public override void Clear()
	{
		clearUIObject();
	}
}
