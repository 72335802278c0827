/*
 * Renders one slot of the multi-city switch list from a City record. SetRowData picks the flag
 * tile, the background and the state icons by city state: used, not addable, addable or other. It
 * also binds the select button to enter the city, show requirements or start creation. UpdateData
 * runs the unlock countdown for locked cities and blinks the flash icon from the Cities menu's
 * flashtimeBase. Update re-checks the defense icon, throttled by lastUpdateTime. A HOTween yoyo
 * tween drives a float on a private material used to draw that icon.
 */
using UnityEngine;

using Boo.Lang;
using KBN;
using System;

[System.Serializable]
public class NewcityItem : ListItem {
    public Label number;
    public Label cityIcon;
    public Label stateIcon;
    public Label stateIcon2;

    public City cityInfo;
    public Label flashIcon;
    public Label l_coming;

    public SimpleLabel cityDefenseStatusLabel;
    /// <summary>
    /// Holds the running tween, or null. StartUnhideAnimation checks it so that it never starts a
    /// second tween.
    /// </summary>
    Holoville.HOTween.Tweener unhideAnimation;
    Material defenseStatusMaterial;
    bool unhideAnimationFlag;
    [SerializeField]
    UnhideAnimationConfig unhideAnimationConfig;
    /// <summary>
    /// Current shader parameter value. The setter also writes it into defenseStatusMaterial.
    /// </summary>
    float unhideAnimationGammaFactor;

    /// <summary>
    /// Set in the inspector. from and to bound the parameter, the tween runs loopCount yoyo loops
    /// of duration each, and shaderName and paramName pick the shader and the float it drives.
    /// </summary>
    [System.Serializable]
    class UnhideAnimationConfig
    {
        public int loopCount;
        public Holoville.HOTween.EaseType easeType;
        public float duration;
        public float from;
        public float to;
        public string shaderName;
        public string paramName;
    }

    /// <summary>
    /// The flashtimeBase value at which the flash icon was last toggled. UpdateData waits until the
    /// base is 1.5 ahead before toggling again.
    /// </summary>
    double flashTime;
    /// <summary>
    /// Starts at -100, so the first UpdateDefenseStatus call passes its one-second check.
    /// </summary>
    float lastUpdateTime;

    public override bool UnhideAnimationFlag
    {
        get { return unhideAnimationFlag; }
        set { unhideAnimationFlag = value; }
    }

    public override float UnhideAnimationGammaFactor
    {
        get { return unhideAnimationGammaFactor; }
        set {
            unhideAnimationGammaFactor = value;
            // Init creates defenseStatusMaterial before the first write through this setter.
            defenseStatusMaterial.SetFloat(unhideAnimationConfig.paramName, unhideAnimationGammaFactor);
        }
    }


    public NewcityItem() {
        flashTime = 0.5f;
        lastUpdateTime = -100f;
    }

    public override void Init() {
        var _this = this;

        number.useTile = true;
        number.drawTileByGraphics = true;
        number.TileSprite = TextureMgr.instance().ElseIconSpt();

        cityIcon.Background = TextureMgr.instance ().LoadTexture ("w_51_4_1", 
			TextureType.MAP17D3A_TILE);

        stateIcon.useTile = true;
        stateIcon.drawTileByGraphics = true;
        stateIcon.TileSprite = TextureMgr.instance().ElseIconSpt();

        icon.useTile = true;
        icon.drawTileByGraphics = true;
        icon.TileSprite = TextureMgr.instance().ElseIconSpt();

        flashIcon.useTile = true;
        flashIcon.drawTileByGraphics = true;
        flashIcon.TileSprite = TextureMgr.instance().ElseIconSpt();
        flashIcon.TileName = "Multi_city_Switch_Background3";
        flashIcon.SetVisible(false);

        l_coming.txt = Datas.getArString("Common.ComingSoon");
        l_coming.mystyle.normal.textColor = _Global.ARGB("0xFFe6cfaa");

        // Init hidden status.
        cityDefenseStatusLabel.useTile = true;
        cityDefenseStatusLabel.tile = TextureMgr.instance().IconSpt().GetTile("city_troops_unhidden");
        // Must come before StopUnhideAnimation, because that call sets the gamma factor and so
        // writes into this material.
        defenseStatusMaterial = new Material(Shader.Find(unhideAnimationConfig.shaderName));
        _this.StopUnhideAnimation();
    }

    public override void OnPushOver() {
        var _this = this;

        // Starts the tween only if UnhideAnimationFlag was set before this call.
        if (UnhideAnimationFlag) _this.StartUnhideAnimation();
    }

