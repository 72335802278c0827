/*
 * Shows one knight's gear panel: avatar, name, level, attack, life, troop limit, an experience bar
 * and six equipment slots, plus a popup tip for a tapped piece of equipment. Assigning Data,
 * either directly through SetUIData or through SetRowData with a knight id, fills the labels with
 * SetKnightInfo and the slots with SetEquipItems. Init must run before Draw or Update, because it
 * creates the tip wrapper and binds the slot and button callbacks. The click handlers and Update
 * share a set of tip flags and timers that decide when a touch may close the open tip and when a
 * slot click only dismisses it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Boo.Lang.Runtime;
using KBN;

[Serializable]
public class GearKnightInfoMenu : GeneralReincarnationInfo, ITouchable, GestureReceiver
{
    /// <summary>
    /// Together with prefabEquipItem1–5 this forms six slots; it gets list index 5 (EquipMaxCnt)
    /// while the others get 0–4, and its arm comes from GetKnightArmByIndex slot 0.
    /// </summary>
    public KnightInfoEquipItem prefabEquipItem;
    public KnightInfoEquipItem prefabEquipItem1;
    public KnightInfoEquipItem prefabEquipItem2;
    public KnightInfoEquipItem prefabEquipItem3;
    public KnightInfoEquipItem prefabEquipItem4;
    public KnightInfoEquipItem prefabEquipItem5;

    public ScrollView scrollView;
    public Label knightBackground;
    public Label underLineLabel;
    public Label knightAvatar;
    public Label knightName;
    public Label knightPropLevel;
    public Label knightPropAttack;
    public Label knightPropLife;
    public Label knightPropTroopLimit;

    public ProgressBar knightExpProgress;
    public Label knightExpLabel;
    public Button gotoExpBtn;
    /// <summary>
    /// Must hold at least two labels before a knight is assigned, since SetKnightVolatiteProps
    /// writes entries 0 and 1 directly; Init hides all of them.
    /// </summary>
    public Label[] knightPropExtras;

    private readonly int PropMaxExtraCnt = 2;
    /// <summary>
    /// Used here only as the list index given to prefabEquipItem, which places it after the slots
    /// numbered 0–4.
    /// </summary>
    private readonly int EquipMaxCnt = 5;
    /// <summary>
    /// Backing store for Data; holds the Knight last assigned, or null.
    /// </summary>
    private object data;

    /// <summary>
    /// Set by the gesture system and invoked with this panel on every Draw through UpdateGestures.
    /// </summary>
    private Action<ITouchable> touchableActivated;
    private Action<GestureReceiver> receiverActivated;
    /// <summary>
    /// Screen-space copy of rect, refreshed each Draw by Local2ScreenRect and returned by
    /// GetAbsoluteRect.
    /// </summary>
    private Rect screenAbsoluteRect;
    
    [HideInInspector]
    public Boo.Lang.ICallable OnLongPressedDelegate;
    [HideInInspector]
    public Boo.Lang.ICallable OnLongPressReleasedDelegate;
    public GearInformationTip tip;
    /// <summary>
    /// Wraps the public tip and is created only in InitTip, so it is null until Init runs; every
    /// use checks for null.
    /// </summary>
    private GearArmTip gearTip;

    /// <summary>
    /// Set when a touch closes the tip; while true, Update counts tipShowTimeCounter up to 0.6
    /// seconds and then clears lastIsTipShow.
    /// </summary>
    private bool isCanTimeCounter = false;
    private float tipShowTimeCounter = 0;
    /// <summary>
    /// Seconds since the tip opened; a touch closes the tip only after 0.55 seconds, so a touch
    /// arriving right after opening does not close it at once.
    /// </summary>
    private float tipCanHideCounter = 0;
    /// <summary>
    /// True from SelectEquipItem until the 0.6 second countdown ends or an icon click consumes it;
    /// while true, slot clicks only dismiss instead of acting.
    /// </summary>
    private bool lastIsTipShow = false;
    private KnightInfoEquipItem selectItem;

    public override void Init()
    {
        base.Init();

        knightExpProgress.Init();
        // Placeholder ratio until SetKnightInfo sets the real experience fraction.
        knightExpProgress.SetCurValue(0.5f);

        InitBackground();
        InitEquipItems();
        InitTip();
        RegisterGUIEvents();
        LocalizeWords();
        InitVariables();

        // The extra property labels start hidden; nothing shown here makes them visible again.
        ShowKnightVolatiteProps(false);
    }

    private void InitVariables()
    {
        isCanTimeCounter = false;
        tipShowTimeCounter = 0;
        lastIsTipShow = false;
        selectItem = null;
    }

    private void InitBackground()
    {
        GearSysHelpUtils.SetLabelTexture(knightBackground, "Brown_Gradients", TextureType.DECORATION);
    }

    private void InitEquipItems()
    {
        scrollView.Init();
        scrollView.IntervalSize = -10;

        prefabEquipItem.SetIndexInList(EquipMaxCnt);
        prefabEquipItem1.SetIndexInList(0);
        prefabEquipItem2.SetIndexInList(1);
        prefabEquipItem3.SetIndexInList(2);
        prefabEquipItem4.SetIndexInList(3);
        prefabEquipItem5.SetIndexInList(4);

        // All six slots share one handler, which receives the clicked slot as its parameter and
        // tells slots apart by that object.
        prefabEquipItem.SetClickItemIcon(new CallableAction(OnClickEquipItem));
        prefabEquipItem1.SetClickItemIcon(new CallableAction(OnClickEquipItem));
        prefabEquipItem2.SetClickItemIcon(new CallableAction(OnClickEquipItem));
        prefabEquipItem3.SetClickItemIcon(new CallableAction(OnClickEquipItem));
        prefabEquipItem4.SetClickItemIcon(new CallableAction(OnClickEquipItem));
        prefabEquipItem5.SetClickItemIcon(new CallableAction(OnClickEquipItem));

        prefabEquipItem.SetOnClickBGBtn(new CallableAction(OnClickEquipItemBGBtn));
        prefabEquipItem1.SetOnClickBGBtn(new CallableAction(OnClickEquipItemBGBtn));
        prefabEquipItem2.SetOnClickBGBtn(new CallableAction(OnClickEquipItemBGBtn));
        prefabEquipItem3.SetOnClickBGBtn(new CallableAction(OnClickEquipItemBGBtn));
        prefabEquipItem4.SetOnClickBGBtn(new CallableAction(OnClickEquipItemBGBtn));
        prefabEquipItem5.SetOnClickBGBtn(new CallableAction(OnClickEquipItemBGBtn));
    }

    /// <summary>
    /// Turns on comparison in the shared tip, though SelectEquipItem switches comparison off on the
    /// wrapper each time it shows an arm.
    /// </summary>
    public virtual void OnSelect()
    {
        tip.CompareRequire = true;
    }

    private void InitTip()
    {
        gearTip = new GearArmTip();
        gearTip.tip = this.tip;
        gearTip.Init();
    }

    private void LocalizeWords()
    {
        gotoExpBtn.txt = Datas.getArString("Common.PlusExp_button");
    }

    private void RegisterGUIEvents()
    {
        gotoExpBtn.OnClick = new Action(OnClickGotoExpBtn);
    }

    public virtual void RegisterGesture()
    {

    }

    private void UnregisterGesture()
    {
    }

    /// <summary>
    /// Computes the screen rect and fires the gesture callbacks before opening the group, then
    /// draws children in order, so the tip is painted above the labels and below prot_drawItems; it
    /// always returns 0.
    /// </summary>
    public override int Draw()
    {
        if (this == null)
            return 0;

        prot_calcScreenRect();
        // Must run outside the group below, because it opens and closes its own group on rect to
        // read the screen position.
        Local2ScreenRect();
        UpdateGestures();

        GUI.BeginGroup(rect);

        scrollView.Draw();
        knightBackground.Draw();
        underLineLabel.Draw();
        knightAvatar.Draw();
        knightName.Draw();
        knightPropLevel.Draw();
        knightPropAttack.Draw();
        knightPropLife.Draw();
        knightPropTroopLimit.Draw();

        knightExpProgress.Draw();
        knightExpLabel.Draw();
        gotoExpBtn.Draw();

        if (null != knightPropExtras)
        {
            for (int i = 0; i < knightPropExtras.Length; ++i)
                knightPropExtras[i].Draw();
        }

        DrawTip();

        prot_drawItems();

        GUI.EndGroup();

        return 0;
    }

    private void DrawTip()
    {
        if (gearTip != null)
        {
            gearTip.Draw();
        }

    }

    /// <summary>
    /// Trace: a tip opens at 0 s and tipCanHideCounter grows; a touch at 0.7 s closes the tip,
    /// clears the selection and starts the countdown; for the next 0.6 s lastIsTipShow is still
    /// true, so a slot click only dismisses; after that the flags reset.
    /// </summary>
    public override void Update()
    {
        scrollView.Update();

        if (lastIsTipShow)
        {
            tipCanHideCounter += Time.deltaTime; 
        }

        if (isCanTimeCounter)
        {
            tipShowTimeCounter += Time.deltaTime;
            if (tipShowTimeCounter >= 0.6f)
            {
                lastIsTipShow = false;
                tipCanHideCounter = 0;
                isCanTimeCounter = false;
            }
        }

        // IsTouched is true only in the frame a touch begins, so one touch starts the countdown
        // once rather than on every frame it is held.
        if (IsTouched() && gearTip != null && gearTip.IsShowTip() && tipCanHideCounter >= 0.55f)
        {
            isCanTimeCounter = true;
            tipShowTimeCounter = 0;
             ClearSelectEquipItem();
        }
    }

    /// <summary>
    /// Clears every slot and pops over the tip, but leaves this panel alive, unlike OnPopOver.
    /// </summary>
    public override void OnClear()
    {
        prefabEquipItem.OnClear();
        prefabEquipItem1.OnClear();
        prefabEquipItem2.OnClear();
        prefabEquipItem3.OnClear();
        prefabEquipItem4.OnClear();
        prefabEquipItem5.OnClear();

        if (gearTip != null)
        {
            gearTip.OnPopOver();
        }

        UnregisterGesture();
    }

    public override void SetVisible(bool visible)
    {
        base.SetVisible(visible);
    }

    /// <summary>
    /// The row data is a boxed knight id; whatever GetKnight returns for it goes through the Data
    /// setter.
    /// </summary>
    public override void SetRowData( object data )
    {
        int kid = RuntimeServices.UnboxInt32( data );
        Knight knight = GearManager.Instance().GearKnights.GetKnight( kid );
        Data = knight;

    }

    public override void SetUIData(object data)
    {
        this.Data = data;
    }

    /// <summary>
    /// A non-null value is expected to be a Knight; any other object becomes a null Knight that
    /// SetKnightInfo then dereferences.
    /// </summary>
    public override object Data
    {
        [Boo.Lang.DuckTyped]
        get
        {
            return data;
        }
        set
        {
            data = value;
            if (null == data)
            {
                NullKnightData();
            }
            else
            {
                Knight knight = data as Knight;
                SetKnightInfo(knight);
                SetEquipItems(knight);
            }
        }
    }

    /// <summary>
    /// Empty, so assigning null leaves the previous knight's labels and slots on screen.
    /// </summary>
    void NullKnightData()
    {
    }

    public virtual void SetKnightInfo(Knight info)
    {
        int city = GameMain.instance().getCurCityOrder();

        TextureMgr texMgr = TextureMgr.instance();
        TileSprite genSpt = texMgr.IconSpt();
        knightAvatar.useTile = true;
        knightAvatar.tile = genSpt.GetTile(KBN.General.getGeneralTextureName(info.Name, city));
        knightName.txt = KBN.General.singleton.getKnightShowName(info.Name, city);

        // The level label is filled as property 0 and then overwritten by ShowerLevel text with
        // its background removed.
        GearSysHelpUtils.SetKnightProp(knightPropLevel, 0, info.Level);

        SetData(info.IsHaveStar);
        knightPropLevel.txt = info.ShowerLevel;
        knightPropLevel.mystyle.normal.background = null;

        double knightAttack = GearManager.Instance().GetShowKnightAttack(info);
        GearSysHelpUtils.SetKnightProp(knightPropAttack, 1, knightAttack);

        double knightLife  = GearManager.Instance().GetShowKnightLife(info);
        GearSysHelpUtils.SetKnightProp(knightPropLife, 2, knightLife);

        int knightTroopLimit = GearManager.Instance().GetKnightTroop(info);
        GearSysHelpUtils.SetKnightProp(knightPropTroopLimit, 3, knightTroopLimit);

        SetKnightVolatiteProps(info);

        // calcExpLvl is looked up by the knight id as a string; element 0 is read as current
        // experience and element 2 as the amount needed.
        UnityScript.Lang.Array levelExpInfo = (UnityScript.Lang.Array)(System.Array)General.instance().calcExpLvl(info.KnightID.ToString());
        int curExp = _Global.INT32(levelExpInfo[0]);
        int needExp = _Global.INT32(levelExpInfo[2]);

        knightExpLabel.txt = curExp.ToString() + "/" + needExp.ToString();
        float curProgress = UnityScript.Lang.UnityBuiltins.parseFloat(curExp);
        // The division is in float: 300 of 1200 shows "300/1200" and a 0.25 bar, and a zero need
        // value gives infinity or NaN instead of throwing.
        knightExpProgress.SetCurValue(curProgress / needExp);
    }

    private void SetKnightVolatiteProps(Knight info)
    {
        // Both extra labels show the knight level with property type 3, the same type used for the
        // troop limit.
        GearSysHelpUtils.SetKnightProp(knightPropExtras[0], 3, info.Level);
        GearSysHelpUtils.SetKnightProp(knightPropExtras[1], 3, info.Level);
    }

    private void ShowKnightVolatiteProps(bool show)
    {
        if (null != knightPropExtras)
        {
            for (int i = 0; i < knightPropExtras.Length; ++i)
                knightPropExtras[i].SetVisible(show);
        }
    }

    /// <summary>
    /// A knight with no arms clears all six slots; otherwise each slot is filled through the fixed
    /// mapping below, and a missing arm leaves that slot with whatever GetArm returns.
    /// </summary>
    private void SetEquipItems(Knight info)
    {
        if (info.Arms.Length == 0)
        {
            prefabEquipItem.Data = null;
            prefabEquipItem1.Data = null;
            prefabEquipItem2.Data = null;
            prefabEquipItem3.Data = null;
            prefabEquipItem4.Data = null;
            prefabEquipItem5.Data = null;
            return;
        }

        prefabEquipItem.Data = GetKnightArmByIndex(info, 0);
        prefabEquipItem1.Data = GetKnightArmByIndex(info, 1);
        prefabEquipItem2.Data = GetKnightArmByIndex(info, 2);
        prefabEquipItem3.Data = GetKnightArmByIndex(info, 3);
        prefabEquipItem4.Data = GetKnightArmByIndex(info, 4);
        prefabEquipItem5.Data = GetKnightArmByIndex(info, 5);
    }

    /// <summary>
    /// Slots 0 to 5 read arm keys 6, 1, 4, 3, 5 and 2 in that order; any other index returns null.
    /// </summary>
    private Arm GetKnightArmByIndex(Knight info, int index)
    {
        Arm arm = null;
        switch (index)
        {
            case 0:
                arm = info.GetArm(6);
                break;
            case 1:
                arm = info.GetArm(1);
                break;
            case 2:
                arm = info.GetArm(4);
                break;
            case 3:
                arm = info.GetArm(3);
                break;
            case 4:
                arm = info.GetArm(5);
                break;
            case 5:
                arm = info.GetArm(2);
                break;
        }
        return arm;
    }

    private void OnClickEquipItemBGBtn(object param)
    {
        KnightInfoEquipItem item = param as KnightInfoEquipItem;
        if (null == item || null == item.Data)
            return;

        //装备tip弹出的时候，第一下点击消除tip
        if (lastIsTipShow)
            return;

        // Reached only for a filled slot while no tip is marked shown.
        item.OnClickReinforceBtn();


    }

    /// <summary>
    /// An empty slot closes the tip and clears the highlight; a filled slot either dismisses the
    /// shown tip or selects the slot.
    /// </summary>
    private void OnClickEquipItem( object param )
    {
        KnightInfoEquipItem item = param as KnightInfoEquipItem;
        if (null == item || null == item.Data)
        {
            ClearSelectEquipItem();
            return;
        }
        // Cancels any pending close countdown started by a touch in Update.
        isCanTimeCounter = false;


        //装备tip弹出的时候，第一下点击消除tip

        if (lastIsTipShow)
        {
            
            // Only the flags are reset, without calling CloseTip, so the next click on a filled
            // slot goes to SelectEquipItem.
            lastIsTipShow = false;
            tipCanHideCounter = 0;
        }

        else
        {
            SelectEquipItem(item);
        }
    }

    /// <summary>
    /// Shows the arm with comparison off, marks the tip shown and restarts the hide timer; the icon
    /// is highlighted even when gearTip is null.
    /// </summary>
    private void SelectEquipItem(KnightInfoEquipItem uiObject)
    {
        if (gearTip != null)
        {

            gearTip.SetIsShowCompare(false);
            gearTip.ShowTip(uiObject.Data as Arm);
            lastIsTipShow = true;
            tipCanHideCounter = 0;
        }

        selectItem = uiObject;
        selectItem.itemIcon.Hilighten();
    }

    /// <summary>
    /// Closes the tip, darkens the remembered icon and forgets it; it is also safe to call when
    /// nothing is selected.
    /// </summary>
    private void ClearSelectEquipItem()
    {
        if (gearTip != null)
            gearTip.CloseTip();

        if (selectItem)
            selectItem.itemIcon.Darken();

        selectItem = null;
    }

    /// <summary>
    /// Uses the current knight from GearData, not the knight held in Data, as the id passed to the
    /// experience menu.
    /// </summary>
    private void OnClickGotoExpBtn()
    {
  
        int kid = GearData.Instance().CurrentKnight.KnightID;
        MenuMgr.getInstance().PushMenu( "GenExpBoostMenu", new Boo.Lang.Hash()
                                                            {
                                                                { "kid", kid }
                                                            }
                                            ,"trans_zoomComp");
    }

    /// <summary>
    /// Inside a group on rect, GUIToScreenPoint of (0, 0) gives the group's top-left corner in
    /// screen coordinates; width and height come straight from rect.
    /// </summary>
    private void Local2ScreenRect()
    {
        GUI.BeginGroup(rect);
        Vector2 screenPos = GUIUtility.GUIToScreenPoint(new Vector2(0, 0));
        GUI.EndGroup();

        screenAbsoluteRect.x = screenPos.x;
        screenAbsoluteRect.y = screenPos.y;
        screenAbsoluteRect.width = rect.width;
        screenAbsoluteRect.height = rect.height;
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
    /// Fixed order value reported to the touch system for this panel.
    /// </summary>
    public override int GetZOrder()
    {
        return 10;
    }

    public override void SetTouchableActiveFunction(Action<ITouchable> activated)
    {
        touchableActivated = activated;
    }

    public override void SetReceiverActiveFunction(Action<GestureReceiver> activated)
    {
        receiverActivated = activated;
    }

    /// <summary>
    /// Runs every Draw, so the panel re-announces itself to both callbacks on each frame it is
    /// drawn.
    /// </summary>
    private void UpdateGestures()
    {
        if (touchableActivated != null)
        {
            touchableActivated(this);
        }

        if (receiverActivated != null)
        {
            receiverActivated(this);
        }
    }

    public override void OnGesture(KBN.GestureManager.GestureEventType type, System.Collections.Generic.List<ITouchable> touchables, System.Object data) { }

    /// <summary>
    /// Looks only at the first touch; it returns true only when that touch is in its Began phase
    /// this frame, and false for any other phase, for no touch or for mouse input.
    /// </summary>
    private bool IsTouched()
    {
        bool result = false;

        if (Input.touchCount > 0)
        {
            Touch t = Input.touches[0];

            if (t.phase == TouchPhase.Began)
            {
                result = true;
            }
            else if (t.phase == TouchPhase.Canceled)
            {
                result = false;
            }
        }

        return result;
    }

    /// <summary>
    /// Pops over the slots and labels first, then unregisters gestures and destroys this panel
    /// last.
    /// </summary>
    public override void OnPopOver()
    {
        prefabEquipItem.OnPopOver();
        prefabEquipItem1.OnPopOver();
        prefabEquipItem2.OnPopOver();
        prefabEquipItem3.OnPopOver();
        prefabEquipItem4.OnPopOver();
        prefabEquipItem5.OnPopOver();

        knightBackground.OnPopOver();
        underLineLabel.OnPopOver();
        knightAvatar.OnPopOver();
        knightName.OnPopOver();
        knightPropLevel.OnPopOver();
        knightPropAttack.OnPopOver();
        knightPropLife.OnPopOver();
        knightPropTroopLimit.OnPopOver();
        knightExpProgress.OnPopOver();
        knightExpLabel.OnPopOver();
        gotoExpBtn.OnPopOver();

        UnregisterGesture();
        UIObject.TryDestroy(this);
    }


}
