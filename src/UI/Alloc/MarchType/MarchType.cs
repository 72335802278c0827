/*
 * Lets the player pick a march target and a march type: coordinate input fields sit above a scroll
 * list of selectable type rows. show() reads a parameter table to choose normal or AVA mode, show
 * or hide the position and bookmark controls, and build one row hashtable per type. It also marks
 * one row as the default, which getDefaultTypeData later returns. Each MarchTypeItem draws its row
 * hashtable and, when chosen, passes it to its handler delegate as a "march_type_select" action.
 * Coordinate input is kept to digits and clamped to a range that depends on the isAva flag set by
 * the last show().
 */
using UnityEngine;
using System;
using System.Collections;
using Boo.Lang;

[Serializable]
public class MarchTypeCon : UIObject, IEventHandler
{
	public ComposedUIObj posCon;
	public ComposedUIObj typeCon;
	
	public MarchTypeItem ins_typeItem;
	
	public Button btn_bookmark;
	public Label l_bookmark;
	
	public Label p_l_title,p_l_bg,p_l_icon,p_l_x,p_l_y;
	public InputText p_it_x,p_it_y;
	public TextField p_tf_x,p_tf_y;

	public Label t_l_title,t_l_bg;
	public ScrollList t_scroll;
	
	/// <summary>
	/// Row hashtable chosen as the default during show(); reset to null at the start of each
	/// show().
	/// </summary>
	protected object defaultTypeData = null ;
	
	private const int MARCH_TYPE_TRANSPORT = 1;
	private const int MARCH_TYPE_REINFORCE = 2;
	private const int MARCH_TYPE_ATTACK = 4;
	private const int MARCH_TYPE_REASSIGN = 5;
	private const int MARCH_TYPE_AVA_ATTACK = 14;
	private const int MARCH_TYPE_AVA_REINFORCE = 15;
	private const int MARCH_TYPE_AVA_RALLYATTACK = 17;
	private const int MARCH_TYPE_AVA_TIME_ATTACK = 21;
	
	private const int MAX_COORD = 800;
	private const int AVA_MAX_COORD = 80;
	
	public override void Init(){
		t_scroll.Init(ins_typeItem);
		p_it_x.Init();
		p_it_y.Init();
		
		p_l_title.txt	=	KBN.Datas.getArString("Common.Target");
		p_l_x.txt		=	KBN.Datas.getArString("Common.X");
		p_l_y.txt		=	KBN.Datas.getArString("Common.Y");
		t_l_title.txt	=	KBN.Datas.getArString("OpenRallyPoint.MarchType");
		
		btn_bookmark.OnClick 	= 	buttonHandler;
		
		p_it_y.filterInputFunc	=	filterInputFunc;
		p_it_x.filterInputFunc 	=	filterInputFunc;
		p_it_y.inputDoneFunc 	= 	inputDoneFunc;
		p_it_x.inputDoneFunc 	=   inputDoneFunc;
		// On Android the input stays visible and uses a numeric keypad.
		if(RuntimePlatform.Android == Application.platform){
			p_it_x.hidInput = p_it_y.hidInput = false;
			p_it_x.type = p_it_y.type = TouchScreenKeyboardType.NumberPad;
		}
		
		l_bookmark.setBackground("button_bookmark_big",TextureType.BUTTON);
		btn_bookmark.setNorAndActBG("map_icon_button_Paper","map_icon_button_Paper_down");
	}
	
	public override object getDefaultTypeData(){
		return defaultTypeData;
	}
	
	/// <summary>
	/// Strips non-digit characters, then clamps any non-empty result through inputDoneFunc; input
	/// with no digits gives an empty string.
	/// </summary>
	protected override string filterInputFunc(string oldStr,string newStr){
		newStr = KBN._Global.FilterStringToNumberStr(newStr);
		long number = KBN._Global.INT64(newStr);
		if(newStr != string.Empty){
			return inputDoneFunc(newStr);		
		}
		return string.Empty;
	}
	/// <summary>
	/// Clamps to 1..800, or 1..80 in AVA mode; for example "0" becomes "1", and "950" becomes "800"
	/// in normal mode.
	/// </summary>
	protected override string inputDoneFunc(string newStr){
		int value = 	KBN._Global.INT32(newStr);
		value = value >= 1? value:1;
		int max = !isAva?MAX_COORD	:AVA_MAX_COORD;
		value = value <= max? value:max;
		return string.Empty + value;
	}
	