    void UpdateDefenseStatus() {
        // Skips work within one second of lastUpdateTime. That time only advances when the label
        // ends up hidden.
        if (Time.time - lastUpdateTime < 1f) return;

        if (cityInfo == null) {
            cityDefenseStatusLabel.SetVisible(false);
        } else {
            var seed = GameMain.instance().getSeed();
            // With no seed yet, the label keeps its current state.
            if (seed == null) return;

            // A gate value of 1 in this city's citystats shows the unhidden-troops icon.
            // Otherwise, selective defense shows its own icon, and with neither the label is
            // hidden.
            HashObject citystats_hash_object = seed["citystats"]["city" + cityInfo.cityId];
            if (citystats_hash_object != null && _Global.GetString(citystats_hash_object["gate"]) == "1") {
                cityDefenseStatusLabel.SetVisible(true);
                cityDefenseStatusLabel.tile = TextureMgr.instance().IconSpt().GetTile("city_troops_unhidden");
            } else if (Castle.instance().HasSelectiveDefenseByCityId(cityInfo.cityId)) {
                cityDefenseStatusLabel.SetVisible(true);
                cityDefenseStatusLabel.tile = TextureMgr.instance().IconSpt().GetTile("city_under_selective_defense");
            } else {
                cityDefenseStatusLabel.SetVisible(false);
                lastUpdateTime = Time.time;
            }
        }
    }

    public override void Update() {
        var _this = this;

        _this.UpdateDefenseStatus();
    }

    public override int Draw() {
        var _this = this;

        // Draw order sets the layering: background and flash behind the button, then city art,
        // flag, state icons, defense icon and the coming text on top.
        GUI.BeginGroup(rect);
        icon.Draw();
        flashIcon.Draw();
        btnSelect.Draw();


        cityIcon.Draw();
        number.Draw();
        stateIcon.Draw();
        stateIcon2.Draw();
        _this.DrawCityDefenseStatusLabel();
        l_coming.Draw();
        GUI.EndGroup();

        return 0;
    }

    void DrawCityDefenseStatusLabel() {
        if (!cityDefenseStatusLabel.isVisible()) return;
        // Drawn through defenseStatusMaterial so the tweened shader parameter takes effect.
        cityDefenseStatusLabel.tile.Draw(cityDefenseStatusLabel.rect, defenseStatusMaterial);
    }

