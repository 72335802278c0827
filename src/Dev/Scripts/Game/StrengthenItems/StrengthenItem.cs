/*
 * One slot in the strengthen list that shows a hammer item with its owned count or its gem cost,
 * an optional level badge and a flashing highlight. Its row data is an array of hammer id, needed
 * material id, needed material count, gem cost, an optional max-rate flag and an optional level.
 * Assigning Data fills these in and computes the cost through UpdateItemDatas, which writes the
 * material and cost back into the same array for the Get methods to read. Each Draw recalculates
 * the slot's screen rect for drag hit-testing and calls the callback that the gesture manager set.
 */
using System;
using UnityEngine;

[Serializable]
public class StrengthenItem : ListItem, ITouchable
{
    /// <summary>
    /// InitItemBackground runs before InitHilight because the highlight copies the background
    /// button's size; hammerId -1 marks an empty slot until Data is assigned.
    /// </summary>
    public override void Init()
    {
        InitItemBackground();
        InitHilight();
        RegisterGesture();
        hammerId = -1;
        isCanUse = true;
    }

    void InitItemBackground()
    {
        // The background fills the whole slot, with coordinates relative to the group that Draw
        // opens at rect.
        itemBackgroundBtn.rect.x = itemBackgroundBtn.rect.y = 0;
        itemBackgroundBtn.rect.width = rect.width;
        itemBackgroundBtn.rect.height = rect.height;
        var open = "Equipment_bg";
        var close = "Equipment_bg2";
        itemBackgroundBtn.mystyle.normal.background = TextureMgr.instance().LoadTexture(open, TextureType.BUTTON);
        itemBackgroundBtn.mystyle.active.background = TextureMgr.instance().LoadTexture(close, TextureType.BUTTON);

        var OffsetYVal = 5;
        levelLabel.mystyle.normal.background = TextureMgr.instance().LoadTexture("Hammer_level", TextureType.DECORATION);
        var contentOffset = levelLabel.mystyle.contentOffset;
        contentOffset.y = OffsetYVal;
        levelLabel.mystyle.contentOffset = contentOffset;
        levelLabel.rect.width = 38;
        levelLabel.rect.height = 48;
        // Places the 38x48 badge 8 pixels in from the slot's right edge; for a 120-wide slot x is
        // 120 - 38 - 8 = 74.
        levelLabel.rect.x = rect.width - levelLabel.rect.width - 8;
        levelLabel.rect.y = 2;
    }

    public override int Draw()
    {
        if (false == visible)
            return 0;
        // The screen rect has to be refreshed during the GUI pass before the gesture callback
        // runs, because GetAbsoluteRect returns that cached value.
        prot_calcScreenRect();
        Local2ScreenRect();
        UpdateGestures();

        GUI.BeginGroup(rect);
        itemBackgroundBtn.Draw();
        DrawHilight();
        itemIcon.Draw();
        itemCnt.Draw();
        itemGems.Draw();

        // The level badge appears only for a filled slot whose data carries a level above zero.
        if (ItemLevel() > 0 && hammerId != -1)
            levelLabel.Draw();

        GUI.EndGroup();
        return 0;
    }

    public override void Update()
    {
        base.Update();
        UpdateHilight();
    }

    public override void OnClear()
    {
        base.OnClear();
        UnregisterGesture();
    }

    #region - ITouchable -

    void RegisterGesture()
    {
        GestureManager.Instance().RegistTouchable(this);
    }

    void UnregisterGesture()
    {
        GestureManager.Instance().RemoveTouchable(this);
    }

    /// <summary>
    /// Opening a group at rect and converting its origin gives the slot's top-left in screen space,
    /// with any enclosing GUI groups included; this is only valid inside OnGUI.
    /// </summary>
    void Local2ScreenRect()
    {
        GUI.BeginGroup(rect);
        var rctPos = GUIUtility.GUIToScreenPoint(new Vector2(0, 0));
        GUI.EndGroup();
        screenAbsoluteRect.x = rctPos.x;
        screenAbsoluteRect.y = rctPos.y;
        screenAbsoluteRect.width = rect.width;
        screenAbsoluteRect.height = rect.height;
    }