	public override int Draw(){
		GUI.BeginGroup(rect);
		posCon.Draw();
		typeCon.Draw();
		GUI.EndGroup();
		return 0;
	}
	
	public override void setXY(string xStr,string yStr){
		p_it_x.txt = xStr;
		p_it_y.txt = yStr;
	}
	
	private bool isAva = false;
	[NonSerialized]
	private static readonly Hashtable MarchTypeToStringKey_Normal = new Hash(){
		{	MARCH_TYPE_TRANSPORT,		"Common.Transport"	},
		{	MARCH_TYPE_REINFORCE,		"Common.Reinforce"	},
		{	MARCH_TYPE_ATTACK,		"Common.Attack"		},
		{	MARCH_TYPE_REASSIGN,			"Common.Reassign"	},
	};
	[NonSerialized]
	private static readonly Hashtable MarchTypeToStringKey_Ava = new Hash(){
		{	MARCH_TYPE_AVA_ATTACK,			"Common.Attack"},
		{	MARCH_TYPE_AVA_RALLYATTACK,		"AVA.chrome_rallyattackbtn"			},
		{	MARCH_TYPE_AVA_REINFORCE,		"Common.Reinforce"			},
	};
	
	public override void show(Hashtable param){
		bool isRallyTime = false;
		// Type 21 switches the list to rally-time rows, and the title gets fixed text.
		if(param != null && param["type"] != null && KBN._Global.INT32(param["type"]) == MARCH_TYPE_AVA_TIME_ATTACK){
			isRallyTime =true;
			t_l_title.txt = "Rally Time";
		}
		
		isAva =  (param != null && KBN._Global.INT32(param["ava"])!= 0);
		int[] types = 	!isAva? (
						new int[]{MARCH_TYPE_TRANSPORT,MARCH_TYPE_REINFORCE,
									MARCH_TYPE_ATTACK,MARCH_TYPE_REASSIGN} 
						)
					   :(
						new int[]{MARCH_TYPE_AVA_ATTACK,MARCH_TYPE_AVA_RALLYATTACK,MARCH_TYPE_AVA_REINFORCE} 
						);
		// Attack (4) is the default unless the caller overrides it; the AVA list has no 4, so
		// without an override the fallback below selects the first AVA row.
		int defaultSelectType = MARCH_TYPE_ATTACK;
		defaultTypeData = null ;
		if(param!=null){
			// When both coordinates are given, the target is fixed, so the position panel is
			// hidden.
			if(Boo.Lang.Runtime.RuntimeServices.ToBool(param["x"]) && Boo.Lang.Runtime.RuntimeServices.ToBool(param["y"])){
				setXY(param["x"] + string.Empty,param["y"] + string.Empty);
				posCon.SetVisible(false);
			}else{
				posCon.SetVisible(true);
			}
			if(Boo.Lang.Runtime.RuntimeServices.ToBool(param["types"])){
				// The caller's list replaces the built-in one and must be an int[], or the cast
				// fails.
				types = (int[])param["types"];
			}
			if(param["defaultSelectType"] != null){
				defaultSelectType = KBN._Global.INT32(param["defaultSelectType"]);
			}
			if(KBN._Global.INT32(param["ava"]) != 0){
				btn_bookmark.SetVisible(false);
			}else{
				btn_bookmark.SetVisible(true);
			}
		}else{
			posCon.SetVisible(true);
			// With no parameters the position panel shows and both fields start at "0".
			setXY("0","0");
		}
		
		UnityScript.Lang.Array datas = new UnityScript.Lang.Array();
		string content = null;
		// Rally-time mode always has a non-null param. Each entry in types is a number of minutes,
		// so 5 gives a row "5Min". Every row carries type 21, and its "rallyTime" holds the
		// minutes.
		if(isRallyTime){
			if(Boo.Lang.Runtime.RuntimeServices.ToBool(param["types"])){
				types = (int[])param["types"];
			}
			for(int i = 0 ;i < types.Length;i++){
				content = types[i] + "Min";
				datas.push(new Hash(){
					{	"selected",		types[i] == defaultSelectType	},
					{	"type",		MARCH_TYPE_AVA_TIME_ATTACK	},
					{	"content",		content		},
					{	"line",			i != types.Length - 1	},
					{	"rallyTime",	types[i]	},
				});
				if(types[i] == defaultSelectType)
					defaultTypeData = datas[datas.length - 1];
			}
		}else{
			Hashtable curStrDic = !isAva?MarchTypeToStringKey_Normal
						:MarchTypeToStringKey_Ava;
			for(int i = 0; i < types.Length; i ++){
				// Row text is found through the mode's key table, so a type missing from that
				// table gets a null key.
				content = KBN.Datas.getArString(curStrDic[KBN._Global.INT32(types[i])] as string);
				datas.push(new Hash(){
					{	"selected",		types[i] == defaultSelectType	},
					{	"type",		types[i]	},
					{	"content",		content		},
					{	"line",			i != types.Length - 1	},
				});
				if(types[i] == defaultSelectType)
					defaultTypeData = datas[datas.length - 1];
			}
		}
		// If no row matched the default type, the first row is selected; this needs at least one
		// type.
		if(defaultTypeData == null){
			defaultTypeData = datas[0];
			(datas[0] as Hashtable)["selected"] = true;
		}
		
		t_scroll.SetData(datas);

		// With 4 types and a 50-high item, the background is 210 high and the scroll 205; typeCon
		// then grows to hold the background plus 10.
		t_l_bg.rect.height = types.Length * ins_typeItem.rect.height + 10;
		typeCon.rect.height = t_l_bg.rect.height + t_l_bg.rect.y + 10;
		t_scroll.rect.height = types.Length * ins_typeItem.rect.height + 5;
		// The type panel sits at 150, below the visible position panel, or takes the position
		// panel's place when it is hidden.
		if(posCon.isVisible())
			typeCon.rect.y = 150;
  		else
  			typeCon.rect.y = posCon.rect.y;
	}
	