    public override void SetRowData(object data) {
        var _this = this;

        cityInfo = data as City;

        // The nested ifs pair up as follows. On iPhone X, sequence 5 uses the yellow flag at y 14
        // and other sequences use the N city tile at y 16. Elsewhere the same tiles sit at y 7 and
        // y 4, so sequence 3 gets tile 3city at y 4.
        if (_Global.isIphoneX()) if (cityInfo.citySequence == 5)
        {
            number.TileName = "icon_map_view_flag_yellow_5";
            number.rect.y = 14;
        }
        else
        {
            number.TileName = cityInfo.citySequence + "city";
            number.rect.y = 16;
        }
        else if(cityInfo.citySequence == 5){
            number.TileName = "icon_map_view_flag_yellow_5";
            number.rect.y = 7;
        }
        else{
            number.TileName = cityInfo.citySequence + "city";
            number.rect.y = 4;
        }
        // Width and height follow the chosen tile, so only y is set above.
        number.SetRectWHFromTile();
        // Cleared first so a handler from an earlier row value does not remain in states that set
        // none, such as the locked state.
        btnSelect.OnClick = null;
        l_coming.SetVisible(false);
        Cities cityMenu = MenuMgr.getInstance().getMenu("Cities") as Cities;
        // Aligns flashTime with the menu's current base, so the first blink toggle waits until the
        // base advances by 1.5.
        if(cityMenu)
            flashTime = cityMenu.flashtimeBase;
        // Used city: the current city gets the pressed background and a tap enters the city. An
        // attacked city shows the warning overlay on the state icon.
        if (cityInfo.state == CityState.USED) {
            if (cityInfo.cityId == GameMain.instance().getCurCityId())
                btnSelect.mystyle.normal.background = TextureMgr.instance().LoadTexture("Multi_city_Switch_Down", TextureType.BUTTON);
            else btnSelect.mystyle.normal.background = null;
            if (cityInfo.citySequence == 5)
                icon.TileName = "Multi_city_Switch_Background_W";
            else
                icon.TileName = "Multi_city_Switch_Background";
            cityIcon.visible = true;
            btnSelect.OnClick = new Action(EnterCity);
            btnSelect.SetVisible(true);
            if (cityInfo.bAttacked) {
                stateIcon.TileName = "Multi_city_icon";
                stateIcon2.Background = TextureMgr.instance().LoadTexture("Warning", TextureType.DECORATION);
                stateIcon.SetVisible(true);
                stateIcon2.SetVisible(true);
                _this.UpdateStateIcon2Region();
            } else {
                stateIcon.SetVisible(false);
                stateIcon2.SetVisible(false);
            }
        } else if (cityInfo.state == CityState.NOTADD) {
            cityIcon.visible = true;
            if (cityInfo.citySequence == 5)
                icon.TileName = "Multi_city_Switch_Background_W";
            else
                icon.TileName = "Multi_city_Switch_Background";
            stateIcon.TileName = "Multi_city_icon";
            stateIcon2.Background = TextureMgr.instance().LoadTexture("not-add", TextureType.DECORATION);
            stateIcon2.visible = true;
            stateIcon.SetVisible(true);
            btnSelect.SetVisible(true);
            btnSelect.OnClick = new Action(ViewCityRequirement);
            _this.UpdateStateIcon2Region();
        } else if (cityInfo.state == CityState.CANADD) {
            cityIcon.visible = true;
            if (cityInfo.citySequence == 5)
                icon.TileName = "Multi_city_Switch_Background_W";
            else
                icon.TileName = "Multi_city_Switch_Background";
            if (cityInfo.bCreat) {
                stateIcon.TileName = "Multi_city_icon_Green";
                stateIcon2.Background = TextureMgr.instance().LoadTexture("add", TextureType.DECORATION);
                btnSelect.OnClick = new Action<object>(CreatCity);
            } else {
                stateIcon.TileName = "Multi_city_icon";
                stateIcon2.Background = TextureMgr.instance().LoadTexture("not-add", TextureType.DECORATION);
                btnSelect.OnClick = new Action(ViewCityRequirement);
            }
            btnSelect.SetVisible(true);
            stateIcon.SetVisible(true);
            stateIcon2.SetVisible(true);
            _this.UpdateStateIcon2Region();
        } else {
            if (!cityInfo.isOpenedByServer) {
                l_coming.txt = Datas.getArString("Common.ComingSoon");
                l_coming.rect.x = 22.5f;
            }
            icon.TileName = "Multi_city_Switch_Background4";
            l_coming.SetVisible(true);
            cityIcon.visible = false;
            btnSelect.SetVisible(false);
        }
        flashIcon.SetVisible(false);
        // Refreshes the defense icon now instead of waiting for Update.
        _this.UpdateDefenseStatus();
    }

    /// <summary>
    /// Scales stateIcon2 by the factor at which stateIcon's tile is drawn, then centers it on
    /// stateIcon. A 40x40 region for an 80x80 tile gives 0.5, so a 60x30 texture becomes 30x15 at
    /// offset (5, 12.5).
    /// </summary>
    void UpdateStateIcon2Region () {
        var frameRatioInCoorSys = new Vector2(
                stateIcon.Region.width / stateIcon.tile.rect.width,
                stateIcon.Region.height / stateIcon.tile.rect.height);
        
        float width = stateIcon2.Background.width * frameRatioInCoorSys.x;
        float height = stateIcon2.Background.height * frameRatioInCoorSys.y;
        float x = stateIcon.Region.x + (stateIcon.Region.width - width) * 0.5f;
        float y = stateIcon.Region.y + (stateIcon.Region.height - height) * 0.5f;
        
        stateIcon2.Region = new Rect (x, y, width, height);
    }

    /// <summary>
    /// Opens the creation menu with this City and a null plainId. It then clears the flash flag,
    /// stops the note and hides the flash icon.
    /// </summary>
    public override void CreatCity(object param) {
        MenuMgr.getInstance().PushMenu("CreatNewCity", new Hash{{"plainId", null}, {"buildCity", cityInfo}}, "trans_zoomComp");
        cityInfo.flash = false;
        CityQueue.instance ().StopNote ();
        flashIcon.SetVisible(false);
    }

    /// <summary>
    /// Closes this menu, switches to the city and re-runs the main chrome layout.
    /// </summary>
    public override void EnterCity() {
        MenuMgr.getInstance().PopMenu(string.Empty, "trans_pop");
        GameMain.instance().changeCity(cityInfo.cityId);
        MainChrom mainChrom = (MainChrom)MenuMgr.getInstance().getMenu("MainChrom");
        mainChrom.priv_initLayout();
    }