    /// <summary>
    /// The conversion is done inside a group opened at the current rect, and the resulting point
    /// becomes the new rect position.
    /// </summary>
    public override void Screen2LocalPos(Vector2 screenPos)
    {
        GUI.BeginGroup(rect);
        var LocalPos = GUIUtility.ScreenToGUIPoint(screenPos);
        GUI.EndGroup();
        KBN._Global.Log("Screen: " + screenPos + " GUI: " + LocalPos);
        rect.x = LocalPos.x;
        rect.y = LocalPos.y;
    }

    public override Rect GetAbsoluteRect()
    {
        return screenAbsoluteRect;
    }

    public override string GetName()
    {
        return string.Empty;
    }

    public override bool IsVisible()
    {
        return visible;
    }

    /// <summary>
    /// Fixed draw-order value reported to the gesture manager for every strengthen slot.
    /// </summary>
    public override int GetZOrder()
    {
        return 10;
    }

    public override void SetTouchableActiveFunction(Action<ITouchable> activated)
    {
        touchableActivated = activated;
    }

    void UpdateGestures()
    {
        if (touchableActivated != null)
        {
            touchableActivated(this);
        }
    }

    #endregion

    #region - ListItem -

    public override void SetRowData(object obj)
    {
        Data = (UnityScript.Lang.Array)obj;
    }

    /// <summary>
    /// The array's indices are fixed: 0 hammer id, 1 material id, 2 material count, 3 gem cost, 4
    /// max-rate flag, 5 level; indices 4 and 5 are optional.
    /// </summary>
    public new UnityScript.Lang.Array Data
    {
        get { return dataArray; }

        set
        {
            dataArray = value as UnityScript.Lang.Array;
            hammerId = KBN._Global.INT32(dataArray[0]);
            var needItemId = KBN._Global.INT32(dataArray[1]);
            var needItemCnt = KBN._Global.INT32(dataArray[2]);

            var level = ItemLevel();
            // The badge text is set only when the level is positive; otherwise it keeps whatever
            // text it had before.
            if (level > 0)
                levelLabel.txt = level.ToString();

            // A hammer id of -1 is an empty slot: its visuals are cleared instead of computing a
            // cost.
            if (-1 == hammerId)
                NullStrengthenItemData();
            else
                UpdateItemDatas(hammerId, needItemId, needItemCnt);
        }
    }

    public override void OnlyShowHammer()
    {
        itemIcon.SetVisible(true);
        itemBackgroundBtn.SetVisible(false);
        itemCnt.SetVisible(false);
        itemGems.SetVisible(false);
        levelLabel.SetVisible(false);
    }

    public override int GetHammerId()
    {
        return KBN._Global.INT32(dataArray[0]);
    }

    public override int GetNeedItemId()
    {
        return KBN._Global.INT32(dataArray[1]);
    }

    public override int GetNeedItemCount()
    {
        return KBN._Global.INT32(dataArray[2]);
    }

    public override int GetCostGems()
    {
        return KBN._Global.INT32(dataArray[3]);
    }

    public override bool IsMaxLevelUpRate()
    {
        // The flag at index 4 is compared with 1 through Boo's runtime equality, so a boxed
        // numeric 1 also matches; arrays shorter than five entries count as not maxed.
        return -1 != hammerId && 5 <= dataArray.length && Boo.Lang.Runtime.RuntimeServices.EqualityOperator(1, dataArray[4]);
    }

    public override int ItemLevel()
    {
        // Returns -1 when the array has fewer than six entries, which the badge logic treats as
        // having no level.
        return dataArray.length >= 6 ? KBN._Global.INT32(dataArray[5]) : -1;
    }

