/// <summary>
/// List row with two layouts chosen by m_type. Type 1 shows one reward item: its icon, its name and
/// description, and, for gem items, a level tile. Any other type draws the resource header, but
/// SetRowData fills that header's text only when the type is 0. The Label fields are assigned in
/// the inspector.
/// </summary>
[System.Serializable]
public class BossRewardItem : ListItem {
    [UnityEngine.SerializeField]
    private Label itemIcon;
    [UnityEngine.SerializeField]
    private Label desc1;
    [UnityEngine.SerializeField]
    private Label desc2;
    private System.Collections.Hashtable m_data;
    private int itemID;
    private int itemNum;
    /// <summary>
    /// Selects the layout in Draw: 1 draws the item labels, anything else draws the resource
    /// labels. Init sets 1 until row data says otherwise.
    /// </summary>
    private int m_type;
    [UnityEngine.SerializeField]
    private Label reward;
    [UnityEngine.SerializeField]
    private Label money;
    [UnityEngine.SerializeField]
    private Label food;
    [UnityEngine.SerializeField]
    private Label wood;
    [UnityEngine.SerializeField]
    private Label stone;
    [UnityEngine.SerializeField]
    private Label ore;
    [UnityEngine.SerializeField]
    private Label moneyTxt;
    [UnityEngine.SerializeField]
    private Label foodTxt;
    [UnityEngine.SerializeField]
    private Label woodTxt;
    [UnityEngine.SerializeField]
    private Label stoneTxt;
    [UnityEngine.SerializeField]
    private Label oreTxt;
    [UnityEngine.SerializeField]
    private Label change;
    [UnityEngine.SerializeField]
    private Label gemsNum;
    private KBN.PveLevelInfo bossData;
    private bool theFirstTime;
    public BossRewardItem() => theFirstTime = true;
    /// <summary>
    /// Gives both icon labels a tile object and defaults to the item layout. SetRowData writes
    /// tile.name on these objects, so Init has to run before it.
    /// </summary>
    public override void Init() {
        base.Init();
        itemIcon.tile = TextureMgr.instance().ItemSpt().GetTile((string)null);
        itemIcon.useTile = true;
        gemsNum.tile = TextureMgr.instance().ItemSpt().GetTile((string)null);
        gemsNum.useTile = true;
        m_type = 1;
    }
    /// <summary>
    /// Clears both tile names and drops the tiles. Reusing the row afterwards needs Init again,
    /// because SetRowData writes itemIcon.tile.name.
    /// </summary>
    public override void OnPopOver() {
        base.OnPopOver();
        itemIcon.tile.name = null;
        itemIcon.tile = null;
        gemsNum.tile.name = null;
        gemsNum.tile = null;
    }
    /// <summary>
    /// Child labels are drawn inside a group at rect, so their own rects are relative to this row.
    /// </summary>
    public override int Draw() {
        UnityEngine.GUI.BeginGroup(rect);
        if (m_type == 1) {
            itemIcon.Draw();
            desc1.Draw();
            desc2.Draw();
            gemsNum.Draw();
        } else {
            reward.Draw();
            money.Draw();
            food.Draw();
            wood.Draw();
            stone.Draw();
            ore.Draw();
            moneyTxt.Draw();
            foodTxt.Draw();
            woodTxt.Draw();
            stoneTxt.Draw();
            oreTxt.Draw();
            change.Draw();
        }
        UnityEngine.GUI.EndGroup();
        return -1;
    }
    public override void Update() {
    }
    /// <summary>
    /// Expects a Hashtable with an integer "type". Type 1 also needs "itemID" and "itemNum", while
    /// type 0 reads everything else from the currently selected PVE level.
    /// </summary>
    public override void SetRowData(object data) {
        System.Collections.Hashtable rowData = data as System.Collections.Hashtable;
        m_type = KBN._Global.INT32(rowData["type"]);
        if (m_type == 1) {
            itemID = KBN._Global.INT32(rowData["itemID"]);
            itemNum = KBN._Global.INT32(rowData["itemNum"]);
            itemIcon.tile.name = TextureMgr.instance().LoadTileNameOfItem(itemID);
            // The boss-death flag is static and is reset right after granting. Only the first
            // type-1 row populated while it is set adds the item to MyItems; later rows only
            // display.
            if (KBN.AllianceBossController.isAllianceBossDie == true) {
                MyItems.instance().AddItem(itemID, itemNum);
                KBN.AllianceBossController.isAllianceBossDie = false;
            }
            // With itemNum 3 the text becomes "<name> X3"; a count of 1 or less shows just the
            // name.
            if (itemNum > 1) desc1.txt = KBN.Datas.getArString("itemName.i" + itemID) + " X" + itemNum; else desc1.txt = KBN.Datas.getArString("itemName.i" + itemID);
            desc2.txt = KBN.Datas.getArString("itemDesc.i" + itemID);
            // Blanks the gem tile name first, so items outside the gem range show no gem tile left
            // over from an earlier row.
            gemsNum.tile.name = string.Empty;
            // Gem IDs 42000 to 42399 derive a level from their digits. 42153: digit 3 is "5", so
            // "53" is taken, and 53 % 10 gives 3, which yields "gearstone_4". 42005: digit 3 is
            // "0", so "5" is taken, which yields "gearstone_6". Both branches end with the last
            // digit of the ID as gemLevel.
            if (itemID >= 42000 && itemID <= 42399) {
                string idText = itemID.ToString();
                idText = idText.Substring(3, 1) == "0" ? idText.Substring(4, 1) : idText.Substring(3, 2);
                int gemIndex = KBN._Global.INT32(idText);
                int gemLevel = gemIndex % 10;
                string gemTileName = "gearstone_" + (gemLevel + 1);
                // Replaces the item-sprite tile created in Init with one from the other icon
                // sprite.
                gemsNum.tile = TextureMgr.instance().ElseIconSpt().GetTile(gemTileName);
            }
        } else if (m_type == 0) {
            money.setBackground("resource_Gold_icon", TextureType.ICON);
            food.setBackground("resource_Food_icon", TextureType.ICON);
            wood.setBackground("resource_Wood_icon", TextureType.ICON);
            stone.setBackground("resource_Stone_icon", TextureType.ICON);
            ore.setBackground("resource_Ore_icon", TextureType.ICON);
            reward.txt = KBN.Datas.getArString("Campaign.LevelSubTitle1");
            change.txt = KBN.Datas.getArString("Campaign.LevelSubTitle2");
            int levelId = KBN.PveController.instance().curSelecteLevelID;
            bossData = KBN.PveController.instance().GetPveLevelInfo(levelId) as KBN.PveLevelInfo;
            // NumSimlify formats the amount, and concatenating string.Empty turns the result into
            // a string for the label.
            moneyTxt.txt = KBN._Global.NumSimlify((long)bossData.gold) + string.Empty;
            foodTxt.txt = KBN._Global.NumSimlify((long)bossData.food) + string.Empty;
            woodTxt.txt = KBN._Global.NumSimlify((long)bossData.wood) + string.Empty;
            stoneTxt.txt = KBN._Global.NumSimlify((long)bossData.stone) + string.Empty;
            oreTxt.txt = KBN._Global.NumSimlify((long)bossData.ore) + string.Empty;
        }
    }
    /// <summary>
    /// Only header rows react. The base amounts are re-read and scaled by factor, and the cast to
    /// long truncates the result. For example, gold 1001 with factor 0.5 gives 500.5, which shows
    /// as 500.
    /// </summary>
    public override void RefreshData(float factor) {
        if (m_type != 0) return;
        int levelId = KBN.PveController.instance().curSelecteLevelID;
        bossData = KBN.PveController.instance().GetPveLevelInfo(levelId) as KBN.PveLevelInfo;
        moneyTxt.txt = KBN._Global.NumSimlify((long)(bossData.gold * factor)) + string.Empty;
        foodTxt.txt = KBN._Global.NumSimlify((long)(bossData.food * factor)) + string.Empty;
        woodTxt.txt = KBN._Global.NumSimlify((long)(bossData.wood * factor)) + string.Empty;
        stoneTxt.txt = KBN._Global.NumSimlify((long)(bossData.stone * factor)) + string.Empty;
        oreTxt.txt = KBN._Global.NumSimlify((long)(bossData.ore * factor)) + string.Empty;
    }
    /// <summary>
    /// The values mirror m_type (0 is the header, 1 is the item row), although the methods above
    /// compare against literal ints.
    /// </summary>
    [System.Serializable]
    public enum Type : int {
        TYPE_HEAD = 0,
        TYPE_CHANCE_TO_FIND_ITEM = 1,
    }
}
/// <summary>
/// List row showing one troop type's name and count above a divider line.
/// </summary>
[System.Serializable]
public class BossTroopItem : ListItem {
    [UnityEngine.SerializeField]
    private SimpleLabel troopName;
    [UnityEngine.SerializeField]
    private SimpleLabel troopNum;
    [UnityEngine.SerializeField]
    private SimpleLabel line;
    public BossTroopItem() {
    }
    public override void Init() {
        base.Init();
        // Loads the divider texture only when none is set, so calling Init again keeps the
        // existing background.
        if (line.mystyle.normal.background == null) line.mystyle.normal.background = TextureMgr.instance().LoadTexture("between line_list_small", TextureType.DECORATION);
    }
    public override void OnPopOver() => base.OnPopOver();
    public override int Draw() {
        UnityEngine.GUI.BeginGroup(rect);
        troopName.Draw();
        troopNum.Draw();
        line.Draw();
        UnityEngine.GUI.EndGroup();
        return -1;
    }
    public override void Update() {
    }
    public override void SetRowData(object data) {
        // data must be a BossTroopInfo. The localisation key is built from the troop ID, so
        // troopID 5 looks up "unitName.u5".
        KBN.BossTroopInfo troopInfo = data as KBN.BossTroopInfo;
        troopName.txt = KBN.Datas.getArString("unitName." + "u" + troopInfo.troopID);
        troopNum.txt = troopInfo.troopAmount + string.Empty;
    }
}
/// <summary>
/// Foldable chat panel. Clicking the head toggles folding to the left, and an arrow shows the fold
/// state. The detail button opens a touch keyboard, and Draw polls KBHook so the typed text reaches
/// onInputFunction once input is done.
/// </summary>
[System.Serializable]
public class ChatBalloon : FoldablePanel {
    [UnityEngine.SerializeField]
    private Label balloon;
    [UnityEngine.SerializeField]
    private Button buttonDetail;
    [UnityEngine.SerializeField]
    private Button head;
    [UnityEngine.SerializeField]
    private Label headImage;
    [UnityEngine.SerializeField]
    private Label arrow;
    [UnityEngine.SerializeField]
    private Label headMask;
    [UnityEngine.SerializeField]
    private SwitchTips textLabel;
    /// <summary>
    /// Draw cuts the text of an active keyboard down to this many characters.
    /// </summary>
    [UnityEngine.SerializeField]
    private int maxLength;
    private UnityEngine.Texture leftArrow;
    private UnityEngine.Texture rightArrow;
    /// <summary>
    /// Head clicks are ignored while this is true; the folded and unfolded handlers reset it to
    /// false.
    /// </summary>
    private bool buttonForbiden;
    /// <summary>
    /// Holds the open keyboard session. It is also registered with KBHook and set to null once
    /// input finishes or the panel pops over.
    /// </summary>
    private UnityEngine.TouchScreenKeyboard keyboard;
    private System.Action<string> onInputFunction;
    public ChatBalloon() {
    }
    public override void setOnInputFunction(System.Action<string> _onInputFunction) => onInputFunction = _onInputFunction;
    public override void Init() {
        base.Init();
        textLabel.Init();
        head.OnClick = new System.Action(OnHeadClick);
        buttonDetail.OnClick = new System.Action(OnDetailBtnClick);
        rightArrow = TextureMgr.instance().LoadTexture("quest_Arrow1", TextureType.DECORATION);
        leftArrow = TextureMgr.instance().LoadTexture("quest_Arrow2", TextureType.DECORATION);
        // The initial arrow matches the fold status: the right arrow when folded, the left arrow
        // otherwise.
        arrow.mystyle.normal.background = (UnityEngine.Texture2D)(status == FoldablePanel.Status.Folded ? rightArrow : leftArrow);
        KBHook.getInstance();
        headMask.SetVisible(false);
    }
    public override void ShowDetailBtn(bool isShow) => buttonDetail.SetVisible(isShow);
    public override string txt {
        get => textLabel == null ? null : textLabel.txt;
        set {
            if (textLabel != null) textLabel.txt = value;
        }
    }
    /// <summary>
    /// Accepts any value. A non-string is coerced to a string avatar name, which AvatarMgr maps to
    /// a texture name, and that name looks up a tile in the other icon sprite.
    /// </summary>
    public override object HeadTile {
        set {
            headImage.useTile = true;
            if (headImage != null) {
                TileSprite iconSprite = TextureMgr.instance().ElseIconSpt();
                AvatarMgr avatarMgr = AvatarMgr.instance();
                string avatarName = value is string ? (string)value : (string)Boo.Lang.Runtime.RuntimeServices.Coerce(value, typeof(string));
                headImage.tile = iconSprite.GetTile(avatarMgr.GetAvatarTextureName(avatarName));
            }
        }
    }
    public override void Update() => base.Update();
    public override int Draw() {
        // A disabled panel still paints but returns before handling any non-repaint event, so it
        // takes no input.
        if (UnityEngine.Event.current.type != UnityEngine.EventType.Repaint && disabled) return 0;
        base.Draw();
        UnityEngine.GUI.BeginGroup(rect);
        head.Draw();
        headImage.Draw();
        headMask.Draw();
        arrow.Draw();
        UnityEngine.GUI.EndGroup();
        // Polled on every Draw. When a keyboard is open and the hook reports done, the text is
        // delivered and the keyboard cleared.
        bool keyboardDone = KBHook.getInstance().isKeyBoardDone();
        if (keyboard != null) {
            if (keyboardDone) OnKeyboardDone(keyboard.text);
        }
        // This runs after the done check. With maxLength 10, a 14-character entry is cut to its
        // first 10 characters while the keyboard is still active.
        if (keyboard != null && keyboard.active && keyboard.text.Length > maxLength) keyboard.text = keyboard.text.Substring(0, maxLength);
        return 0;
    }
    private void OnHeadClick() {
        if (buttonForbiden) return;
        Toggle(FoldablePanel.FoldingDirection.Left);
    }
    /// <summary>
    /// The arrow is hidden while the fold animation runs; the completion handlers show it again.
    /// </summary>
    protected override void OnFold() {
        base.OnFold();
        arrow.SetVisible(false);
    }
    protected override void OnUnfold() {
        base.OnUnfold();
        arrow.SetVisible(false);
    }
    /// <summary>
    /// Once fully folded, the right arrow points the way the panel can open.
    /// </summary>
    protected override void OnFolded() {
        base.OnFolded();
        arrow.SetVisible(true);
        arrow.mystyle.normal.background = (UnityEngine.Texture2D)rightArrow;
        buttonForbiden = false;
    }
    protected override void OnUnfolded() {
        base.OnUnfolded();
        arrow.SetVisible(true);
        arrow.mystyle.normal.background = (UnityEngine.Texture2D)leftArrow;
        buttonForbiden = false;
    }
    private void OnBallonClick() {
    }
    /// <summary>
    /// Passes the text to the callback, then drops both the local and the hook's reference, so the
    /// next Draw does not deliver it again.
    /// </summary>
    private void OnKeyboardDone(string _text) {
        if (onInputFunction != null) onInputFunction(_text);
        keyboard = null;
        KBHook.getInstance().setKeyBoard(null);
    }
    /// <summary>
    /// With no active keyboard, this opens one prefilled with the current text, with autocorrection
    /// on and multiline off, and registers it with KBHook. A second click while it is active only
    /// empties its text.
    /// </summary>
    private void OnDetailBtnClick() {
        UnityEngine.TouchScreenKeyboardType keyboardType = UnityEngine.TouchScreenKeyboardType.Default;
        if (keyboard == null || !keyboard.active) {
            UnityEngine.TouchScreenKeyboard.hideInput = false;
            if (keyboardType == UnityEngine.TouchScreenKeyboardType.NumberPad) keyboardType = UnityEngine.TouchScreenKeyboardType.NumbersAndPunctuation;
            keyboard = UnityEngine.TouchScreenKeyboard.Open(txt, keyboardType, true, false);
            KBHook.getInstance().setKeyBoard(keyboard);
        } else keyboard.text = string.Empty;
        if (UnityEngine.Application.platform == UnityEngine.RuntimePlatform.Android) {
            UnityEngine.TouchScreenKeyboard.hideInput = false;
            UnityEngine.Debug.Log("taylor android inner click hide input = true");
        }
    }
    /// <summary>
    /// Unregisters the keyboard from the hook and deactivates it if input was not finished, so no
    /// text is delivered after the panel leaves.
    /// </summary>
    public override void OnPopOver() {
        KBHook.getInstance().setKeyBoard(null);
        if (keyboard != null && !keyboard.done) keyboard.active = false;
        keyboard = null;
    }
    /// <summary>
    /// Maps the player's alliance officer type to an overlay icon: 1 is chief, 2 is deputy chief,
    /// and 3 to 5 are officer. Any other value hides the mask.
    /// </summary>
    private void setIconForAlliance() {
        int officerType = Alliance.getInstance().MyOfficerType();
        if (officerType == 1) {
            headMask.SetVisible(true);
            headMask.mystyle.normal.background = TextureMgr.instance().LoadTexture("icon_chief", TextureType.ICON);
        } else if (officerType == 2) {
            headMask.SetVisible(true);
            headMask.mystyle.normal.background = TextureMgr.instance().LoadTexture("icon_deputy_chief", TextureType.ICON);
        } else if (officerType == 3 || officerType == 4 || officerType == 5) {
            headMask.SetVisible(true);
            headMask.mystyle.normal.background = TextureMgr.instance().LoadTexture("icon_officer", TextureType.ICON);
        } else {
            headMask.SetVisible(false);
        }
    }
    public override void SetMaxLength(int _maxLength) => maxLength = _maxLength;
}
/// <summary>
/// Round button built from parts: a background button, a top icon that can shake, a bottom caption
/// with a blow-up effect, a rising tip animation and a notice icon. Update must run each frame to
/// advance the shake and the caption animation.
/// </summary>
[System.Serializable]
public class CircleButtonItem : UnityEngine.MonoBehaviour {
    public UnityEngine.Rect rect;
    [UnityEngine.SerializeField]
    private Button backImage;
    [UnityEngine.SerializeField]
    private BlowUpLabel bottomDesc;
    [UnityEngine.SerializeField]
    private SimpleLabel infoIcon;
    [UnityEngine.SerializeField]
    private SimpleLabel iconTop;
    [UnityEngine.SerializeField]
    private Shake shake;
    [UnityEngine.SerializeField]
    private RiseTips tipsAni;
    [UnityEngine.SerializeField]
    private Label textBack;
    private string endTips;
    public CircleButtonItem() {
    }
    /// <summary>
    /// Forwards to the background button; reads as null when no button is assigned.
    /// </summary>
    public virtual System.MulticastDelegate OnClick {
        get => backImage == null ? null : backImage.OnClick;
        set {
            if (backImage != null) backImage.OnClick = value;
        }
    }
    public virtual string txt {
        get => bottomDesc == null ? null : bottomDesc.txt;
        set {
            if (bottomDesc != null) bottomDesc.txt = value;
        }
    }
    /// <summary>
    /// Image and tile both drive iconTop and flip useTile, so whichever was assigned last decides
    /// what is drawn.
    /// </summary>
    public virtual UnityEngine.Texture2D Image {
        get => iconTop == null ? null : iconTop.mystyle.normal.background;
        set {
            if (iconTop != null) {
                iconTop.useTile = false;
                iconTop.mystyle.normal.background = value;
            }
        }
    }
    public virtual Tile tile {
        get => iconTop == null ? null : iconTop.tile;
        set {
            if (iconTop != null) {
                iconTop.useTile = true;
                iconTop.tile = value;
            }
        }
    }
    /// <summary>
    /// Loads the notice texture only if none is set; EndNotice removes it again.
    /// </summary>
    public virtual void BeginNotice() {
        if (infoIcon.mystyle.normal.background == null) infoIcon.mystyle.normal.background = TextureMgr.instance().LoadTexture("RoundTower_icon2", TextureType.DECORATION);
    }
    public virtual void EndNotice() => infoIcon.mystyle.normal.background = null;
    /// <summary>
    /// Parts are drawn back to front inside a group at rect. Only the top icon sits between the
    /// shake matrix calls, so only it moves.
    /// </summary>
    public virtual void Draw() {
        UnityEngine.GUI.BeginGroup(rect);
        if (backImage != null) backImage.Draw();
        shake.ShakeMatrixBegin();
        if (iconTop != null) iconTop.Draw();
        shake.ShakeMatrixEnd();
        if (textBack != null) textBack.Draw();
        if (bottomDesc != null) bottomDesc.Draw();
        if (tipsAni != null) tipsAni.Draw();
        if (infoIcon != null) infoIcon.Draw();
        UnityEngine.GUI.EndGroup();
    }
    /// <summary>
    /// Requires backImage and shake to be assigned; the tip and caption parts are optional here.
    /// BlowUpTips is registered to run after the rising tip pauses.
    /// </summary>
    public virtual void Init() {
        backImage.mystyle.normal.background = TextureMgr.instance().LoadTexture("button-pve-bg", TextureType.DECORATION);
        backImage.mystyle.active.background = TextureMgr.instance().LoadTexture("button-pve-bg", TextureType.DECORATION);
        shake.Init(new System.Action(OnShakeEnd));
        if (tipsAni != null) {
            tipsAni.Init();
            tipsAni.SetAfterPauseFunction(new System.Action(BlowUpTips));
        }
        if (bottomDesc != null) {
            bottomDesc.Init();
            bottomDesc.DefaultShow();
        }
    }
    private void OnShakeEnd() {
    }
    public virtual void BeginShake() => shake.Begin();
    public virtual void Update() {
        shake.Update();
        if (bottomDesc != null) bottomDesc.Update();
    }
    /// <summary>
    /// Shows _bottomStr at once and starts the rising tip with _aniStr. When the tip pauses,
    /// BlowUpTips swaps the caption to _endStr and starts its blow-up. Unlike Draw, this needs
    /// bottomDesc and tipsAni to be assigned.
    /// </summary>
    public virtual void PlayTipsAni(string _bottomStr, string _aniStr, string _endStr) {
        bottomDesc.DefaultShow();
        bottomDesc.txt = _bottomStr;
        tipsAni.txt = _aniStr;
        endTips = _endStr;
        tipsAni.Begin();
    }
    private void BlowUpTips() {
        bottomDesc.txt = endTips;
        bottomDesc.Begin();
    }
}
