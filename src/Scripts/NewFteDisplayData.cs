/*
 * Holds the display settings of one tutorial step: dialog, guide arrow, highlight border, traced
 * UI object, drag targets, drag indicator and wait time. BuildFromJson creates an instance and
 * fills it through ParseJson from a HashObject. Each group of fields is read only when its flag
 * key is present, so a missing group keeps its defaults: false, null, zero wait time, and
 * "UIObject" for traceObjType. Dialog content and indicator text are stored after passing through
 * Datas.getArString.
 */
using UnityEngine;
using KBN;

#region NewFteUnitData
/// <summary>
/// 新手引導步驟資料
/// </summary>
[System.Serializable]
public class NewFteDisplayData
{
#region Field
    // Dialog
    public bool hasDialog;	    // 是否有對話框
	public string dialogAvatar;	// 對話框頭貼
	public string dialogContent; // 對話框內容
	public string dialogLayout;	// 對話框位置
	
    // Guid Arrow
    public bool hasArrow;		  // 是否顯示導引箭頭
	public string arrowLayout;  // 導引箭頭圖片及位置
	
    // Highlight Border
    public bool hasHighlight; // 是否顯示強調訊息
	public string highLightLayout; // 強調訊息位置
	
    // Trace Mouse over UIObj
    public string traceObjName; // 尋找UIObject的物件名稱
	public string traceObjType;	// 尋找UIObject的類型
	// Drag Talget
    public string dragDroppedTargetName; // Drag
	public string dragTraceTargetType;   // Drag
	public string dragTraceSourceType;   // Drag

    // Drag Indicator
    public bool hasDragIndicator;
    public string indicateText;

    public UIObject traceObj;	// 尋找到的UIObject
	
	public float waitTime; // 設定等待時間
#endregion Field

#region Construct
	public NewFteDisplayData()
	{
        // ParseJson never assigns traceObjType, so every instance built here keeps this value.
        traceObjType = "UIObject";
    }

	public static NewFteDisplayData BuildFromJson(HashObject jsonData)
	{
		NewFteDisplayData rtn = new NewFteDisplayData();

		rtn.ParseJson(jsonData);
		return rtn;
	}
#endregion Constructors

#region Method
	void ParseJson(HashObject jsonData)
	{
        // JSON中的key值不要改會影響到解析的結果

        // Dialog
        if(null != jsonData["HasDialog"])
        {
			hasDialog = _Global.GetBoolean(jsonData["HasDialog"]);
			// These three keys are read whenever HasDialog exists, even when its value is false.
			dialogAvatar = _Global.GetString(jsonData["DialogAvatar"]);
			dialogContent = _Global.GetString(jsonData["DialogContent"]);
			// The stored text is the result of Datas.getArString, not the raw JSON string.
			dialogContent = Datas.getArString(dialogContent);
			dialogLayout = _Global.GetString(jsonData["DialogLayout"]);
        }

        // GuideArrow		
		if(null != jsonData["HasGuideArrow"])
        {
			hasArrow = _Global.GetBoolean(jsonData["HasGuideArrow"]);
			arrowLayout = _Global.GetString(jsonData["GuideArrowLayout"]);
		}

		if(null != jsonData["HasHighlightBorder"])
        {
			hasHighlight = _Global.GetBoolean(jsonData["HasHighlightBorder"]);
			highLightLayout = _Global.GetString(jsonData["HighlightLayout"]);
        }

        // Trace Mouse Over Object
        if (null != jsonData["TraceUIObject"])
        {
			// Only the name comes from JSON; the matching type stays at the constructor default.
			traceObjName = _Global.GetString(jsonData["TraceUIObject"]);
        }

        // Dragging view Indicator
        if (null != jsonData["HasDragIndicator"])
        {
            hasDragIndicator = _Global.GetBoolean( jsonData["HasDragIndicator"] );
            indicateText = _Global.GetString( jsonData["IndicatorText"] );
            // Same treatment as dialogContent: the raw value is replaced by its Datas.getArString
            // result.
            indicateText = Datas.getArString( indicateText );
        }

        // Drag
        if (null != jsonData["TraceDragDroppedTargetObj"])
        {
			// The drop target name and both trace types are read only when
			// TraceDragDroppedTargetObj is present.
			dragDroppedTargetName = _Global.GetString(jsonData["TraceDragDroppedTargetObj"]);
			dragTraceTargetType = _Global.GetString(jsonData["TraceTargetType"]);
			dragTraceSourceType = _Global.GetString(jsonData["TraceSourceType"]);
        }
		
		// Cleared on every parse, so a newly parsed step starts with no found UIObject.
		traceObj = null;

		// WaitTime's Value is converted with _Global.FLOAT; without the key waitTime stays 0.
		if(null != jsonData["WaitTime"])
			waitTime =  _Global.FLOAT(jsonData["WaitTime"].Value);
	}
#endregion Method
}
#endregion NewFteUnitData
