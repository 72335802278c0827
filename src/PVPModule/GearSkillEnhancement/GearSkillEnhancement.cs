/*
 * Runs a gear screen where stones are dragged from a scroll list onto the skill panels of the
 * current arm, and where the shown arm can be swiped or flipped to its neighbours. Init builds the
 * helpers and registers this object and its child controls with GestureManager, and Update and
 * Draw then tick and render them in a fixed order. OnGesture takes gestures only while the top
 * menu is "ArmMenu" and hands each touched object to type-specific handlers, which start, move and
 * end a drag held in mDragedItem. A stone dropped on a panel is mounted and the arm is queued
 * through Save, while a stone dropped on the list or the window goes back to the inventory through
 * Add. Arm changes arrive through OnCurrentArmChanged, which refreshes the panels, the arrow
 * buttons and the title.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using KBN;

[Serializable()]
public class GearSkillEnhancement : TabContentUIObject, ITouchable, GestureReceiver
{
    /// <summary>
    /// Skill slots of the current arm; InitMount hands them to the mount panel, and the drag code
    /// lights them up or resets them by index.
    /// </summary>
    public StonePanel[] panels;

    /// <summary>
    /// Created in InitArcControl, so Update and Draw depend on Init having run; it owns the stone
    /// type selection and orders the list with the sort function taken from stoneSort.
    /// </summary>
    GearStoneSelect stoneSelect;

    public ArcSelectControl arcSelectControl;
    public StoneItem stoneItem;
    public ScrollList stonesView;

    public Button sequenceButton;

    /// <summary>
    /// Built in InitSequenceButton, which Init runs before InitArcControl because InitArcControl
    /// reads stoneSort.SortFunction.
    /// </summary>
    StoneSort stoneSort;
    /// <summary>
    /// Callback supplied through SetReceiverActiveFunction and called with this object from
    /// DrawInterface on each Draw.
    /// </summary>
    System.Action<GestureReceiver> receiverActivated;

    /// <summary>
    /// Gate for OnItem: it is cleared during long presses on the sort button or arc and while the
    /// list scrolls, so stone presses are ignored, and it is set again on LONG_RELEASE.
    /// </summary>
    private bool canItem = true;

    /// <summary>
    /// Touch area over the part of the window above the scroll background, named "ocupied";
    /// scrolling on it starts an arm transition in OnOcupied.
    /// </summary>
    private OcupiedTouchable ocupied;

    public ArmSkillTip tip;
    public KnightInfoEquipItem armInformationItem;

    /// <summary>
    /// Order matters: InitSequenceButton creates stoneSort before InitArcControl reads its sort
    /// function, and the transition, timers, flash and occupied area must exist before Update and
    /// Draw use them.
    /// </summary>
    public override void Init()
    {
        InitSequenceButton();
        InitWeaponsView();
        InitArcControl();
        InitAbsoluteRect();
        InitMount();
        InitTransition();
        InitNet();

        InitScrollBackground();

        tip.Init();
        cannotEquipTips.Init();
        // Loads a default message so the warning bar has text before ShowCantEquipTips replaces
        // it.
        cannotEquipTips.setInfoContent(Datas.getArString("Gear.KnightsOutside"));

        InitFlash();

        InitOcupied();

        InitTimer();

        InitHelp();

        // Registering as both receiver and touchable lets OnGesture get events and lets this
        // window itself show up in the touchables list, which OnOnlyWindow and OnWindow look for.
        GestureManager.Instance().RegistReceiver(this);
        GestureManager.Instance().RegistTouchable(this);

        // Subscribes to arm changes so OnCurrentArmChanged runs; OnPopOver removes the listener
        // again.
        GearData.Instance().AddArmListener(this);
    }

    public override void Update()
    {
        UpdateMount();

        // The list is not updated while a stone is held, so it stays still under the dragged
        // stone.
        if (mDragedItem == null)
        {
            stonesView.Update();
        }

        stoneSelect.Update();
        UpdateTransition();
        UpdateNet();

        UpdateFlash();

        cannotEquipTips.Update();

        UpdateTimer();

        UpdateHelp();
    }

    public override int Draw()
    {
        scrollBackground.Draw();

        // DrawInterface comes first so the activation callbacks hear about this window before the
        // rest of the frame is drawn.
        DrawInterface();
        DrawMount();
        DrawTransition();
        DrawSequenceButton();
        stonesView.Draw();

        stoneSelect.Draw();

        // The dragged stone is drawn after the list and selector so it appears over them.
        if (mDragedItem != null)
            mDragedItem.Draw();

        DrawFlash();

        tip.Draw();

        // Draw order sets the layering: the tip, the occupied area, the warning bar and the help
        // label come last and sit on top.
        DrawOcupied();

        cannotEquipTips.Draw();

        DrawHelp();
        return 0;
    }

    /// <summary>
    /// Wires the stone selector to the arc control and the scroll list, gives it the current sort
    /// function and routes its selection callback to OnArmSelect; the arc control is also
    /// registered so its gestures reach OnArc.
    /// </summary>
    void InitArcControl()
    {
        stoneSelect = new GearStoneSelect();
        stoneSelect.arcSelectControl = arcSelectControl;
        stoneSelect.stonesView = stonesView;
        stoneSelect.sortFunction = stoneSort.SortFunction;
        // The Action is wrapped as a Boo callable before being stored in OnSelect.
        stoneSelect.OnSelect = new Boo.Lang.Runtime.DelegateCallable(new System.Action<int>(OnArmSelect));
        stoneSelect.Init();
        GestureManager.Instance().RegistTouchable(arcSelectControl);
    }

    /// <summary>
    /// Any selection change flashes the frame around the list; when the flash ends OnFlashFinish
    /// refreshes the selector and hides the frame.
    /// </summary>
    void OnArmSelect(int index)
    {
        Hilighten();
    }

    void UpdateArcSelect()
    {
        stoneSelect.Update();
    }

    /// <summary>
    /// Selector input is switched off while a stone is held, so a drag cannot also change the
    /// selection.
    /// </summary>
    void DrawArcSelect()
    {
        if (mDragedItem != null)
            stoneSelect.DisableInput = true;
        else
            stoneSelect.DisableInput = false;

        stoneSelect.Draw();
    }

    public override GearStoneSelect StoneSelect
    {
        get { return stoneSelect; }
    }

    /// <summary>
    /// Gives the list z order 1, against 0 from this window's GetZOrder, and registers it so its
    /// gestures reach OnScroll and OnItem.
    /// </summary>
    void InitWeaponsView()
    {
        canItem = true;
        stonesView.SetZOrder(1);
        stonesView.Init(stoneItem);
        GestureManager.Instance().RegistTouchable(stonesView);
    }

    /// <summary>
    /// The StoneItem overloads ignore their argument and only ask the selector to refresh its
    /// current list; the int overloads call them with null after changing a count.
    /// </summary>
    private void Add(StoneItem i)
    {
        stoneSelect.UpdateCurrent();
    }

    private void Remove(StoneItem i)
    {
        stoneSelect.UpdateCurrent();
    }

    /// <summary>
    /// Returns count stones of the given id to GearManager, then refreshes the list; used when a
    /// drag ends off a panel or a panel gives up its stone.
    /// </summary>
    private void Add(int id, int count)
    {
        GearManager.Instance().AddItem(id, count);
        Add((StoneItem)null);
    }

    /// <summary>
    /// Takes stones out through GearManager when a drag starts, so the list shows the lower count
    /// while the stone is held.
    /// </summary>
    private void Remove(int id, int count)
    {
        GearManager.Instance().SubstractItem(id, count);
        Remove((StoneItem)null);
    }

    private void Clear()
    {
        stonesView.Clear();
    }

    /// <summary>
    /// Creates the sort helper around sequenceButton; each sort change calls OnSortChanged.
    /// </summary>
    private void InitSequenceButton()
    {
        stoneSort = new StoneSort();
        stoneSort.sequenceButton = sequenceButton;
        stoneSort.OnSortChanged = new CallableAction(OnSortChanged);
        stoneSort.Init();
    }

    /// <summary>
    /// The selector keeps its own copy of the sort function from InitArcControl, so each new
    /// function is pushed to it here before the flash refreshes the list.
    /// </summary>
    private void OnSortChanged()
    {
        stoneSelect.sortFunction = stoneSort.SortFunction;
        Hilighten();
    }

    private void DrawSequenceButton()
    {
        stoneSort.Draw();
    }

    /// <summary>
    /// Runs after the touchables are dispatched; a LONG_RELEASE anywhere sets canItem again, even
    /// when the long press ended over a control without its own release branch.
    /// </summary>
    void OnAction(GestureManager.GestureEventType type, object time)
    {
        if (type == GestureManager.GestureEventType.LONG_RELEASE)
            canItem = true;
    }

    /// <summary>
    /// Only clicks act here: the tag of the touched area is read as a StonePanel and passed to
    /// OnPanelClick, which opens or closes that panel's skill tip.
    /// </summary>
    void OnOcupiedTouchable(GestureManager.GestureEventType type, ITouchable item, object time)
    {
        OcupiedTouchable temp = null;
        temp = item as OcupiedTouchable;
        if (temp == null)
        {
            return;
        }
        if (type == GestureManager.GestureEventType.PRESS)
        {

        }
        else if (type == GestureManager.GestureEventType.RELEASE)
        {

        }
        else if (type == GestureManager.GestureEventType.SUSTAINED_MOVE)
        {

        }
        else if (type == GestureManager.GestureEventType.CLICK)
        {

            OnPanelClick(temp.tag as StonePanel);
        }
        else if (type == GestureManager.GestureEventType.DOUBLE_CLICK)
        {

        }

    }

    /// <summary>
    /// Handles the sort button, named "seq": clicks change the sort order unless a tutorial is
    /// running, and long presses go through InputCurrent and block stone presses until the long
    /// release.
    /// </summary>
    void OnSequence(GestureManager.GestureEventType type, ITouchable item, object time)
    {
        HideTip();
        if (type == GestureManager.GestureEventType.SUSTAINED_MOVE)
        {
            OnLongMove();
        }
        else if (type == GestureManager.GestureEventType.RELEASE)
        {
            OnOnlyWindowRelease();
        }
        else if (type == GestureManager.GestureEventType.CLICK)
        {
            if (NewFteMgr.Instance().IsDoingFte) return;
            stoneSort.OnSequenceClick();
        }
        else if (type == GestureManager.GestureEventType.DOUBLE_CLICK)
        {
            if (NewFteMgr.Instance().IsDoingFte) return;
            stoneSort.OnSequenceClick();
        }
        else if (type == GestureManager.GestureEventType.LONG_PRESS)
        {
            InputCurrent();
            canItem = false;
        }
        else if (type == GestureManager.GestureEventType.LONG_RELEASE)
        {
            Finish();
            canItem = true;
        }
    }

    /// <summary>
    /// Same drag and transition handling as OnSequence for the arc selector, without the click
    /// branches.
    /// </summary>
    void OnArc(GestureManager.GestureEventType type, ITouchable item, object time)
    {
        HideTip();
        if (type == GestureManager.GestureEventType.SUSTAINED_MOVE)
        {
            OnLongMove();
        }
        else if (type == GestureManager.GestureEventType.RELEASE)
        {
            OnOnlyWindowRelease();
        }
        else if (type == GestureManager.GestureEventType.LONG_PRESS)
        {
            InputCurrent();
            canItem = false;
        }
        else if (type == GestureManager.GestureEventType.LONG_RELEASE)
        {
            Finish();
            canItem = true;
        }
    }

    /// <summary>
    /// Decides whether a stone may be picked up under the tutorial: with no active step any stone
    /// is allowed, a drag-drop step allows only the stone it traces (or any stone when either side
    /// is null), and any other step blocks all stones. Example: a step tracing id 5 blocks a press
    /// on id 7 and allows id 5.
    /// </summary>
    bool IsCanOpItemByFte(StoneItem item)
    {
        NewFte fte = NewFteMgr.Instance().GetCurrentFte;
        if (fte != null && fte.CurrStep != null)
        {
            if (fte.CurrStep.Action is GuideDragDropped)
            {
                StoneItem s = fte.CurrStep.Action.TraceUIObj as StoneItem;
                if (null != s && null != item && s.Id != item.Id) return false;
            }
            else return false;
        }
        return true;
    }

    /// <summary>
    /// Stone gestures: PRESS, not LONG_PRESS, starts the drag through OnLongPress, RELEASE over a
    /// list item ends it, and DOUBLE_CLICK on a panel stone unmounts it in one step.
    /// </summary>
    void OnItem(GestureManager.GestureEventType type, ITouchable item, object time)
    {
        // Set false by long presses and scrolling in the other handlers; see OnAction for where it
        // comes back.
        if (!canItem)
        {
            return;
        }

        StoneItem castItem = null;
        castItem = item as StoneItem;
        if (castItem == null)
            return;

        if (type == GestureManager.GestureEventType.PRESS)
        {
            if (!IsCanOpItemByFte(castItem)) return;
            OnLongPress(castItem);
        }
        else if (type == GestureManager.GestureEventType.RELEASE)
        {
            OnLongRelease(castItem);
        }
        else if (type == GestureManager.GestureEventType.SUSTAINED_MOVE)
        {
            return;
        }
        else if (type == GestureManager.GestureEventType.CLICK)
        {
            HideTip();
        }
        else if (type == GestureManager.GestureEventType.DOUBLE_CLICK)
        {
            OnDoubleClick(castItem);
            HideTip();
        }
    }

    /// <summary>
    /// Handles the stone scroll list: scrolling and long presses block stone presses, and a release
    /// clears panel highlights and returns any held stone.
    /// </summary>
    void OnScroll(GestureManager.GestureEventType type, ITouchable item, object time)
    {
        ScrollList casItem = null;
        casItem = item as ScrollList;
        if (casItem == null)
            return;
        if (type == GestureManager.GestureEventType.RELEASE)
        {
            // OnScrollRelease already adds the stone back and clears mDragedItem, so
            // OnOnlyWindowRelease then finds no drag and returns at once.
            OnScrollRelease();
            OnOnlyWindowRelease();
        }
        else if (type == GestureManager.GestureEventType.SUSTAINED_MOVE)
        {
            OnLongMove();
        }
        else if (type == GestureManager.GestureEventType.Scroll_ING)
        {
            canItem = false;
            // Each scroll step sets updateable again, so after a tutorial ends the list can move
            // on the next scroll.
            if (NewFteMgr.Instance().IsDoingFte)
                stonesView.updateable = false;
            else
                stonesView.updateable = true;
        }
        else if (type == GestureManager.GestureEventType.LONG_PRESS)
        {
            canItem = false;
        }
        else if (type == GestureManager.GestureEventType.LONG_RELEASE)
        {
            canItem = true;
        }
        else if (type == GestureManager.GestureEventType.CLICK)
        {
            HideTip();
        }
        else if (type == GestureManager.GestureEventType.DOUBLE_CLICK)
        {
            HideTip();
        }
    }

    /// <summary>
    /// Reached from OnGesture only when this window is the sole touchable, or one of two together
    /// with the "ocupied" area; a release here returns a held stone with its full count.
    /// </summary>
    void OnOnlyWindow(GestureManager.GestureEventType type, ITouchable item, object time)
    {
        GearSkillEnhancement wot = null;
        wot = item as GearSkillEnhancement;
        if (wot == null)
            return;

        HideTip();

        if (type == GestureManager.GestureEventType.PRESS)
        {
            OnOnlyWindowPress();
        }
        else if (type == GestureManager.GestureEventType.RELEASE)
        {
            OnOnlyWindowRelease();
        }
        else if (type == GestureManager.GestureEventType.SUSTAINED_MOVE)
        {
            OnOnlyWindowMove();
        }
        else if (type == GestureManager.GestureEventType.CLICK)
        {
        }
        else if (type == GestureManager.GestureEventType.DOUBLE_CLICK)
        {
        }
    }

    /// <summary>
    /// Runs for any gesture that touches this window: a release drops the held stone and clears
    /// highlights, movement drags the stone, and long press and release drive the arm transition.
    /// </summary>
    void OnWindow(GestureManager.GestureEventType type, ITouchable item, object time)
    {
        GearSkillEnhancement wot = null;
        wot = item as GearSkillEnhancement;
        if (wot == null)
            return;

        if (type == GestureManager.GestureEventType.PRESS)
        {
        }
        else if (type == GestureManager.GestureEventType.RELEASE)
        {
            OnWindowRelease();
        }
        else if (type == GestureManager.GestureEventType.SUSTAINED_MOVE)
        {
            OnLongMove();
        }
        else if (type == GestureManager.GestureEventType.CLICK)
        {
        }
        else if (type == GestureManager.GestureEventType.DOUBLE_CLICK)
        {
        }
        else if (type == GestureManager.GestureEventType.LONG_PRESS)
        {
            InputCurrent();
        }
        else if (type == GestureManager.GestureEventType.LONG_RELEASE)
        {
            Finish();
        }
    }

    /// <summary>
    /// Panel gestures: a release over a panel tries to mount the held stone there, and a click
    /// closes any open tip.
    /// </summary>
    void OnStonePanel(GestureManager.GestureEventType type, ITouchable item, object time)
    {
        StonePanel castItem = null;
        castItem = item as StonePanel;
        if (castItem == null)
            return;

        if (type == GestureManager.GestureEventType.PRESS)
        {
            OnPanelLongPress(castItem);
        }
        else if (type == GestureManager.GestureEventType.RELEASE)
        {
            OnPanelRelease(castItem);
            OnPanelReleaseTran(castItem);
        }
        else if (type == GestureManager.GestureEventType.SUSTAINED_MOVE)
        {
            OnPanelMove(castItem);
        }
        else if (type == GestureManager.GestureEventType.CLICK)
        {
            HideTip();
        }
        else if (type == GestureManager.GestureEventType.DOUBLE_CLICK)
        {
        }
    }

    /// <summary>
    /// Touching the arm info item closes any open tip before the type checks.
    /// </summary>
    void OnArmItem(GestureManager.GestureEventType type, ITouchable item, object time)
    {
        KnightInfoEquipItem castItem = null;
        castItem = item as KnightInfoEquipItem;
        if (castItem == null)
            return;

        HideTip();

        if (type == GestureManager.GestureEventType.PRESS)
        {
            OnArmItemLongPress();
        }
        else if (type == GestureManager.GestureEventType.RELEASE)
        {
        }
        else if (type == GestureManager.GestureEventType.SUSTAINED_MOVE)
        {
        }
        else if (type == GestureManager.GestureEventType.CLICK)
        {
        }
        else if (type == GestureManager.GestureEventType.DOUBLE_CLICK)
        {
        }
    }

    /// <summary>
    /// Gestures are refused while the flash frame is visible, and also when no flash label is
    /// assigned.
    /// </summary>
    bool IsGestureValid()
    {
        if (flash == null || flash.isVisible())
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// The sort button returns from the whole method, skipping OnAction, while the arc control only
    /// breaks the loop so OnAction still runs. Any other object is offered to each typed handler,
    /// and each handler returns at once unless the object has its type.
    /// </summary>
    public override void OnGesture(GestureManager.GestureEventType type, List<ITouchable> touchables, object time)
    {
        // Nothing happens with no menu open or when the top menu is not named "ArmMenu".
        if (MenuMgr.getInstance().Top() == null)
            return;
        if (MenuMgr.getInstance().Top().menuName != "ArmMenu")
            return;

        if (!IsGestureValid())
        {
            return;
        }

        if (touchables == null)
            return;

        if (touchables.Count <= 0)
            return;

        ArcSelectControl tempArc = null;
        foreach (ITouchable t in touchables)
        {
            if(t.GetName() == "seq")
            {
                OnSequence(type, t, time);
                return;
            }

            tempArc = t as ArcSelectControl;
            if (tempArc != null)
            {
                OnArc(type, t, time);
                break;
            }

            OnItem(type, t, time);

            // Count 1 means only this window was hit; count 2 qualifies only with the "ocupied"
            // area. With [window, ocupied], OnOnlyWindow runs for both, and the call for the area
            // returns because it is not this window.
            if (touchables.Count == 1)
            {
                OnOnlyWindow(type, t, time);
            }
            else if (touchables.Count == 2)
            {
                if (touchables[0].GetName() == "ocupied" || touchables[1].GetName() == "ocupied")
                {
                    OnOnlyWindow(type, t, time);
                }
            }

            OnWindow(type, t, time);
            OnScroll(type, t, time);
            OnStonePanel(type, t, time);
            OnArmItem(type, t, time);
            OnOcupiedTouchable(type, t, time);
            OnOcupied(type, t, time);
        }
        OnAction(type, time);
    }

    public override void SetReceiverActiveFunction(Action<GestureReceiver> Activated)
    {
        receiverActivated = Activated;
    }

    /// <summary>
    /// The area covers the full width and the height above the scroll background; a 640x960 window
    /// with a 200-high background gives a 640x760 rect at the top-left.
    /// </summary>
    void InitOcupied()
    {
        ocupied = new OcupiedTouchable();
        ocupied.rect = new Rect(0, 0, rect.width, rect.height - scrollBackground.rect.height);
        ocupied.SetZOrder(1);
        ocupied.SetName("ocupied");
        GestureManager.Instance().RegistTouchable(ocupied);
    }

    void DrawOcupied()
    {
        ocupied.Draw();
    }

    /// <summary>
    /// A scroll on the area starts an arm transition through Begin, and long press and release go
    /// through InputCurrent and Finish as in the arc and sort handlers.
    /// </summary>
    void OnOcupied(GestureManager.GestureEventType type, ITouchable item, object time)
    {
        OcupiedTouchable castItem = null;
        castItem = item as OcupiedTouchable;
        if (castItem == null)
            return;

        if (castItem.GetName() != "ocupied")
            return;

        if (type == GestureManager.GestureEventType.Scroll_ING)
        {
            Begin();
        }
        else if (type == GestureManager.GestureEventType.LONG_PRESS)
        {
            InputCurrent();
        }
        else if (type == GestureManager.GestureEventType.LONG_RELEASE)
        {
            Finish();
        }
    }
    //ITouchable

    public override string GetName()
    {
        return string.Empty;
    }

    public override bool IsVisible()
    {
        return visible;
    }

    Rect mAbsoluteRect;

    /// <summary>
    /// Fixed 640x960 rect returned by GetAbsoluteRect as this window's touch area, independent of
    /// rect.
    /// </summary>
    void InitAbsoluteRect()
    {
        mAbsoluteRect = new Rect(0, 0, 640, 960);
    }

    public override Rect GetAbsoluteRect()
    {
        return mAbsoluteRect;
    }

    public override int GetZOrder()
    {
        return 0;
    }

    /// <summary>
    /// Set through SetTouchableActiveFunction and called with this object in DrawInterface.
    /// </summary>
    System.Action<ITouchable> mActivated;
    public override void SetTouchableActiveFunction(Action<ITouchable> Activated)
    {
        mActivated = Activated;
    }

    void DrawInterface()
    {
        if (mActivated != null)
            mActivated(this);

        if (receiverActivated != null)
            receiverActivated(this);
    }

    /// <summary>
    /// Ends a drag without changing the inventory; release handlers that give the stone back call
    /// Add before this.
    /// </summary>
    void DestroyDragedItem()
    {
        if (mDragedItem == null)
            return;

        mDragedItem.OnPopOver();
        mDragedItem = null;
    }

    LineGUIAnimation lineAnimation;

    /// <summary>
    /// Stone being dragged, or null. While it is set the list is not updated, selector input is
    /// off, Begin is refused and InputCurrent finishes the transition.
    /// </summary>
    StoneItem mDragedItem = null;

    /// <summary>
    /// Starts a drag: a panel stone is unmounted and saved, a list stone is taken out of the
    /// inventory and the panels that can take it are lit, then a one-stone drag copy is made and
    /// the tutorial is told a drag began.
    /// </summary>
    void OnLongPress(StoneItem item)
    {
        if (item == null)
            return;

        if (item.tagItem == null)
            return;

        if (item.tagItem.type == StoneItem.ItemType._Panel3DItem)
            return;  //3d machine item not support

        if (transition.IsTransiting)
            return;

        int id = item.Id;

        int armId = GearData.Instance().CurrentArm.KnightID;
        Knight k = GearManager.Instance().GearKnights.GetKnight(armId);
        // The knight of the current arm must have general status 1; any other status shows the
        // knight-outside warning and refuses the pickup. A missing knight skips the check.
        if (k != null && General.instance().getGeneralStatus(k.CityID, k.KnightID) != 1)
        {
            ShowCantEquipTips(GearEquipment.CantEquipCondition.KNIGHT_OUTSIDE);
            return;
        }

        if (item.tagItem.type == StoneItem.ItemType._Panel)
        {
            // A panel stone without a mount panel is ignored; otherwise Drop unmounts it and Save
            // queues the arm.
            if (item.tagItem.mountPanel == null) return;

            item.tagItem.mountPanel.Drop();
            Save();
        }
        else if (item.tagItem.type == StoneItem.ItemType._Normal)
        {
            // The stone leaves the inventory now and comes back through Add if the drag ends on
            // the list, the window, or a panel that refuses it.
            Remove(id, 1);
            Arm a = GearData.Instance().CurrentArm;
            if (!Global.IsEmpty(panels) && !Global.IsEmpty(a))
            {
                for (int i = 0; i < panels.Length; ++i)
                {
                    // SkillActive marks panels whose skill accepts this stone id; only those show
                    // the green comparison text and the circle, and ResetPanelState clears them
                    // later.
                    panels[i].SkillActive = GearManager.Instance().CanMount(a, panels[i].Skill, id);
                    if (panels[i].SkillActive)
                    {
                        panels[i].addition.SetVisible(true);
                        panels[i].addition.txt = GearManager.Instance().GetCompareSkillData(a, panels[i].Skill, id);
                        panels[i].addition.normalTxtColor = FontColor.Green;
                        panels[i].ShowCircle();
                    }
                }
            }
        }

        // The drag copy carries a count of 1 and remembers whether it came from the list or a
        // panel.
        mDragedItem = KBN.GearItems.Instance().CreateMoveStoneItem(id, 1);
        mDragedItem.tagItem.sourceType = item.tagItem.type;

        NewFteMgr.Instance().OnTraceDragDropBegin("mDragedItem", this);
    }



    /// <summary>
    /// Releasing on a list item gives the stone back only when that item is a normal list entry;
    /// after the null checks the drag copy is discarded either way.
    /// </summary>
    void OnLongRelease(StoneItem item)
    {
        if (item == null)
            return;

        if (mDragedItem == null)
            return;

        if (item.tagItem.type == StoneItem.ItemType._Normal)
        {
            NewFteMgr.Instance().OnTraceDragDropDone(mDragedItem, StoneItem.ItemType._Normal);
            Add(mDragedItem.Id, 1);
        }
        DestroyDragedItem();
    }

    /// <summary>
    /// Puts the drag copy under the pointer: the screen position is turned into GUI coordinates,
    /// used as the centre, and CalculateLeftTopFromCenter turns it into the rect's top-left.
    /// </summary>
    void OnLongMove()
    {
        if (mDragedItem != null)
        {
            Vector2 pos = new Vector2();
            pos = Input.mousePosition;
            pos = _Global.TransCoordFromScrren(pos);
            Rect r = new Rect(mDragedItem.rect);
            r.x = pos.x;
            r.y = pos.y;
            mDragedItem.rect = _Global.CalculateLeftTopFromCenter(r);
        }
    }

    /// <summary>
    /// Ends any drag and resets the panel highlights set in OnLongPress.
    /// </summary>
    void OnWindowRelease()
    {
        DestroyDragedItem();
        ResetPanelState();
    }

    /// <summary>
    /// ResetPanelState runs first so highlights clear even when no stone is held; a held stone then
    /// goes back as one stone.
    /// </summary>
    void OnScrollRelease()
    {
        ResetPanelState();


        if (mDragedItem == null)
            return;


        NewFteMgr.Instance().OnTraceDragDropDone(mDragedItem, GearScrollViewItem.ItemType._Normal);
        Add(mDragedItem.Id, 1);

        DestroyDragedItem();
    }

    void OnOnlyWindowPress()
    {
    }

    void OnOnlyWindowMove()
    {
    }

    /// <summary>
    /// Returns the held stone with its own count, which OnLongPress sets to 1, and reports the drop
    /// to the tutorial as a list drop.
    /// </summary>
    void OnOnlyWindowRelease()
    {
        if (mDragedItem == null)
            return;

        NewFteMgr.Instance().OnTraceDragDropDone(mDragedItem, GearScrollViewItem.ItemType._Normal);
        Add(mDragedItem.Id, mDragedItem.Count);

        DestroyDragedItem();
    }

    /// <summary>
    /// Unmounts a panel stone in one step by running pickup, move and release in turn; the release
    /// path puts it back in the inventory. Double clicks on list stones do nothing.
    /// </summary>
    void OnDoubleClick(StoneItem item)
    {
        if (item.tagItem.type == StoneItem.ItemType._Panel)
        {
            if (!IsCanOpItemByFte(item)) return;
            OnLongPress(item);
            OnLongMove();
            OnOnlyWindowRelease();
        }
    }

    void OnPanelLongPress(StonePanel pan)
    {
    }

    /// <summary>
    /// If CanMount refuses, the warning shows and the stone goes back. Otherwise a Drop result
    /// other than -1 is treated as the replaced stone's id and returned, the held stone is mounted
    /// with its count, and Save queues the arm.
    /// </summary>
    void OnPanelRelease(StonePanel pan)
    {
        if (mDragedItem == null)
            return;

        if (pan == null)
            return;
        if (pan.Skill == null)
            return;

        if (!GearManager.Instance().CanMount(GearData.Instance().CurrentArm, pan.Skill, mDragedItem.Id))
        {
            NewFteMgr.Instance().OnTraceDragDropDone(mDragedItem, StoneItem.ItemType._Normal);
            ShowCantEquipTips(GearEquipment.CantEquipCondition.CANNOT_MOUNT);
            Add(mDragedItem.Id, 1);
            DestroyDragedItem();
            return;
        }

        NewFteMgr.Instance().OnTraceDragDropDone(mDragedItem, StoneItem.ItemType._Panel);

        int lastEquipId = pan.Drop();
        if (lastEquipId != -1)
            Add(lastEquipId, 1);

        pan.Mount(mDragedItem.Id, mDragedItem.Count);
        Save();
        DestroyDragedItem();
    }

    void OnPanelReleaseTran(StonePanel pan)
    {
    }

    void OnPanelMove(StonePanel pan)
    {
    }

    /// <summary>
    /// Toggles the skill tip: HideTip returns true when it closed a tip or warning, and only when
    /// nothing was open is the tip filled with the arm and skill and shown.
    /// </summary>
    void OnPanelClick(StonePanel pan)
    {
        if (pan == null)
            return;

        if (pan.Skill == null)
            return;
        if (HideTip() == false) {
            tip.TheArm = GearData.Instance().CurrentArm;
            tip.Skill = pan.Skill;
            ShowTip(pan);
        } 
    }

    void OnArmItemLongPress() 
    {
    }

    /// <summary>
    /// Refreshes the screen through OnSelect and registers the arm info item so its gestures reach
    /// OnArmItem.
    /// </summary>
    public override void OnPush(object param)
    {
        base.OnPush(param);
        OnSelect();

        GestureManager.Instance().RegistTouchable(armInformationItem);
    }

    public override void OnInActive()
    {
        HideTip();
        stoneSelect.Stop();
    }

    /// <summary>
    /// Removes the registrations made in Init and the arm listener, then clears the list and tells
    /// the transition and mount panel the window is closing.
    /// </summary>
    public override void OnPopOver()
    {
        transition.OnPopOver();
        GestureManager.Instance().RemoveTouchable(this);
        GestureManager.Instance().RemoveTouchable(stonesView);
        GestureManager.Instance().RemoveTouchable(arcSelectControl);

        GearData.Instance().RemoveArmListener(this);

        stonesView.Clear();
        transition.OnPopOver();
        mount.OnPopOver();
    }

    public Button forwardButton;
    public Button backwardButton;

    KnightTransition transition;
    /// <summary>
    /// False while a swipe transition runs so the mount panels are not drawn; OnFinish sets it
    /// back.
    /// </summary>
    bool canShowPanel;

    void InitTransition()
    {
        transition = new KnightTransition();
        transition.OnTransitionFinish = OnFinish;
        canShowPanel = true;
        transition.Init();
        forwardButton.OnClick = new Action(ForwardClick);
        backwardButton.OnClick = new Action(BackwardClick);
        forwardButton.alphaEnable = true;
        backwardButton.alphaEnable = true;
        forwardButton.alpha = 1;
        backwardButton.alpha = 1;

        forwardButton.setNorAndActBG("gear_button_flip_right_normal", "gear_button_flip_right_down");
        backwardButton.setNorAndActBG("gear_button_flip_left_normal", "gear_button_flip_left_down");
    }

    /// <summary>
    /// Starts a swipe with the previous, current and next arms as its three slides, passing null
    /// for an empty neighbour. It is refused when the tutorial forbids menu events, a stone is
    /// held, or a transition is already running.
    /// </summary>
    void Begin()
    {
        if (NewFteMgr.Instance().IsForbidMenuEvent) return;
        if (mDragedItem != null) return;
        if (transition.IsTransiting) return;
        Arm preArm = GearData.Instance().PreviousArm;
        Arm nextArm = GearData.Instance().NextArm;
        Arm curArm = GearData.Instance().CurrentArm;
        if (!transition.IsTransiting) canShowPanel = false;
        KnightInfoEquipItem.UIData preEI = null;
        if (!Global.IsEmpty(preArm)) preEI = new KnightInfoEquipItem.UIData(preArm, KnightInfoEquipItem.VisitSourceType.Mount);
        KnightInfoEquipItem.UIData curEI = null;
        if (!Global.IsEmpty(curArm)) curEI = new KnightInfoEquipItem.UIData(curArm, KnightInfoEquipItem.VisitSourceType.Mount);
        KnightInfoEquipItem.UIData nextEI = null;
        if (!Global.IsEmpty(nextArm)) nextEI = new KnightInfoEquipItem.UIData(nextArm, KnightInfoEquipItem.VisitSourceType.Mount);
        transition.Begin(mount, new KnightInfoEquipItem.UIData[] { preEI, curEI, nextEI });
    }

    void Finish()
    {
        transition.Finish();
    }

    void Finish(double destination)
    {
        transition.Finish(destination);
    }

    /// <summary>
    /// Runs a whole transition in one call: Begin sets it up and Finish(1) lands on the next arm;
    /// with no next arm nothing happens.
    /// </summary>
    void ForwardClick()
    {
        if (Global.IsEmpty(GearData.Instance().NextArm))
            return;
        Begin();
        Finish(1);
    }

    /// <summary>
    /// Mirror of ForwardClick: Finish(-1) lands on the previous arm, and nothing happens without
    /// one.
    /// </summary>
    void BackwardClick()
    {
        if (Global.IsEmpty(GearData.Instance().PreviousArm))
            return;
        Begin();
        Finish(-1);
    }

    /// <summary>
    /// Dims an arrow to alpha 0.2 when there is no arm that way; at the last arm the forward arrow
    /// fades, while the back arrow stays at 1 if a previous arm exists.
    /// </summary>
    void TransitionOnArmChanged()
    {
        if (Global.IsEmpty(GearData.Instance().NextArm)) forwardButton.alpha = 0.2f;
        else forwardButton.alpha = 1;
        if (Global.IsEmpty(GearData.Instance().PreviousArm)) backwardButton.alpha = 0.2f;
        else backwardButton.alpha = 1;

        mount.SetPanels(GearData.Instance().CurrentArm);
    }

    /// <summary>
    /// The transition reports side -1 or 1 to shift the current arm; any other value keeps it. The
    /// panels are shown again and the info item is set to the current arm.
    /// </summary>
    void OnFinish(int side)
    {
        canShowPanel = true;

        if (side == -1)
            GearData.Instance().ShiftPreviousArm();

        if (side == 1)
            GearData.Instance().ShiftNextArm();

        armInformationItem.VisitSource = KnightInfoEquipItem.VisitSourceType.Mount;
        armInformationItem.Data = GearData.Instance().CurrentArm;
    }

    void UpdateTransition()
    {
        transition.Update();
    }

    void DrawTransition()
    {
        transition.Draw();
        forwardButton.Draw();
        backwardButton.Draw();
    }

    /// <summary>
    /// With a stone held the running transition is finished; otherwise the input goes to the
    /// transition.
    /// </summary>
    void InputCurrent()
    {
        if (mDragedItem != null)
            Finish();
        else
            transition.InputCurrent();
    }

    /// <summary>
    /// Half-second timer ticked by UpdateNet, with the parameterless OnTime as its handler; OnPop
    /// stops it.
    /// </summary>
    Timer netTimer;

    void InitNet()
    {
        netTimer = new Timer();
        netTimer.Init();
        netTimer.OnTime = OnTime;
        netTimer.Begin(0.5f, null);
    }

    void OnTime() { }

    void UpdateNet()
    {
        netTimer.Update();
    }

    public override void OnPop()
    {
        netTimer.Stop();
    }

    /// <summary>
    /// Queues the current arm with GearNet; called after each mount and unmount.
    /// </summary>
    void Save()
    {
        GearNet.Instance().EnMountQueue(GearData.Instance().CurrentArm);
    }

    /// <summary>
    /// Rebuilds the panels and info item for the new arm and titles it with its remark name, or
    /// else the localized text keyed "gearName.g" plus GDSID (GDSID 301 looks up "gearName.g301").
    /// n is read without a null check.
    /// </summary>
    public override void OnCurrentArmChanged(Arm o, Arm n)
    {
        mount.SetPanels(n);

        if (armInformationItem != null)
        {
            armInformationItem.VisitSource = KnightInfoEquipItem.VisitSourceType.Mount;
            armInformationItem.Data = GearData.Instance().CurrentArm;
        }

        TransitionOnArmChanged();

        if (!string.IsNullOrEmpty(n.RemarkName))
            OnSetTitle(n.RemarkName);
        else
            OnSetTitle(Datas.getArString("gearName.g" + n.GDSID));
    }

    public override void OnExperenceChanged(int o, int n)
    {
    }

    public Label scrollBackground;

    void InitScrollBackground()
    {
        if (scrollBackground == null)
            return;

        scrollBackground.useTile = false;
        scrollBackground.mystyle.normal.background = TextureMgr.instance().LoadTexture("tool bar_bottom", TextureType.BACKGROUND);
        scrollBackground.Init();
    }

    /// <summary>
    /// Does nothing without a current arm; otherwise plays the help hint, pushes the mount panel,
    /// reapplies the selector's current type and refreshes the info item.
    /// </summary>
    public override void OnSelect()
    {
        if (GearData.Instance().CurrentArm == null)
            return;
        tipHelp.Begin();
        mount.OnPush(null);

        if (stoneSelect != null)
        {
            stoneSelect.SetStoneType(stoneSelect.CurrentType);
            stoneSelect.UpdateCurrent();
        }

        if (armInformationItem != null)
        {
            armInformationItem.VisitSource = KnightInfoEquipItem.VisitSourceType.Mount;
            armInformationItem.Data = GearData.Instance().CurrentArm;
        }
    }

    #region Mount

    [SerializeField]
    MountPanel mount;

    /// <summary>
    /// Fills panels up to the smaller of the skill and panel counts; 3 skills and 4 panels fill
    /// panels 0 to 2 and leave panel 3 as it was.
    /// </summary>
    void SetSkills(Arm arm)
    {
        if (arm == null)
            return;
        int count = Mathf.Min(arm.Skills.Count, panels.Length);
        for (int i = 0; i < count; ++i)
        {
            panels[i].Skill = arm.Skills[i];
            panels[i].Active = GearManager.Instance().IsReadyForMount(arm, arm.Skills[i]);
        }
    }

    /// <summary>
    /// The mount panel gets the arm info item and the panel array, and Init calls this before the
    /// transition that draws through it.
    /// </summary>
    public override void InitMount()
    {
        mount.item = this.armInformationItem;
        mount.Init(panels);
    }

    public override void UpdateMount()
    {
        mount.Update();
    }

    public override void DrawMount()
    {
        if (canShowPanel)
            mount.Draw();
    }

    #endregion

    /// <summary>
    /// Undoes the highlights from OnLongPress on each panel and lets GearManager rewrite its
    /// addition text; skipped when there are no panels or no current arm.
    /// </summary>
    void ResetPanelState()
    {
        Arm a = GearData.Instance().CurrentArm;
        if (!Global.IsEmpty(panels) && !Global.IsEmpty(a))
        {
            for (int i = 0; i < panels.Length; ++i)
            {
                panels[i].SkillActive = false;
                panels[i].addition.txt = string.Empty;
                panels[i].HideCircle();
                GearManager.Instance().SetAdditionText(panels[i]);
            }
        }
    }

    public FlashLabel flash;

    /// <summary>
    /// Sets up the frame over the scroll background: one pulse from 0.2 to 0.8, an 8-pixel border
    /// on each side so the texture's edges keep their size when stretched, and hidden at the start.
    /// </summary>
    void InitFlash()
    {
        if (flash == null)
            return;

        flash.Init();
        flash.From = 0.2f;
        flash.To = 0.8f;
        flash.Times = 1;
        // When the pulse ends OnFlashFinish refreshes the selector and hides the frame; while it
        // is visible, IsGestureValid blocks gestures.
        flash.Screenplay.OnPlayFinish = OnFlashFinish;

        GearManager.Instance().SetImageNull((Label)flash);
        flash.mystyle.normal.background = TextureMgr.instance().LoadTexture("kuang", TextureType.DECORATION);
        flash.rect = new Rect(this.scrollBackground.rect);
        flash.mystyle.border.left = 8;
        flash.mystyle.border.right = 8;
        flash.mystyle.border.top = 8;
        flash.mystyle.border.bottom = 8;

        Darken();
    }

    public override void Hilighten()
    {
        if (flash == null)
            return;

        flash.SetVisible(true);
        flash.Begin();
    }

    public override void Darken()
    {
        if (flash == null)
            return;

        flash.SetVisible(false);
    }

    /// <summary>
    /// Sets Reset before UpdateCurrent, so the selector's refresh follows a completed flash.
    /// </summary>
    void OnFlashFinish()
    {
        if (stoneSelect != null)
        {
            stoneSelect.Reset =  true;
            stoneSelect.UpdateCurrent();
        }
        Darken();
    }

    void UpdateFlash()
    {
        if (flash == null)
            return;

        flash.Update();
    }

    void DrawFlash()
    {
        if (flash == null)
            return;

        flash.Draw();
    }

    StonePanel currentPanel;
    public InfoTipsBar cannotEquipTips;

    /// <summary>
    /// Skipped during tutorials; the panel is remembered so HideTip can darken it later.
    /// </summary>
    void ShowTip(StonePanel panel)
    {
        if (NewFteMgr.Instance().IsDoingFte) return;
        if (tip == null)
            return;

        tip.Show();

        if (panel != null)
        {
            currentPanel = panel;
            currentPanel.Hilighten();
        }
    }

    /// <summary>
    /// Darkens the remembered panel, then closes the skill tip, or if that was closed the warning
    /// bar; only one closes per call, and the result says whether one closed.
    /// </summary>
    bool HideTip()
    {   
        if (currentPanel != null)
            currentPanel.Darken();
        currentPanel = null;

        if (tip == null)
            return false;

        if (tip.IsShow())
        {
            tip.Hide();
            return true;
        }

        if (cannotEquipTips.IsShow())
        {
            cannotEquipTips.Hide();
            return true;
        }

        return false;
    }

    /// <summary>
    /// Maps the condition to a localized key, keeping the knight-outside text for any condition not
    /// listed, and shows it with StopTime 5.
    /// </summary>
    private void ShowCantEquipTips(GearEquipment.CantEquipCondition condition)
    {
        string constStr = "Gear.KnightsOutside";
        switch (condition)
        {
            case GearEquipment.CantEquipCondition.KNIGHT_OUTSIDE:
                constStr = "Gear.KnightsOutside";
                break;
            case GearEquipment.CantEquipCondition.KNIGHT_LV_NOT_MET:
                constStr = "Gear.KnightsLvNotMet";
                break;
            case GearEquipment.CantEquipCondition.CANNOT_MOUNT:
                constStr = "Gear.EquipmentInactiveDesc";
                break;
        }

        cannotEquipTips.StopTime = 5;
        cannotEquipTips.setInfoContent(Datas.getArString(constStr));
        cannotEquipTips.Show();
    }

    Timer timer;

    /// <summary>
    /// Created without Begin; when it fires with a positive value it stops list updates and stops
    /// itself.
    /// </summary>
    void InitTimer()
    {
        timer = new Timer();
        timer.Init();
        timer.OnTime = OnTime;
    }

    /// <summary>
    /// Ticks with t of zero or below are ignored.
    /// </summary>
    void OnTime(int t, object p)
    {
        if (t <= 0)
            return;

        stonesView.updateable = false;
        timer.Stop();
    }

    void UpdateTimer()
    {
        timer.Update();
    }

    public FlashLabel tipHelp;

    /// <summary>
    /// The embed hint fades from alpha 0 to 1 once and starts invisible; OnSelect calls Begin to
    /// play it.
    /// </summary>
    void InitHelp()
    {
        tipHelp.Init();
        tipHelp.From = 0f;
        tipHelp.To = 1f;
        tipHelp.Times = 1;
        tipHelp.Accelerate = Mathf.PI / 16f;
        tipHelp.txt = Datas.getArString("Gear.EmbedTip");

        tipHelp.alphaEnable = true;
        tipHelp.alpha = 0;
    }

    void UpdateHelp()
    {
        tipHelp.Update();
    }

    void DrawHelp()
    {
        tipHelp.Draw();
    }
}