	protected override void buttonHandler(object clickParam){
		// Turns on the bookmark march-mode flag before opening the bookmark menu.
		BookmarkItem.marchMode = true;
		MenuMgr.getInstance().PushMenu("BookmarkMenu",null);
	}
	
	public override void handleItemAction(string action, object param){
	}
	
	public override void Clear(){
		t_scroll.Clear();
	}
}

/// <summary>
/// One row in the type list, drawn from a shared row hashtable.
/// </summary>
[Serializable]
public class MarchTypeItem : ListItem
{
	public ToggleButton btn_toggle;
	public Label l_content;
	public Label line;

	public SimpleButton area_Btn;
	
	protected Hashtable m_data ;

	protected bool drawLine ;

	public MarchTypeItem ()
	{
		drawLine = true;
	}

	public override void Init ()
	{
		btn_toggle.valueChangedFunc = valueChangedFunc;
		area_Btn.OnClick = buttonHandler;
	}

	public override int Draw ()
	{
		GUI.BeginGroup (rect);
		// Selection is read again from the row hashtable on every draw, so changes made elsewhere
		// to "selected" appear.
		if (m_data != null)
			btn_toggle.selected = (bool)m_data ["selected"];
		area_Btn.Draw();
		btn_toggle.Draw ();
		l_content.Draw ();
		if (drawLine) line.Draw ();
		GUI.EndGroup ();
		return 0;
	}

	public override void SetRowData (object data)
	{
		m_data = data as Hashtable;
		// Init runs on each SetRowData, so the handlers are bound again whenever a row is reused.
		Init ();
		l_content.txt = m_data ["content"] as string;
		btn_toggle.selected = (bool)m_data ["selected"];
		// The separator shows only when "line" is boolean true, which makes the last row have
		// none.
		drawLine = ( true.Equals(m_data["line"]) );
	}

	protected override void buttonHandler (object clickParam)
	{
		if(m_data != null)	{
			// Tapping the row area fires only when the row is not already selected.
			if( !(bool)m_data["selected"] ) valueChangedFunc(true);
		}

	}
	
	protected override void valueChangedFunc(bool selected){
		// Only selection is reported to the handler; turning a row off sends nothing.
		if(selected){
			if(handlerDelegate != null)
				handlerDelegate.handleItemAction("march_type_select",m_data);
		}
	}
}
