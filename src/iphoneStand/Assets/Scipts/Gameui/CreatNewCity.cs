/*
 * Drives the city-creation flow. PlainItem rows list an empty plain with its level and
 * coordinates, and a tap hands the plain id to CreatNewCity.Instance().SetCityName. The
 * SetCityName sub-menu gets the city sequence and plain id through OnPush, checks the typed name
 * and sends the build request. On success it shows a restart notice, stops seed updates and
 * schedules a game restart.
 */
using UnityEngine;
using System;
using System.Collections;

using Boo.Lang;
using Boo.Lang.Runtime;
using KBN;

[System.Serializable]
public class PlainItem : ListItem
{
    
    #region IListItem Members
    public Label labelTypeAndCoor;
    public Label labelLevel;
    public Label labelPosition;
    public Button arrow;
    int g_id;
    int g_xCoor;
    int g_yCoor;
    int g_level;
    int g_type;
    public PlainItem() : base(){
    }
    public override void Init()
    {
        base.Init();
        icon.Background = TextureMgr.instance().LoadTexture("w_50_1_1", 
            TextureType.MAP17D3A_TILE);
    }

    public override int Draw()
    {
        GUI.BeginGroup(rect);
        btnSelect.Draw();
        labelTypeAndCoor.Draw();
        icon.Draw();
        arrow.Draw();
        GUI.EndGroup();
        return 0;
    }

    /// <summary>
    /// Expects a Hashtable with id, xCoor, yCoor and level. A level 3 plain at 120,45 reads as the
    /// localized plain word, then (Lv 3), then (120,45).
    /// </summary>
    public override void SetRowData(object _data)
    {
        Hashtable data = _data as Hashtable;
        g_id = _Global.INT32(data ["id"]);
        g_xCoor = _Global.INT32(data ["xCoor"]);
        g_yCoor = _Global.INT32(data ["yCoor"]);
        g_level = _Global.INT32(data ["level"]);

        string landName = null;
        landName = Datas.getArString("Common.Plain");
        labelTypeAndCoor.txt = landName + "(" + Datas.getArString("Common.Lv") + " "+data ["level"]+")" + " "+ "("+g_xCoor+","+g_yCoor+")";
        btnSelect.txt = string.Empty;
        // The lambda reads g_id when clicked, so it uses this row's latest SetRowData values. The
        // arrow gets the same delegate, so both controls act alike.
        btnSelect.OnClick = new Action(()=> { 
            CreatNewCity.Instance().SetCityName(g_id);
        });
        arrow.OnClick = btnSelect.OnClick;
    }
    #endregion
}

[System.Serializable]
public class SetCityName : SubMenu
{
    public Button btnCreat;
    public Label l_name;
    public Label cityDesc;
    public TextField nameTextfiled;
    public Label cityIcon;
    public Label line;

	public int citySequence;
	public int plainId;

    [SerializeField]
    SimpleLabel m_cityAliasName;

    public SetCityName() : base()
    {
    }
    public override void Init(ComposedMenu parent)
    {
        base.Init(parent);
        btnCreat.txt = Datas.getArString("Common.Create");
        btnCreat.OnClick = new Action(BuildCity);
        title.txt = Datas.getArString("PlayerInfo.AddCityPopCityName");
        l_name.txt = Datas.getArString("PlayerInfo.AddCityPopCityNameDesc");
    }

    /// <summary>
    /// Param must be a Hashtable holding city, the sequence unboxed with
    /// RuntimeServices.UnboxInt32, and plainId. BuildCity and BuildSuccess later read both values.
    /// </summary>
    public override void OnPush(object param)
    {
        citySequence = RuntimeServices.UnboxInt32((param as Hashtable) ["city"]);
        cityIcon.Background = TextureMgr.instance().loadBuildingTextureFromSprite("f" + citySequence + "_0_4_1");
        plainId = _Global.INT32((param as Hashtable) ["plainId"]);
        cityDesc.txt = Datas.getArString("PlayerInfo.AddCityPopCityDesc");
        // Clears the name field so an earlier entry does not carry over into this push.
        nameTextfiled.ClearField();
        // For sequence 2 the key is CityName.2thCity. The alias label stays empty when no such
        // localized string exists.
        string alias = string.Format("CityName.{0}thCity", citySequence.ToString());
        if(Datas.IsExistString(alias))
            m_cityAliasName.txt = Datas.getArString(alias);
        else
            m_cityAliasName.txt = string.Empty;
    }

    public override void DrawItem()
    {
        btnBack.Draw();
        line.Draw();
        btnCreat.Draw();
        l_name.Draw();
        nameTextfiled.Draw();
        cityIcon.Draw();
        cityDesc.Draw();
        m_cityAliasName.Draw();
    }
    public override void BuildCity()
    {
        string cityName = this.nameTextfiled.txt;
        #region Model Debug
        // In the macOS editor the typed name is replaced by City plus the unix time. A ten-digit
        // time gives 14 characters, which passes the length check below.
        if (Application.platform == RuntimePlatform.OSXEditor)
            cityName =  string.Format("City{0}", KBN.GameMain.unixtime());
        #endregion
        // Names must have 3 to 15 characters. Otherwise an error is pushed and no request is sent.
        if(string.IsNullOrEmpty(cityName)
           || cityName.Length < 3
           || cityName.Length > 15)
            ErrorMgr.instance().PushError("", Datas.getArString("Error.NameNotAllowed"));
        else{
            int curCityId = GameMain.instance().getCurCityId();
            // Sends the current city id with the chosen plain, the name and the sequence.
            // BuildSuccess is the success callback, and no failure handler is passed.
            UnityNet.BuildCity(curCityId, plainId, cityName, citySequence, BuildSuccess, null);
        }

    }

    /// <summary>
    /// Builds a notice whose only button restarts the game, with the close button and back key
    /// disabled. It then stops seed updates and also schedules RestartGameLater(5).
    /// </summary>
    public override void BuildSuccess(object result)
    {
        Action callback = () => GameMain.instance().restartGame() ;
        Hashtable buildCityHint = new Hash{ 
            {"MainIcon", "f" + citySequence + "_0_4_1"},
            {"DecrateIcon", "light_box"},
            {"Msg", Datas.getArString("AdditionalCity.RestartNotif")},
            {"btnTxt", Datas.getArString("AdditionalCity.Restart")},
            {"isShowCloseButton", false},
            {"btnHandler", callback},
            {"responseBackKey", false}
        };
        // The shared event-done dialog is resized, and its icon and message are moved, before
        // PushEventDoneDialog fills it from the hint table.
        EventDoneDialog dialog = MenuMgr.getInstance().getEventDoneDialog ();
        dialog.extraLabe.image = null;
        dialog.setLayout (590, 500);
        dialog.setMsgLayout (50, 247, 500, 120);
        dialog.setIconLayout (160, -40, 270, 270);
        MenuMgr.getInstance().PushEventDoneDialog(buildCityHint);
        UpdateSeed.instance().DisableUpdateSeed = true;
        GameMain.instance().CancelUpdateSeed();
        GameMain.instance().RestartGameLater(5);

    }
}