    public override bool IsCanUse()
    {
        return isCanUse;
    }

    /// <summary>
    /// Overload for refreshing material needs on the current hammer; it does nothing on an empty
    /// slot.
    /// </summary>
    public override void UpdateItemDatas(int needItemId, int needItemCnt)
    {
        if (-1 != hammerId)
            UpdateItemDatas(hammerId, needItemId, needItemCnt);
    }

    public override void UpdateItemDatas(int itemId, int needItemId, int needItemCnt)
    {
        var open = "Equipment_bg2";
        itemBackgroundBtn.mystyle.active.background = TextureMgr.instance().LoadTexture(open, TextureType.BUTTON);
        // A maxed slot shows the icon of item 5121 instead of the hammer's own icon.
        if (IsMaxLevelUpRate())
            GearSysHelpUtils.SetMyItemIcon(itemIcon, 5121);
        else
            GearSysHelpUtils.SetMyItemIcon(itemIcon, itemId);

        var itemDatas = Datas.instance().itemlist();
        var itemGemsVal = 0;
        var needItemGemsVal = 0;
        var bNeedItem = 0;
        var hammerCnt = (int)MyItems.instance().countForItem(itemId);
        var needItemCnt2 = 0;
        if (-1 != needItemId)
            needItemCnt2 = (int)MyItems.instance().countForItem(needItemId);
        isCanUse = true;

        var tmpItemData = itemDatas["i" + itemId];

        // For hammers sold in the shop, missing hammers or missing material both switch the slot
        // to gem pricing. Otherwise having no hammer makes the slot unusable, and gem pricing
        // applies only when a real material id (not -1 or 0) is short.
        if (Shop.instance().IsInShopList(itemId))
        {
            if ((needItemCnt2 < needItemCnt) || (hammerCnt <= 0))
                bNeedItem = 1;
        }
        else
        {
            if (hammerCnt <= 0)
                isCanUse = false;
            else if ((needItemCnt2 < needItemCnt) && (-1 != needItemId) && (needItemId != 0))
                bNeedItem = 1;
        }

        if (1 == bNeedItem)
        {
            // The hammer price is the shop price times UseToolsRate, rounded half up by adding 0.5
            // before truncating.
            if (hammerCnt <= 0)
            {
                float price = Shop.instance().getCurPriceOfItem(KBN._Global.INT32(tmpItemData["category"]), itemId);
                price *= GearSysHelpUtils.UseToolsRate;
                itemGemsVal = (int) (price + 0.5f);
            }

            if (needItemCnt2 < needItemCnt)
            {
                // Only the shortfall is charged. With 1 owned of 4 needed at price 10 and a rate
                // of 0.75, the charge is 3*10*0.75 = 22.5, which becomes 23.
                float needItemPrice = (needItemCnt-needItemCnt2)* KBN._Global.INT32(itemDatas["i" + needItemId]["price"]);
                needItemPrice *= GearSysHelpUtils.UseItemRate;
                needItemGemsVal = (int)(needItemPrice + 0.5f);
            }

            itemGemsVal += needItemGemsVal;
        }

        // With a positive cost the gem icon sits at itemGemsMinX and the number 2 pixels to its
        // right; otherwise the owned hammer count is shown as "x3", also when the slot is unusable
        // with no hammers ("x0").
        if((1 == bNeedItem) && (itemGemsVal > 0))
        {
            itemCnt.SetVisible(true);
            itemCnt.txt = itemGemsVal.ToString();

            itemGems.SetVisible(true);
            itemGems.txt = string.Empty;

            var itemCntWidth = KBN._Global.GUICalcWidth(itemCnt.mystyle, itemCnt.txt);
            itemGems.rect.x = itemGemsMinX;
            itemCnt.rect.x = itemGems.rect.x + itemGems.rect.width + 2;

            GearSysHelpUtils.SetLabelTexture(itemGems, "resource_icon_gems", TextureType.ICON);
        }
        else
        {
            itemCnt.SetVisible(true);
            var haveCntStrFmt = "x{0}";
            itemCnt.txt = string.Format(haveCntStrFmt, hammerCnt);
            itemCnt.rect.x = itemCntMinX;

            itemGems.SetVisible(false);
        }

        // The write-back keeps GetNeedItemId, GetNeedItemCount and GetCostGems in step with the
        // last calculation; the cost is 0 whenever nothing needs to be bought.
        dataArray[1] = needItemId;
        dataArray[2] = needItemCnt;
        dataArray[3] = itemGemsVal;
    }

