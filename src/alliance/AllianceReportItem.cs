/*
 * One row of the alliance report list, showing the date, an icon for the march type, attacker and
 * defender names, and a win or lose icon. A click on the row or on the arrow button sends the
 * row's data to the delegate as "alliance_report_next".
 */
using UnityEngine;

[System.Serializable]
public class AllianceReportItem : FullClickItem{
	public Label l_line;
	public Label l_data;
	public Label l_type;
	public Label l_from;
	public Label l_from_name;
	public Label l_to;
	public Label l_to_name;
	public Label l_result;
	public Button btn_next;
	
	
	protected HashObject mdata;
	
	public override void Init ()
	{
		base.Init();
		
		btn_next.OnClick = new System.Action<object>(onClick);
		btnDefault.OnClick = onClick;
		
		l_from.txt = Datas.getArString("Common.From") + ":";
		l_to.txt = Datas.getArString("Common.To") + ":";;
	}
	
	public override int Draw ()
	{
		GUI.BeginGroup(rect);
		
		DrawDefaultBtn();
		line.Draw();
		l_data.Draw();
		l_type.Draw();
		l_to.Draw();
		l_to_name.Draw();
		l_from.Draw();
		l_from_name.Draw();
		l_result.Draw();
		btn_next.Draw();
		GUI.EndGroup();
		return 0;
	}
	
	public override void SetRowData(object data)
	{
		// Init runs again for every row fill, so the click handlers and the From/To labels are
		// reassigned each time.
		Init();
		
		string txt;
		mdata = data as HashObject;
		
		l_data.txt = (string)mdata["date24"].Value;
		
		// When side is 1 the from-name is drawn yellow and the to-name blue; any other value swaps
		// the two colours.
		if(KBN._Global.INT32(Datas.getHashObjectValue(mdata, "side")) == 1)//"atk"
		{
			l_from_name.SetNormalTxtColor(FontColor.Light_Yellow);
			l_to_name.SetNormalTxtColor(FontColor.FONT_TEXT_BLUE);
		}
		else//"def"
		{
			l_from_name.SetNormalTxtColor(FontColor.FONT_TEXT_BLUE);
			l_to_name.SetNormalTxtColor(FontColor.Light_Yellow);
		}
		
		l_from_name.SetFont();
		l_to_name.SetFont();
		
		// Names longer than the label width are clipped and end in "...".
		txt = KBN._Global.GUIClipToWidth(l_from_name.mystyle, (string)mdata["atknm"].Value, l_from_name.rect.width, "...");
		l_from_name.txt = txt;
		
		txt = KBN._Global.GUIClipToWidth(l_to_name.mystyle, (string)mdata["defnm"].Value, l_to_name.rect.width, "...");
		l_to_name.txt = txt;
		
		l_type.useTile = true;
		l_result.useTile = true;
		// A marchtype of 3 shows the scout icon; any other value shows swords.
		int marchtype = KBN._Global.INT32(mdata["marchtype"]);
		switch(marchtype)
		{
		case 3:
			l_type.tile = TextureMgr.instance().ElseIconSpt().GetTile("icon_reports_scout");
			break;
		default:
			l_type.tile = TextureMgr.instance().ElseIconSpt().GetTile("swords"); 
			break;
		}
		
		// If isWin is missing or anything other than true, the lose icon is shown.
		if(mdata["isWin"]!=null && object.Equals(mdata["isWin"].Value, true))
			l_result.tile = TextureMgr.instance().ElseIconSpt().GetTile("icon_reports_win");
		else
			l_result.tile = TextureMgr.instance().ElseIconSpt().GetTile("icon_reports_lose");
	}
	
	protected override void onClick(object clickParam)
	{
		// The whole report HashObject is passed on, so the handler can open its detail.
		if(handlerDelegate!=null) handlerDelegate.handleItemAction("alliance_report_next",mdata);
	}
}