    /// <summary>
    /// Pushes the player info menu, then asks it to show this city's sequence once it is available.
    /// The flash state is cleared as in CreatCity.
    /// </summary>
    public override void ViewCityRequirement() {
        MenuMgr.getInstance().PushMenu("PlayerInfo", null);
        MenuMgr.getInstance().getMenuAndCall("PlayerInfo", 
            (Menu menu) => {
                PlayerInfo playerInfo = menu as PlayerInfo;
                if (playerInfo != null)
                    playerInfo.ViewCity(cityInfo.citySequence);
            }
        );
        cityInfo.flash = false;
        CityQueue.instance ().StopNote ();
        flashIcon.SetVisible(false);
    }

    public override void UpdateData() {
        Cities cityMenu = MenuMgr.getInstance().getMenu("Cities") as Cities;

        #region 解放倒數
        // The countdown runs only for locked cities within the released count that have an unlock
        // time and are opened by the server.
        if (cityInfo.state == CityState.LOCKED &&
            cityInfo.citySequence <= CityQueue.instance ().MaxReleasedCityCnt &&
            cityInfo.UnblockedTime != 0 &&
            cityInfo.isOpenedByServer) {
            long restTime = cityInfo.UnblockedTime - KBN.GameMain.unixtime();
            if (restTime > 0) {
                l_coming.rect.x = 10;
                string timeStr = string.Empty;
                // restTime is in seconds. Three days or more shows whole days rounded up, so 3.2
                // days shows 4. Under that it shows hours and minutes (7500 s gives 2h 5m),
                // minutes and seconds (90 s gives 1m30s) or seconds alone (45 s gives 45s).
                TimeSpan t = new TimeSpan(restTime * TimeSpan.TicksPerSecond);
                int totalHour = Mathf.FloorToInt((float)t.TotalHours);
                int totalDay = Mathf.FloorToInt((float)t.TotalDays);
                if (totalDay  >= 3)
                    timeStr = Mathf.Ceil((float)t.TotalDays) + " " + Datas.getArString("Common.Days");
                else if (totalHour > 0)
                    timeStr = totalHour + "h " + t.Minutes + "m ";
                else if (t.Minutes >= 1)
                    timeStr = t.Minutes + "m" + t.Seconds + "s";
                else
                    timeStr = t.Seconds + "s";
                l_coming.txt = Datas.getArString("Common.ComingIn") + "\n  " + timeStr;
            } else {
                // Once the time has passed, requirements are checked again and the Cities list is
                // reloaded from CityQueue so the rows pick up new states.
                l_coming.rect.x = 22.5f;
                l_coming.txt = Datas.getArString("Common.ComingSoon");
                CityQueue.instance ().CheckNewCtiyRequirement();
                if (cityMenu)
                    cityMenu.cityList.SetData(CityQueue.instance().Cities.ToArray());
            }
        }
        #endregion

        #region 城市閃光
        if (cityInfo.flash) {
            double flasht;
            flasht = 0;
            if (cityMenu) flasht = cityMenu.flashtimeBase;

            #region 更新
            // Toggles at most once per 1.5 of flashtimeBase. Convert.ToInt64 rounds to the nearest
            // whole number, so a fraction below one half shows the icon (3.2 rounds to 3, shown)
            // and a fraction above one half hides it (3.7 rounds to 4, hidden).
            if (flashTime + 1.5f <= flasht)
            {
                flashTime = flasht;
                flashIcon.SetVisible (Convert.ToInt64 (flashTime) - flashTime <= 0 ? 
                    true : false);
            }
            #endregion 更新
        }
        #endregion
    }

    void StartUnhideAnimation () {
        // Returns while a tween is held, so repeated pushes do not stack tweens.
        if (unhideAnimation != null) return;

        UnhideAnimationGammaFactor = unhideAnimationConfig.from;
        // HOTween finds the property by this name string, so renaming UnhideAnimationGammaFactor
        // breaks the tween. Yoyo loops run from, to, from again, and AutoKill ends the tween when
        // done.
        unhideAnimation =
            Holoville.HOTween.HOTween.To(this,
                unhideAnimationConfig.duration,
                new Holoville.HOTween.TweenParms()
                    .Prop("UnhideAnimationGammaFactor", unhideAnimationConfig.to)
                    .AutoKill(true)
                    .Loops(unhideAnimationConfig.loopCount, Holoville.HOTween.LoopType.Yoyo)
                    .Ease(unhideAnimationConfig.easeType)
            );
    }

    /// <summary>
    /// Kills any held tween and resets the shader parameter to the configured from value.
    /// </summary>
    void StopUnhideAnimation () {
        if (unhideAnimation != null) {
            unhideAnimation.Kill();
            unhideAnimation = null;
        }
        UnhideAnimationGammaFactor = unhideAnimationConfig.from;
    }
}