    public override void SetOnClickDelegate(Boo.Lang.ICallable del)
    {
        // Only filled slots get a click handler, and it passes the slot itself to the Boo callable
        // wrapped in a one-element argument array.
        if (-1 != this.hammerId)
        {
            itemBackgroundBtn.clickParam = this;
            itemBackgroundBtn.OnClick = new Action<object>(delegate(object param) { del.Call(new object[] { param }); });
        }
    }

    void NullStrengthenItemData()
    {
        // Removes the pressed-state texture and the icon so an empty slot shows only the plain
        // background.
        itemBackgroundBtn.mystyle.active.background = null;
        GearSysHelpUtils.SetLabelTexture(itemIcon, null);
        itemCnt.SetVisible(false);
        itemGems.SetVisible(false);
    }

    void InitHilight()
    {
        if (null == hilight)
            return;
        hilight.Init();
        // The highlight frame matches the background button, or the slot rect when there is no
        // button, and uses 10-pixel borders so the texture stretches as a frame.
        if (null != itemBackgroundBtn)
            hilight.rect = new Rect(0, 0, itemBackgroundBtn.rect.width, itemBackgroundBtn.rect.height);
        else
            hilight.rect = new Rect(0, 0, this.rect.width, this.rect.height);
        GearManager.Instance().SetImageNull(hilight);
        hilight.mystyle.normal.background = TextureMgr.instance().LoadTexture("kuang1", TextureType.DECORATION);
        hilight.mystyle.border.left = 10;
        hilight.mystyle.border.right = 10;
        hilight.mystyle.border.top = 10;
        hilight.mystyle.border.bottom = 10;
        // The highlight starts hidden; Hilighten shows it and starts its animation.
        Darken();
        hilight.Screenplay.OnPlayFinish = OnFlashFinish;
        hilight.From = 1;
        hilight.To = 1;
        hilight.Times = 0;
    }

    private void OnFlashFinish(IScreenplay screenplay) { }

    void DrawHilight()
    {
        if (null == hilight)
            return;
        hilight.Draw();
    }

    void UpdateHilight()
    {
        if (null == hilight)
            return;
        hilight.Update();
    }

    public override void Hilighten()
    {
        if (null == hilight)
            return;
        hilight.SetVisible(true);
        hilight.Begin();
    }

    public override void Darken()
    {
        if (null == hilight)
            return;
        hilight.SetVisible(false);
    }
    #endregion

    public Button itemBackgroundBtn;
    public Label itemIcon;
    public Label itemCnt;
    public Label itemGems;
    public FlashLabel hilight;

    /// <summary>
    /// Serialized so the badge layout can be set in the inspector even though the field is private.
    /// </summary>
    [SerializeField]
    private Label levelLabel;

    private UnityScript.Lang.Array dataArray;
    private int hammerId;
    private bool isCanUse;
    private Action<ITouchable> touchableActivated;
    /// <summary>
    /// Updated by every Draw call; before the first Draw it is an empty rect.
    /// </summary>
    private Rect screenAbsoluteRect;

    /// <summary>
    /// X positions from the inspector for the gem icon and for the plain count label.
    /// </summary>
    [SerializeField]
    private float itemGemsMinX;
    [SerializeField]
    private float itemCntMinX;
}
