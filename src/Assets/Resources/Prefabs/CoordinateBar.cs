/*
 * Shows a map coordinate bar with X and Y number fields and five buttons, and turns their input
 * into world-map actions on GameMain, or a bookmark menu. Init wires the click handlers, gives
 * every button one shared pair of textures, sets up both inputs and then builds the frame from a
 * layout file. Both inputs share the same filter and done handlers, so X and Y follow the same
 * rules. The search and my-city buttons both hide the tile popup before moving the map.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections.Generic;
using KBN;
using UILayout;
	
//坐标栏
[System.Serializable]
public class CoordinateBar : UIObject
{
	public Label bgLabel;
	public Label xLabel;
	public Label yLabel;
	
	public InputText textInputX;
	public InputText textInputY;
	public Button searchBtn;
	public Button myCityBtn;
	public Button bookmarkBtn;

    public Button showLevelBtn;
	public Button showMarchLineBtn;
	
	private UIFrame m_topFrame;

    public CoordinateBar(){
		
	}
	
	/// <summary>
	/// Must run before UIFrame is read, since m_topFrame is only set by priv_initFrame at the end.
	/// </summary>
	public override void Init(){
		xLabel.txt = Datas.getArString("Common.X");
		yLabel.txt = Datas.getArString("Common.Y");
		
		searchBtn.OnClick = new Action<object>(onSearchBtnClick);
		bookmarkBtn.OnClick = new Action<object>(onBookmarkBtnClick);
		myCityBtn.OnClick = new Action<object>(onMyCityBtnClick);
        showLevelBtn.OnClick = new Action<object>(onShowLevelBtnClick);
        showMarchLineBtn.OnClick = new Action<object>(onShowMarchLineBtnClick);
		
		var textureMgr = TextureMgr.instance();
		// The normal and pressed textures are loaded once and shared by all five buttons; the as
		// cast leaves the background null if the loaded texture is not a Texture2D.
		Texture tex = textureMgr.LoadTexture("map_icon_button", TextureType.BUTTON);
		Texture tex2 = textureMgr.LoadTexture("map_icon_button_down", TextureType.BUTTON);
		searchBtn.mystyle.normal.background = tex as Texture2D;
		myCityBtn.mystyle.normal.background = tex as Texture2D;
		bookmarkBtn.mystyle.normal.background = tex as Texture2D;
        showLevelBtn.mystyle.normal.background = tex as Texture2D;
		showMarchLineBtn.mystyle.normal.background = tex as Texture2D;
		searchBtn.mystyle.active.background = tex2 as Texture2D;
		myCityBtn.mystyle.active.background = tex2 as Texture2D;
		bookmarkBtn.mystyle.active.background = tex2 as Texture2D;
        showLevelBtn.mystyle.active.background = tex2 as Texture2D;
		showMarchLineBtn.mystyle.active.background = tex2 as Texture2D;
		
		// The filter handler runs on each edit and the done handler runs once input finishes, for
		// both fields.
		textInputX.filterInputFunc = handlerFilterInputFunc;
		textInputY.filterInputFunc = handlerFilterInputFunc;
		textInputX.inputDoneFunc = handlerInputDoneFunc;
		textInputY.inputDoneFunc = handlerInputDoneFunc;
		textInputX.type = TouchScreenKeyboardType.NumberPad;
		textInputY.type = TouchScreenKeyboardType.NumberPad;
		textInputX.Init();
		textInputY.Init();
		
		priv_initFrame();
	}
	
	public override void setXFieldContent(string str)
	{
		textInputX.txt = str;
	}
	public override void setYFieldContent(string str)
	{
		textInputY.txt = str;
	}

    public override void onShowLevelBtnClick( object clickParam )
    {
        GameMain.instance().toggleShowTileLevel();
    }

	public override void onShowMarchLineBtnClick( object clickParam )
	{
		GameMain.instance().toggleShowTournamentInfo();
	}
	
	public override void onSearchBtnClick( object clickParam )
	{
		int num_x,num_y;
		num_x = KBN._Global.INT32(textInputX.txt);
		num_y = KBN._Global.INT32(textInputY.txt);
		// Clamps each axis to 1..800, so "0" or an empty field searches 1 and "950" searches 800.
		if (num_x < 1) num_x = 1;
		if (num_x > 800) num_x= 800;
		if (num_y < 1) num_y = 1;
		if (num_y > 800) num_y= 800;
		GameMain.instance().hideTileInfoPopup();
		GameMain.instance().searchWorldMap(num_x, num_y);
	}
	
	void onBookmarkBtnClick( object clickParam )
	{
		MenuMgr.getInstance().PushMenu("BookmarkMenu", null);
	}
	
	void onMyCityBtnClick(object clickParam)
	{
		var gameMain = GameMain.instance();
		var cityId = gameMain.getCurCityId();
		var city = gameMain.GetCityInfo(cityId);
		// The city's a2 and a3 entries become x and y with no clamping, unlike the search button.
		var x = KBN._Global.INT32(city["a2"]);
		var y = KBN._Global.INT32(city["a3"]);
		gameMain.hideTileInfoPopup();		
		gameMain.searchWorldMap(x, y);
	}
	
	//当两个InputText发生输入时该函数被调用
	public override string handlerFilterInputFunc(string oldStr, string newStr)
	{
		// Keeps the text's number part, caps it at 800 and shows 0 as an empty field; for example
		// "1234" becomes "800" and "0" becomes "".
		var maxValue = 800;
		var num_str = KBN._Global.FilterStringToNumberStr(newStr);
		long num = 0;
		if (num_str == string.Empty)
			num = 0;
		else
	 		num = KBN._Global.INT64(num_str);
		num = num >= 0 ? num : 0;
		num = num < maxValue ? num : maxValue;
		return (num == 0) ? string.Empty : (string.Empty + num);
	}
	
	//当一个InputText完成输入之后该函数被调用
	public override string handlerInputDoneFunc(string input)
	{
		// Input with no number part becomes "1"; otherwise the raw input is returned, not the
		// filtered string.
		var str = KBN._Global.FilterStringToNumberStr(input);
		return (str == string.Empty) ? "1" : input;
	}
	
	public override UIFrame UIFrame
	{
		// Null until Init has run.
		get{ return m_topFrame; }
	}
	
	void priv_initFrame()
	{
		var textureMgr = TextureMgr.instance();
		TextAsset textAsset = null;
		// Picks the high or low layout file by screen resolution; both are read the same way.
		if (KBN._Global.IsLargeResolution())
			textAsset = textureMgr.LoadUILayout ("CoordinateBar.high");
		else
			textAsset = textureMgr.LoadUILayout ("CoordinateBar.low");
		Stream s = new MemoryStream(textAsset.bytes);
		var dic = new Dictionary<string, object> ();
		// Passes this bar to the layout reader under "@ThisMenu".
		dic ["@ThisMenu"] = this;
		m_topFrame = XAMLResReader.ReadFile (s, dic) as UIFrame;
	}
	
	UIObjContainForLayout priv_addUIObj(Grid uiPnt, UIObject uiObj, uint index, UIObjContainForLayout.LockType lockType)
	{
		var container = new UIObjContainForLayout();
		container.AddItem(ObjToUI.Cast(uiObj), 0, 
				UIObjContainForLayout.FillHorizon.NONE,
				UIObjContainForLayout.FillVertical.NONE,
				lockType);
		// The container takes one column slot at index in the grid; a WIDTH or BOTH lock also
		// fixes that column's width to the object's current width.
		uiPnt.AddItem(container, index, 1u);
		if (lockType == UIObjContainForLayout.LockType.WIDTH ||
			lockType == UIObjContainForLayout.LockType.BOTH)
			uiPnt.Col((int)index).Value = (uint)uiObj.rect.width;
		return container;
	}
}
