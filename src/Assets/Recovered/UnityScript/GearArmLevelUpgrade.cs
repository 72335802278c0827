/*
 * Runs the arm-upgrade tab of the arm menu. The player drags arms from a scroll list onto the
 * current arm to feed it experience, and a three-arm carousel switches which arm is current.
 * OnGesture receives every touch and hands each touched object to a handler for its kind.
 * OnLongPress makes a floating copy in mDragedItem and OnLongMove keeps it under the pointer. On
 * release the copy is either returned to the list, or fed through SwallowArm, Save, an optional
 * confirmation and RareOK, which sends the unlock request; OnUnLockOK then plays a composed
 * animation of the experience bar and star flashes. Init must run before Update and Draw, and
 * OnSelect and OnPopOver register and unregister the tab with GestureManager and GearData.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;
using KBN;
using Object = System.Object;

/// <summary>
/// Acts both as a touchable covering a 640x960 area at z-order 0 and as the gesture receiver for
/// the tab, so every gesture reaches OnGesture while the tab is selected.
/// </summary>
[Serializable]
public class GearArmLevelUpgrade : TabContentUIObject, ITouchable, GestureReceiver
{
    /// <summary>
    /// The floating copy made by GearItems.CreateMoveArmItem when a drag starts. Non-null means a
    /// drag is in progress: it pauses weaponsView.Update, disables arc input, blocks the carousel
    /// and keeps the main flash running. Only DestroyDragedItem clears it.
    /// </summary>
    private GearScrollViewItem mDragedItem;
    private Action<GestureReceiver> receiverActivated;
    /// <summary>
    /// Gates OnLongPress. Set false when the scroll list begins moving a node, so scrolling cannot
    /// also start a drag, and set true again on a gesture conflict.
    /// </summary>
    private Boolean canItem;
    /// <summary>
    /// Invisible touchable over the panel above the scroll bar. Gestures on it drive the carousel
    /// swipe through OnOcupied.
    /// </summary>
    private OcupiedTouchable ocupied;
    /// <summary>
    /// The list item whose tip is open. OnShortPressed compares against it so that a second click
    /// on the same item closes the tip instead of reopening it.
    /// </summary>
    private GearScrollViewItem showItem;
    private Rect mAbsoluteRect;
    private Action<ITouchable> mActivated;
    public ArmPanel armPanel;
    private GearArmSelect armSelect;
    public ArcSelectControl arcSelectControl;
    public Button sequenceButton;
    private GearArmSort armSort;
    public ScrollList weaponsView;
    public GearInformationTip tip;
    /// <summary>
    /// Wraps the shared GearInformationTip for list items. It is also handed to armPanel as armtip.
    /// </summary>
    private GearArmTip gearTip;
    private GearScrollViewItem tipItem;
    public InfoTipsBar singleTip;
    /// <summary>
    /// The skill button whose tip is open. HideTip darkens it.
    /// </summary>
    private ArmSkillButton currentButton;
    private Timer timer;
    private LineGUIAnimation lineAnimation;
    public Rect Destination;
    public Button forwardButton;
    public Button backwardButton;
    private KnightTransition transition;
    /// <summary>
    /// PlayerID of the arm being fed, kept from Save until RareOK runs, possibly after a
    /// confirmation dialog.
    /// </summary>
    private Int32 saveid;
    /// <summary>
    /// Keeps the drag copy's reference after Save has called DestroyDragedItem, so that RareOK can
    /// put it back into mDragedItem for the line animation.
    /// </summary>
    private GearScrollViewItem backDrag;
    /// <summary>
    /// While false, SwallowArm returns the dragged arm instead of feeding it. It is false from Save
    /// until a server reply, a dialog choice or 15 seconds in UpdateCanTime.
    /// </summary>
    private Boolean canEat;
    private Double canTime;
    public Label scrollBackground;
    public FlashLabel flash;
    /// <summary>
    /// One flash label per armPanel.skills slot, created in InitFlash and indexed like the slots
    /// and like armPanel.LevelExperence minus one.
    /// </summary>
    private FlashLabel[] flashes;
    private FlashLabel flashMain;
    /// <summary>
    /// True while a real level-up flash plays. Together with isBonusTip it gates DrawFlash and
    /// DrawBonus.
    /// </summary>
    private Boolean isLevelupTip;
    private ArcOutScreenplay singleScreenplay;
    /// <summary>
    /// Sequence of experience-bar segments and slot flashes built by OnUnLockOK. UpdateProgress
    /// reads its current child each frame.
    /// </summary>
    private IComposedScreenplay progressScreenplay;
    public FloatingLabel floating;
    public FloatingLabel floatingSmall;
    /// <summary>
    /// True while progressScreenplay plays. Begin refuses to start a carousel swipe meanwhile.
    /// </summary>
    private Boolean isComposedAnimated;
    public FlashLabel flashhilight;
    public Button skillButton;
    public FlashLabel bonus;
    /// <summary>
    /// True while the drag preview is shown (set in OnBeginMainFlash). Any release clears it.
    /// </summary>
    private Boolean isBonusTip;
    public InfoTipsBar cannotEquipTips;
    /// <summary>
    /// True while the line animation from LineAnimate runs. The drag handlers ignore input until
    /// OnLineFinish clears it.
    /// </summary>
    private Boolean isAnimated;
    /// <summary>
    /// Seconds since the last gesture that passed the menu checks. Reset in OnGesture, advanced in
    /// Update, and read by DrawDragedItem to drop a drag copy left idle for a second.
    /// </summary>
    private Double eventTime;
    public FlashLabel tipHelp;
    public FlashLabel tipHelp2;
    
    public GearArmLevelUpgrade()
    {
        canItem = true;
        return;
    }
    
    /// <summary>
    /// Sub-inits depend on each other: InitTip creates gearTip before InitArmPanel hands it to
    /// armPanel. InitSequenceButton creates armSort before InitArcControl copies its SortFunction.
    /// InitScrollBackground runs before InitOcupied and InitFlashHilight size themselves from its
    /// rect.
    /// </summary>
    public override void Init()
    {
        this.InitTip();
        this.InitArmPanel();
        this.InitSequenceButton();
        this.InitWeaponsView();
        this.InitArcControl();
        this.InitAbsoluteRect();
        this.InitTransition();
        this.InitScrollBackground();
        this.InitFlash();
        this.InitFlashMain();
        this.InitFloating();
        this.InitFlashHilight();
        this.InitSkillButton();
        this.InitBonus();
        this.InitOcupied();
        this.InitButton();
        this.InitTimer();
        this.InitHelp();
        cannotEquipTips.Init();
        cannotEquipTips.setInfoContent(Datas.getArString("Gear.KnightsOutside"));
        // Assigns the handlers for the reply to the knightGearUnlockSkill request sent in RareOK.
        // Both replies call SetCanEat(true), so feeding is possible again.
        GearNet.Instance().OnUnLockOK = new Boo.Lang.Runtime.DelegateCallable((Action<Int32, Int32, Int32>)delegate(Int32 id, Int32 old, Int32 experence) {
            this.OnUnLockOK(id, old, experence);
        });
        GearNet.Instance().OnUnLockNotOK = new Boo.Lang.Runtime.DelegateCallable((Action<String, String>)delegate(String msg, String errorCode) {
            this.OnUnLockNotOK(msg, errorCode);
        });
        this.SetCanEat(true);
        isAnimated = false;
        canTime = 0;
        return;
    }

    /// <summary>
    /// Handles touches on the sort button ("seq"). Click and double click both call
    /// armSort.OnSequenceClick, move carries a drag copy, and release over the button drops it back
    /// into the list.
    /// </summary>
    private void OnSequence(GestureManager.GestureEventType type, ITouchable item, Object time)
    {
        // Runs for every event type, so any touch on the button closes open tips first.
        this.HideTip();
        if (type == GestureManager.GestureEventType.MOUSEEVENT_MOVE)
        {
            this.OnArcMove();
            this.OnLongMove();
            return;
        }
        else if (type == GestureManager.GestureEventType.MOUSEEVENT_CLICK)
        {
            // Sorting is blocked while a guided sequence runs so that the list order it points at
            // stays put.
            if (NewFteMgr.Instance().IsDoingFte)
                return;
            this.armSort.OnSequenceClick();
            return;
        }
        else if (type == GestureManager.GestureEventType.MOUSEEVENT_DOUBLE_CLICK)
        {
            if (NewFteMgr.Instance().IsDoingFte)
                return;
            this.armSort.OnSequenceClick();
        }
        else if (type == GestureManager.GestureEventType.MOUSEEVENT_RELEASE)
        {
            this.OnOnlyWindowRelease();
        }
        else if (type == GestureManager.GestureEventType.MOUSEEVENT_INPUT_CURRENT_END)
        {
            this.InputCurrent();
        }
        else if (type == GestureManager.GestureEventType.GESTRUEEVENT_CONFLICT)
        {
            // A conflicting gesture settles any half-finished carousel swipe and allows drags
            // again.
            this.Finish();
            canItem = true;
        }

        return;
    }

    /// <summary>
    /// Same routing as OnSequence for the arc selector, but without a click action. Objects other
    /// than ArcSelectControl are ignored.
    /// </summary>
    private void OnArc(GestureManager.GestureEventType type, ITouchable item, Object time)
    {
        ArcSelectControl a = null;
        a = item as ArcSelectControl;
        if (a == null)
            return;
        this.HideTip();
        if (type == GestureManager.GestureEventType.MOUSEEVENT_MOVE)
        {
            this.OnArcMove();
            this.OnLongMove();
        }
        else if (type == GestureManager.GestureEventType.MOUSEEVENT_RELEASE)
        {
            this.OnOnlyWindowRelease();
        }
        else if (type == GestureManager.GestureEventType.MOUSEEVENT_INPUT_CURRENT_END)
        {
            this.InputCurrent();
        }
        else if (type == GestureManager.GestureEventType.GESTRUEEVENT_CONFLICT)
        {
            this.Finish();
            canItem = true;
        }
        
        return;
    }

    /// <summary>
    /// Decides whether a list item may be pressed while a guided step is active. A step whose
    /// action is not GuideDragDropped refuses every item. A GuideDragDropped step tracing arm X
    /// refuses an item holding arm Y and accepts one holding X. With no current step, or a traced
    /// object that is not a GearScrollViewItem, every item is accepted.
    /// </summary>
    private Boolean IsCanOpItemByFte(GearScrollViewItem item)
    {
        NewFte a = NewFteMgr.Instance().GetCurrentFte;
        Boolean c;
        if (a != null && a.CurrStep != null)
        {
            if (a.CurrStep.Action is GuideDragDropped)
            {
                GearScrollViewItem b = a.CurrStep.Action.TraceUIObj as GearScrollViewItem;
                if (null != b && null != item && !RuntimeServices.EqualityOperator(b.TheArm, item.TheArm))
                {
                    c = false;
                    return c;
                }
            }
            else
            {
                c = false;
                return c;
            }
        }
        c = true;
        return c;
    }

    /// <summary>
    /// Routes gestures on list items: press starts a drag, release drops onto the item, click
    /// toggles its tip, and double click feeds it directly. Move does nothing here because
    /// OnLongMove is reached through OnWindow and OnScroll.
    /// </summary>
    private void OnItem(GestureManager.GestureEventType type, ITouchable item, Object time)
    {
        GearScrollViewItem a = null;
        a = item as GearScrollViewItem;
        if (a == null)
            return;
        if (type == GestureManager.GestureEventType.MOUSEEVENT_PRESS)
        {
            // Only presses are filtered by the guide. Releases must still reach OnLongRelease so a
            // drag can end.
            if (!IsCanOpItemByFte(a))
                return;
            this.OnLongPress(a);
            return;
        }
        else if (type == GestureManager.GestureEventType.MOUSEEVENT_RELEASE)
        {
            this.OnLongRelease(a);
            return;
        }
        else
        {
            if (type == GestureManager.GestureEventType.MOUSEEVENT_MOVE)
            {
            }
            else if (type == GestureManager.GestureEventType.MOUSEEVENT_CLICK)
            {
                this.OnShortPressed(a);
            }
            else if (type == GestureManager.GestureEventType.MOUSEEVENT_DOUBLE_CLICK)
            {
                this.OnDoubleClick(a);
            }
        }

        return;
    }

    /// <summary>
    /// Gestures on the scroll list itself. Releasing over the list returns a dragged arm, and a
    /// node update start blocks new drags until a conflict event.
    /// </summary>
    private void OnScroll(GestureManager.GestureEventType type, ITouchable item, Object time)
    {
        ScrollList a = null;
        a = item as ScrollList;
        if (a == null)
            return;
        if (type == GestureManager.GestureEventType.MOUSEEVENT_RELEASE)
        {
            this.OnScrollRelease();
        }
        else if (type == GestureManager.GestureEventType.MOUSEEVENT_MOVE)
        {
            this.OnLongMove();
        }
        else if (type == GestureManager.GestureEventType.GESTRUEEVENT_BEGIN_UPDATE_ONE_NODE)
        {
            canItem = false;
        }
        else if (type == GestureManager.GestureEventType.MOUSEEVENT_INPUT_CURRENT_END)
        {
            // During a guided sequence the list is frozen at input end so the guided item stays
            // where the guide expects it.
            if (NewFteMgr.Instance().IsDoingFte)
            {
                this.weaponsView.updateable = false;
            }
            else
                this.weaponsView.updateable = true;
        }
        else if (type == GestureManager.GestureEventType.GESTRUEEVENT_CONFLICT)
        {
            canItem = true;
        }

        return;
    }

    /// <summary>
    /// Click on a skill button toggles its tip (not during a guided sequence). Release over it
    /// returns a dragged arm.
    /// </summary>
    private void OnArmSkillButton(GestureManager.GestureEventType type, ITouchable item, Object time)
    {
        ArmSkillButton a = null;
        a = item as ArmSkillButton;
        if (a == null)
            return;
        if (type == GestureManager.GestureEventType.MOUSEEVENT_CLICK)
        {
            if (NewFteMgr.Instance().IsDoingFte)
                return;
            this.OnButtonClicked(a);
        }
        else if (type == GestureManager.GestureEventType.MOUSEEVENT_MOVE)
        {
            this.OnButtonMove(a);
        }
        else if (type == GestureManager.GestureEventType.MOUSEEVENT_RELEASE)
        {
            this.OnButtonRelease(a);
        }

        return;
    }

    /// <summary>
    /// Reached only when this panel was the sole touched object, or one of two with the occupied
    /// area, as decided in OnGesture. Only press, release and move do anything, and release cancels
    /// a drag.
    /// </summary>
    private void OnOnlyWindow(GestureManager.GestureEventType type, ITouchable item, Object time)
    {
        GearArmLevelUpgrade a = null;
        a = item as GearArmLevelUpgrade;
        if (a == null)
            return;
        this.HideTip();
        if (type == GestureManager.GestureEventType.MOUSEEVENT_PRESS)
        {
            this.OnOnlyWindowPress();
        }
        else if (type == GestureManager.GestureEventType.MOUSEEVENT_RELEASE)
        {
            this.OnOnlyWindowRelease();
        }
        else if (type == GestureManager.GestureEventType.MOUSEEVENT_MOVE)
        {
            this.OnOnlyWindowMove();
        }
        else if (type == GestureManager.GestureEventType.MOUSEEVENT_CLICK)
        {
        }

        return;
    }

    /// <summary>
    /// Called for every touched object that falls through OnGesture's early exits. It acts only
    /// when that object is this panel.
    /// </summary>
    private void OnWindow(GestureManager.GestureEventType type, ITouchable item, Object time)
    {
        GearArmLevelUpgrade a = null;
        a = item as GearArmLevelUpgrade;
        if (a == null)
            return;
        if (type == GestureManager.GestureEventType.MOUSEEVENT_PRESS)
        {
        }
        else if (type == GestureManager.GestureEventType.MOUSEEVENT_RELEASE)
        {
            this.OnWindowRelease();
        }
        else if (type == GestureManager.GestureEventType.MOUSEEVENT_MOVE)
        {
            this.OnLongMove();
        }
        else if (type == GestureManager.GestureEventType.MOUSEEVENT_CLICK)
        {
        }
        else if (type == GestureManager.GestureEventType.MOUSEEVENT_INPUT_CURRENT_END)
        {
            this.InputCurrent();
        }
        else if (type == GestureManager.GestureEventType.GESTRUEEVENT_CONFLICT)
        {
            this.Finish();
            canItem = true;
        }

        return;
    }

    /// <summary>
    /// The area spans the panel's full width and its height minus the scroll bar. For a 960-high
    /// panel and a 200-high bar it is 760 high, so swipes over the list do not move the carousel.
    /// </summary>
    private void InitOcupied()
    {
        ocupied = new OcupiedTouchable();
        ocupied.rect = new Rect(0, 0, this.rect.width, this.rect.height - scrollBackground.rect.height);
        ocupied.SetZOrder(1);
        ocupied.SetName("ocupied");
        GestureManager.Instance().RegistTouchable(ocupied);
        return;
    }

    private void DrawOcupied()
    {
        ocupied.Draw();
    }

    /// <summary>
    /// Carousel swipe control: node update start begins a transition, input end lets it follow
    /// input or stop, and conflict finishes it. Objects other than the one named "ocupied" are
    /// ignored, as are all events during a guided sequence.
    /// </summary>
    private void OnOcupied(GestureManager.GestureEventType type, ITouchable item, Object time)
    {
        OcupiedTouchable a = null;
        a = item as OcupiedTouchable;
        if (RuntimeServices.EqualityOperator(a, null))
            return;
        if (a.GetName() != "ocupied")
            return;
        if (NewFteMgr.Instance().IsDoingFte)
            return;
        if (type == GestureManager.GestureEventType.GESTRUEEVENT_BEGIN_UPDATE_ONE_NODE)
        {
            this.Begin();
        }
        else if (type == GestureManager.GestureEventType.MOUSEEVENT_INPUT_CURRENT_END)
        {
            this.InputCurrent();
        }
        else if (type == GestureManager.GestureEventType.GESTRUEEVENT_CONFLICT)
        {
            this.Finish();
        }

        return;
    }

    /// <summary>
    /// Blocks gestures while the highlight frame flash is visible, and always when it is missing.
    /// The flash is started by sorting and arm selection, and OnFlashFinish hides it.
    /// </summary>
    private Boolean IsGestureValid()
    {
        Boolean a;
        if (flashhilight == null)
        {
            a = false;
            return a;
        }
        else if (flashhilight.isVisible())
        {
            a = false;
            return a;
        }
        a = true;
        return a;
    }

    /// <summary>
    /// Only acts while "ArmMenu" is the top menu. Touchables are visited in list order. A
    /// SkillInformationMenu, the "skillbutton", the "seq" button or an arc selector consumes the
    /// gesture and returns at once, which also skips OnAction. Any other object is offered to every
    /// remaining handler, and each handler ignores objects of the wrong type.
    /// </summary>
    public override void OnGesture(GestureManager.GestureEventType type, List<ITouchable> touchables, Object time)
    {
        if (MenuMgr.getInstance().Top() == null)
            return;
        if (MenuMgr.getInstance().Top().menuName != "ArmMenu")
            return;
        // Reset before the validity checks, so even a blocked gesture keeps the idle timer for the
        // drag copy from running out.
        eventTime = 0;
        if (!this.IsGestureValid())
            return;
        if (RuntimeServices.EqualityOperator(touchables, null))
            return;
        if (touchables.Count <= 0)
            return;
        ArcSelectControl a = null;
        ITouchable b;
        SkillInformationMenu c;
        IEnumerator d = UnityRuntimeServices.GetEnumerator(touchables);
        while (d.MoveNext())
        {
            object e = d.Current;
            if (!(e is ITouchable))
                e = RuntimeServices.Coerce(e, typeof(ITouchable));
            b = (ITouchable)e;
            c = null;
            c = b as SkillInformationMenu;
            UnityRuntimeServices.Update(d, b);
            if (c != null)
                return;
            if (b.GetName() == "skillbutton")
            {
                this.OnSkillButton(type, b, time);
                UnityRuntimeServices.Update(d, b);
                return;
            }
            else if (b.GetName() == "seq")
            {
                this.OnSequence(type, b, time);
                UnityRuntimeServices.Update(d, b);
                return;
            }

            a = b as ArcSelectControl;
            UnityRuntimeServices.Update(d, b);
            if (a != null)
            {
                this.OnArc(type, b, time);
                UnityRuntimeServices.Update(d, b);
                return;
            }

            this.OnItem(type, b, time);
            UnityRuntimeServices.Update(d, b);
            // One touched object means the touch landed on a single object such as the bare panel.
            // Two objects where one is "ocupied" are treated the same way.
            if (touchables.Count == 1)
            {
                this.OnOnlyWindow(type, b, time);
                UnityRuntimeServices.Update(d, b);
            }
            else if (touchables.Count == 2)
            {
                if (touchables[0].GetName() == "ocupied" || touchables[1].GetName() == "ocupied")
                {
                    this.OnOnlyWindow(type, b, time);
                    UnityRuntimeServices.Update(d, b);
                }
            }

            this.OnWindow(type, b, time);
            UnityRuntimeServices.Update(d, b);
            this.OnScroll(type, b, time);
            UnityRuntimeServices.Update(d, b);
            this.OnArmSkillButton(type, b, time);
            UnityRuntimeServices.Update(d, b);
            this.OnOcupied(type, b, time);
            UnityRuntimeServices.Update(d, b);
        }

        this.OnAction(type, time);
        return;
    }

    /// <summary>
    /// Also runs after every OnGesture loop that did not return early. A conflict settles the
    /// carousel, allows drags again and starts the timer with 4 and null. When OnTime later
    /// receives a positive value it freezes the scroll list.
    /// </summary>
    public override void OnAction(GestureManager.GestureEventType type, Object time)
    {
        if (type == GestureManager.GestureEventType.GESTRUEEVENT_CONFLICT)
        {
            Finish();
            canItem = true;
            timer.Begin(4,null);
        }
        else if (type == GestureManager.GestureEventType.MOUSEEVENT_INPUT_CURRENT_END)
        {
            InputCurrent();
        }
        return;
    }

    private void OnArcMove()
    {
        return;
    }

    /// <summary>
    /// Starts a drag. Drags are refused while another touch disabled them, for placeholders, for
    /// the Current item and during the line animation. During a guided sequence the step's
    /// guideAction must be "GuideDragDrop". The copy takes the source item's size and records the
    /// source type, which later decides between returning and feeding.
    /// </summary>
    private void OnLongPress(GearScrollViewItem item)
    {
        this.HideTip();
        if (!canItem)
            return;
        if (item == null)
            return;
        if (RuntimeServices.EqualityOperator(item.tagItem, null))
            return;
        if (item.tagItem.type == GearScrollViewItem.ItemType.Placeholder)
            return;
        if (isAnimated)
            return;
        if (item.tagItem.type == GearScrollViewItem.ItemType.Current)
            return;
        Boolean a = false;
        NewFte b = NewFteMgr.Instance().GetCurrentFte;
        if (b != null && b.CurrStepData != null)
        {
            // With a guide step active, only its drag-and-drop action may start a drag. Without
            // step data, dragging is unrestricted.
            a = b.CurrStepData.guideAction.Equals("GuideDragDrop");
            if (!a)
                return;
        }

        mDragedItem = GearItems.Instance().CreateMoveArmItem(item.TheArm);
        mDragedItem.SetRect(new Rect(mDragedItem.rect.x, mDragedItem.rect.y, item.rect.width, item.rect.height));
        mDragedItem.tagItem.sourceType = item.tagItem.type;
        // The experience preview flash starts only for ordinary list arms, and only when the panel
        // reports that the current arm can take more.
        if (item.tagItem.type == GearScrollViewItem.ItemType.Normal && armPanel.CanEat())
            this.BeginMainFlash();
        NewFteMgr.Instance().OnTraceDragDropBegin("mDragedItem", this);
        return;
    }

    /// <summary>
    /// Dropping an ordinary arm on another ordinary item returns it to the list. Dropping it on the
    /// Current item feeds it through SwallowArm. Releasing over the dragged copy itself is ignored
    /// so the drag continues. The copy is destroyed afterwards in all other cases.
    /// </summary>
    private void OnLongRelease(GearScrollViewItem item)
    {
        if (mDragedItem == null)
            return;
        if (item == null)
            return;
        if (RuntimeServices.EqualityOperator(mDragedItem.tagItem, null))
            return;
        if (mDragedItem == item)
            return;
        if (isAnimated)
            return;
        isBonusTip = false;
        if (mDragedItem.tagItem.sourceType == GearScrollViewItem.ItemType.Normal && item.tagItem.type == GearScrollViewItem.ItemType.Normal)
        {
            this.Add();
        }
        else if (mDragedItem.tagItem.sourceType == GearScrollViewItem.ItemType.Normal && item.tagItem.type == GearScrollViewItem.ItemType.Current && mDragedItem != null)
        {
            if (mDragedItem.tagItem.sourceType == GearScrollViewItem.ItemType.Normal)
                this.SwallowArm();
        }

        this.DestroyDragedItem();
        return;
    }

    private void OnWindowRelease()
    {
        isBonusTip = false;
    }

    /// <summary>
    /// Moves the drag copy to the pointer, with screen coordinates converted by
    /// TransCoordFromScrren. After CalculateLeftTopFromCenter, y is lowered by half the height, so
    /// the copy sits that much higher on screen than the pointer.
    /// </summary>
    private void OnLongMove()
    {
        if (mDragedItem == null)
            return;
        if (isAnimated)
            return;
        Vector2 a;
        a = default(Vector2);
        a = Input.mousePosition;
        a = KBN._Global.TransCoordFromScrren(a);
        Rect b = new Rect(mDragedItem.rect);
        b.x = a.x;
        b.y = a.y;
        mDragedItem.rect = KBN._Global.CalculateLeftTopFromCenter(b);
    	mDragedItem.rect.y = mDragedItem.rect.y - mDragedItem.rect.height / 2;
        return;
    }

    /// <summary>
    /// HideTip runs first and returns true if any tip was open, so a click closes an open tip
    /// instead of opening another one. The tip opens only when nothing was open, the item is not
    /// the one already shown and the skill tip is closed.
    /// </summary>
    private void OnShortPressed(GearScrollViewItem item)
    {
        if (item == null)
            return;
        if (item.tagItem.type == GearScrollViewItem.ItemType.Placeholder)
            return;
        if (!this.HideTip() && item != showItem && !armPanel.tip.IsShow())
            this.ShowTip(item);
        return;
    }

    /// <summary>
    /// Releasing over an empty part of the panel or a button cancels the drag. The copy is
    /// destroyed and Add refreshes the list so the arm shows again.
    /// </summary>
    private void OnOnlyWindowRelease()
    {
        isBonusTip = false;
        if (mDragedItem != null)
        {
            this.DestroyDragedItem();
            this.Add();
        }

        return;
    }

    private void OnOnlyWindowMove()
    {
        return;
    }

    private void OnOnlyWindowPress()
    {
        return;
    }

    /// <summary>
    /// A copy without tag data is simply discarded. A copy dragged from the ordinary list also
    /// triggers a list refresh so it reappears.
    /// </summary>
    private void OnScrollRelease()
    {
        if (mDragedItem == null)
            return;
        if (RuntimeServices.EqualityOperator(mDragedItem.tagItem, null))
            this.DestroyDragedItem();
        else
        {
            if (mDragedItem.tagItem.sourceType == GearScrollViewItem.ItemType.Normal)
                this.Add();
            this.DestroyDragedItem();
        }

        return;
    }

    public override void OnButtonMove(ArmSkillButton button)
    {
        return;
    }

    public override void OnButtonRelease(ArmSkillButton button)
    {
        if (mDragedItem != null)
        {
            this.DestroyDragedItem();
            this.Add();
        }

        return;
    }

    /// <summary>
    /// The skill with ID 20000000 only closes tips. Any other skill toggles the skill tip for the
    /// current arm, with HideTip's return value acting as the toggle.
    /// </summary>
    public override void OnButtonClicked(ArmSkillButton button)
    {
        if (button == null)
            return;
        if (RuntimeServices.EqualityOperator(button.Skill, null))
            return;
        if (button.Skill.ID == 20000000)
            this.HideTip();
        else if (!this.HideTip() && !armPanel.armtip.IsShowTip())
            this.ShowArmPanelTip(button, GearData.Instance().CurrentArm, button.Skill);
        return;
    }

    public override void SetReceiverActiveFunction(Action<GestureReceiver> Activated)
    {
        receiverActivated = Activated;
        return;
    }

    /// <summary>
    /// The empty name never matches the names OnGesture checks, so this panel always falls through
    /// to the generic handlers.
    /// </summary>
    public override String GetName()
    {
        return String.Empty;
    }

    public override Boolean IsVisible()
    {
        return this.visible;
    }

    private void InitAbsoluteRect()
    {
        mAbsoluteRect = new Rect(0, 0, 640, 960);
        return;
    }

    public override Rect GetAbsoluteRect()
    {
        return mAbsoluteRect;
    }

    public override Int32 GetZOrder()
    {
        return 0;
    }

    public override void SetTouchableActiveFunction(Action<ITouchable> Activated)
    {
        mActivated = Activated;
        return;
    }

    /// <summary>
    /// Called at the start of every Draw, so GestureManager hears each frame that this panel is
    /// active as touchable and receiver. The callbacks arrive through the two Set...ActiveFunction
    /// methods.
    /// </summary>
    private void DrawInterface()
    {
        if (mActivated != null)
            mActivated(this);
        if (receiverActivated != null)
            receiverActivated(this);
        return;
    }

    private void InitArmPanel()
    {
        armPanel.armtip = gearTip;
        armPanel.Init();
        return;
    }

    /// <summary>
    /// armSelect drives both the arc selector and weaponsView, and starts with armSort's current
    /// sort function. Selecting an arm pulses the highlight frame, which blocks gestures until the
    /// pulse ends.
    /// </summary>
    private void InitArcControl()
    {
        armSelect = new GearArmSelect();
        armSelect.arcSelectControl = arcSelectControl;
        armSelect.weaponsView = weaponsView;
        armSelect.sortFunction = armSort.SortFunction;
        armSelect.OnSelect = delegate(Int32 index) {
            this.OnArmSelect(index);
        };
        armSelect.ArmsType = GearArmSelect.ArmsState.CurrentArms;
        armSelect.ShowRedRect = false;
        armSelect.Init();
        GestureManager.Instance().RegistTouchable(arcSelectControl);
        return;
    }

    private void OnArmSelect(Int32 index)
    {
        Hilighten();
        this.HideTip();
    }

    private void UpdateArcSelect()
    {
        armSelect.Update();
    }

    /// <summary>
    /// Arc input is disabled during a drag so the arc cannot rotate under a dragged arm.
    /// </summary>
    private void DrawArcSelect()
    {
        if (mDragedItem != null)
            armSelect.DisableInput = true;
        else
            armSelect.DisableInput = false;
        armSelect.Draw();
        return;
    }

    public override GearArmSelect ArmSelect
    {
        get
        {
            return armSelect;
        }
    }

    private void InitSequenceButton()
    {
        armSort = new GearArmSort();
        armSort.sequenceButton = sequenceButton;
        armSort.OnSortChanged = new CallableAction(delegate() {
            this.OnSortChanged();
        });
        armSort.Init();
        return;
    }

    /// <summary>
    /// The new sort function is copied before the highlight starts. OnFlashFinish then resets
    /// armSelect, which rebuilds the list with the new order.
    /// </summary>
    private void OnSortChanged()
    {
        armSelect.sortFunction = armSort.SortFunction;
        Hilighten();
        return;
    }

    private void DrawSequenceButton()
    {
        armSort.Draw();
        return;
    }

    /// <summary>
    /// The shared template item is tagged Normal before the list is built from it, so list entries
    /// start as ordinary arms that can be dragged and fed.
    /// </summary>
    private void InitWeaponsView()
    {
        weaponsView.SetZOrder(1);
        GearScrollViewItem.Tag a = new GearScrollViewItem.Tag();
        a.type = GearScrollViewItem.ItemType.Normal;
        GearItems.Instance().item.tagItem = a;
        GearItems.Instance().item.Init();
        weaponsView.Init(GearItems.Instance().item);
        GestureManager.Instance().RegistTouchable(weaponsView);
        canItem = true;
        return;
    }

    /// <summary>
    /// Add and Remove both refresh the current list through armSelect.UpdateCurrent. The two names
    /// only mark whether an arm is returning to the list or leaving it.
    /// </summary>
    private void Add()
    {
        armSelect.UpdateCurrent() ;
        return;
    }

    private void Remove()
    {
        armSelect.UpdateCurrent();
        return;
    }

    private void Clear()
    {
        weaponsView.Clear();
        return;
    }

    /// <summary>
    /// singleTip closes itself after StopTime 1 second. It carries the "no attribute" message shown
    /// by SwallowArm.
    /// </summary>
    private void InitTip()
    {
        gearTip = new GearArmTip();
        gearTip.tip = tip;
        gearTip.Init();
        tipItem = null;
        singleTip.Init();
        singleTip.StopTime = 1f;
        currentButton = null;
        tip.CompareRequire = false;
        return;
    }

    private void DrawTip()
    {
        gearTip.Draw();
        singleTip.Draw();
        return;
    }

    /// <summary>
    /// No tip appears during a guided sequence. The highlighted item and showItem record which tip
    /// is open, for HideTip and OnShortPressed.
    /// </summary>
    private void ShowTip(GearScrollViewItem item)
    {
        tip.CompareRequire = false;
        if (NewFteMgr.Instance().IsDoingFte)
            return;
        gearTip.SetIsShowCompare(false);
        gearTip.ShowTip(item.TheArm);
        tipItem = item;
        tipItem.Hilighten();
        showItem = item;
        return;
    }

    private void ShowArmPanelTip(ArmSkillButton button, Arm arm, ArmSkill skill)
    {
        if (button == null)
            return;
        if (RuntimeServices.EqualityOperator(arm, null))
            return;
        if (RuntimeServices.EqualityOperator(skill, null))
            return;
        armPanel.tip.TheArm = arm;
        armPanel.tip.Skill = skill;
        currentButton = button;
        currentButton.Hilighten();
        armPanel.tip.Show();
    }

    /// <summary>
    /// Closes every open tip and darkens the last skill button. It returns true if any tip was
    /// open. For example, with only cannotEquipTips open it hides that tip and returns true, and
    /// with nothing open it returns false. Callers use the result as a toggle.
    /// </summary>
    private Boolean HideTip()
    {
        Boolean a = false;
        if (currentButton != null)
            currentButton.Darken();
        if (gearTip.IsShowTip())
        {
            gearTip.CloseTip();
            if (tipItem != null)
                tipItem.Darken();
            showItem = null;
            a = true;
        }

        if (armPanel.tip.IsShow())
        {
            armPanel.tip.Hide();
            a = true;
        }

        if (singleTip.IsShow())
        {
            singleTip.Hide();
            a = true;
        }

        Boolean b;
        if (cannotEquipTips.IsShow())
        {
            cannotEquipTips.Hide();
            b = true;
        }
        else
            b = a;
        return b;
    }

    /// <summary>
    /// weaponsView stops updating during a drag so the list does not scroll under the dragged arm.
    /// The idle and canEat timers advance every frame here.
    /// </summary>
    public override void Update()
    {
        this.UpdateArcSelect();
        if (mDragedItem == null)
            weaponsView.Update();
        this.UpdateTransition();
        armPanel.Update();
        this.UpdateFlash();
        this.UpdateFlashMain();
        this.UpdateFloating();
        this.UpdateFlashHilight();
        this.UpdateSkillButton();
        this.UpdateBonus();
        singleTip.Update();
        this.UpdateEventTime();
        cannotEquipTips.Update();
        this.UpdateCanTime();
        this.UpdateTimer();
        this.UpdateHelp();
        return;
    }

    /// <summary>
    /// Draw order sets layering. The drag copy, floating texts, tips, help text and cannotEquipTips
    /// come last so they cover the list, panel and carousel.
    /// </summary>
    public override int Draw()
    {
        this.DrawInterface();
        scrollBackground.Draw();
        weaponsView.Draw();
        armSort.Draw();
        forwardButton.Draw();
        backwardButton.Draw();
        this.DrawSkillButton();
        armPanel.Draw();
        this.DrawTransition();
        this.DrawArcSelect();
        this.DrawFlash();
        this.DrawFlashMain();
        this.DrawFlashHilight();

        this.DrawBonus();
        this.DrawOcupied();
        this.DrawDragedItem();
        this.DrawFloating();
        this.DrawTip();
        this.DrawHelp();
        cannotEquipTips.Draw();
        return 0;
    }

    /// <summary>
    /// Undoes OnSelect's registrations as well as the weaponsView and arc selector registrations
    /// from Init. It hides tips and destroys the flash clones.
    /// </summary>
    public override void OnPopOver()
    {
        this.HideTip();
        armPanel.OnPopOver();
        GestureManager.Instance().RemoveTouchable(this);
        GestureManager.Instance().RemoveTouchable(weaponsView);
        GestureManager.Instance().RemoveReceiver(this);
        GestureManager.Instance().RemoveTouchable(arcSelectControl);
        GearData.Instance().RemoveArmListener(this);
        this.OnPopOverFlash();
        transition.OnPopOver();
        flashMain.OnPopOver();
        weaponsView.Clear();
        return;
    }

    public override void OnPush(Object param)
    {
        this.OnSelect();
        return;
    }

    /// <summary>
    /// Closes tips and stops the arc selector while the tab is not active.
    /// </summary>
    public override void OnInActive()
    {
        this.HideTip();
        armSelect.Stop();
        return;
    }

    private void InitTimer()
    {
        timer = new Timer();
        timer.Init();
        timer.OnTime = delegate(Int32 t, Object p) {
            this.OnTime(t, p);
        };
        return;
    }

    /// <summary>
    /// Only a positive t has an effect: the list stops updating and the timer stops.
    /// </summary>
    private void OnTime(Int32 t, Object p)
    {
        if (t <= 0)
            return;
        weaponsView.updateable = false;
        timer.Stop();
        return;
    }

    private void UpdateTimer()
    {
        timer.Update();
        return;
    }

    /// <summary>
    /// Writes a fixed zero-size rect into the public Destination field and returns it as the end
    /// point of the line animation.
    /// </summary>
    private Rect CalculateDestination()
    {
        Destination.x = 319;
        Destination.y = 403;
        Destination.width = 0;
        Destination.height = 0;
        return Destination;
    }

    /// <summary>
    /// Moves the drag copy from where it was dropped to the fixed destination. isAnimated blocks
    /// drag input until OnLineFinish.
    /// </summary>
    private void LineAnimate()
    {
        if (mDragedItem == null)
            return;
        Rect a = new Rect(mDragedItem.rect);
        Rect b = new Rect(this.CalculateDestination());       
        UIObject c = mDragedItem;
        
        lineAnimation = GUIAnimationManager.Instance().CreateLineAnimation(OnLineFinish, a, b, c);
        lineAnimation.SetDefault(true);
        lineAnimation.From = a;
        lineAnimation.To = b;
        lineAnimation.TheObject = c;
        GUIAnimationManager.Instance().Start(lineAnimation, 0, 1.8f, -1.35f);
        isAnimated = true;
        return;
    }

    /// <summary>
    /// Clears the flag even when the copy is already gone, so drag input never stays blocked.
    /// </summary>
    private void OnLineFinish()
    {
        isAnimated = false;
        if (mDragedItem == null)
            return;

        this.Remove();
        this.DestroyDragedItem();
        return;
    }

    /// <summary>
    /// Shortcut for feeding. It starts a drag on the item, places it at the pointer and, for an
    /// ordinary arm, swallows it at once. OnLongPress makes no copy for placeholders or the Current
    /// item, so the swallow step does not reach them through this call.
    /// </summary>
    public virtual void OnDoubleClick(GearScrollViewItem item)
    {       
        if (!IsCanOpItemByFte(item))
            return;
        this.HideTip();
        this.OnLongPress(item);
        this.OnLongMove();
        isBonusTip = false;
        if (mDragedItem != null)
        {
            if (mDragedItem.tagItem.sourceType == GearScrollViewItem.ItemType.Normal)
               this.SwallowArm();   
        }
    }

    /// <summary>
    /// The transition reports its end through OnFinish, which moves GearData to the neighbouring
    /// arm. The flip buttons trigger full swipes in one step.
    /// </summary>
    private void InitTransition()
    {
        transition = new KnightTransition();
        transition.OnTransitionFinish = OnFinish;
        armPanel.CanShowArm = true;
        transition.Init();
        forwardButton.OnClick = new Action(ForwardClick);
        backwardButton.OnClick = new Action(BackwardClick);
        forwardButton.alphaEnable = true;
        backwardButton.alphaEnable = true;
        forwardButton.alpha = 1;
        backwardButton.alpha = 1;
        return;
    }

    /// <summary>
    /// Starts a swipe with the previous, current and next arms and hides armPanel's own centre arm
    /// while the transition draws them. It is refused during a drag, during the experience
    /// animation and while a transition already runs.
    /// </summary>
    private void Begin()
    {
        if (mDragedItem != null)
            return;
        if (isComposedAnimated)
            return;
        if (transition.IsTransiting)
            return;
        Arm a = GearData.Instance().PreviousArm;
        Arm b = GearData.Instance().NextArm;
        Arm c = GearData.Instance().CurrentArm;
        if (!transition.IsTransiting)
   	        armPanel.CanShowArm = false;
        transition.Begin(armPanel.centerArm, new Arm[] {a, c, b});
        return;
    }

    private void Finish()
    {
        transition.Finish();
        return;
    }

    private void Finish(Double destination)
    {
        transition.Finish(destination);
        return;
    }

    /// <summary>
    /// Ignored at the last arm or during a drag. Finish(1) drives the swipe toward the next arm.
    /// For BackwardClick, Finish(-1) drives it toward the previous arm.
    /// </summary>
    private void ForwardClick()
    {
        if (RuntimeServices.EqualityOperator(GearData.Instance().NextArm, null))
            return;
        if (mDragedItem != null)
            return;
        this.Begin();
        this.Finish(1);
        return;
    }

    private void BackwardClick()
    {
        if (RuntimeServices.EqualityOperator(GearData.Instance().PreviousArm, null))
            return;
        if (mDragedItem != null)
            return;
        this.Begin();
        this.Finish(-1);
        return;
    }

    /// <summary>
    /// Dims a flip button to alpha 0.2 when no arm lies on its side. Both buttons dim when there is
    /// only one arm.
    /// </summary>
    private void TransitionOnArmChanged()
    {
        if (RuntimeServices.EqualityOperator(GearData.Instance().NextArm, null))
            forwardButton.alpha = 0.2f;
        else
            forwardButton.alpha = 1;
        if (RuntimeServices.EqualityOperator(GearData.Instance().PreviousArm, null))
            backwardButton.alpha = 0.2f;
        else
            backwardButton.alpha = 1;
        return;
    }

    /// <summary>
    /// Sides 1 and -1 shift GearData to the next or previous arm. Any other value only shows the
    /// centre arm again.
    /// </summary>
    private void OnFinish(Int32 side)
    {
        armPanel.CanShowArm = true;
        if(side == -1)
            GearData.Instance().ShiftPreviousArm(); // 位置变更
        if(side == 1)
            GearData.Instance().ShiftNextArm();
        return;
    }

    private void UpdateTransition()
    {
        transition.Update();
        return;
    }

    private void DrawTransition()
    {
        transition.Draw();
        return;
    }

    /// <summary>
    /// During a drag the carousel is finished instead of following input, so the drag never moves
    /// it.
    /// </summary>
    private void InputCurrent()
    {
        if (mDragedItem != null)
            this.Finish();
        else
	    	transition.InputCurrent();
        return;
    }

    private void SetCanEat(Boolean c)
    {
        canEat = c; // 是否可以吃(强化、升级等)
        if (!canEat)
            canTime = 0;
        return;
    }

    /// <summary>
    /// Re-enables feeding once canTime exceeds 15 seconds. At exactly 15.0 it stays blocked.
    /// canTime keeps its value afterwards until the next SetCanEat(false) zeroes it.
    /// </summary>
    private void UpdateCanTime()
    {
        if (!canEat)
        {
            canTime += Time.deltaTime;
            if (!(canTime <= 15))
                canEat = true;
        }
        return;
    }

    /// <summary>
    /// id is the PlayerID of the arm being fed. Feeding is blocked until a reply or a choice. Arms
    /// that WillReConsider flags need confirmation, except when the guide forbids menu events,
    /// where RareOK runs directly.
    /// </summary>
    private void Save(Int32 id)
    {
        if (RuntimeServices.EqualityOperator(GearData.Instance().CurrentArm, null))
            return;
        this.SetCanEat(false);
        backDrag = null;
        saveid = id;
        backDrag = mDragedItem;
        this.DestroyDragedItem();
        Arm a = GearManager.Instance().GearWeaponry.GetArm(id);
        if (this.WillReConsider(a))
        {
            if (NewFteMgr.Instance().IsForbidMenuEvent)
                this.RareOK();
            else
                this.OpenRareDialog();
        }
        else
            this.RareOK();
        return;
    }

    /// <summary>
    /// Three outcomes: while canEat is false the arm returns to the list. When the panel can take
    /// experience the arm is saved for feeding. Otherwise it returns and singleTip explains that
    /// the arm adds nothing.
    /// </summary>
    private void SwallowArm()
    {
        if (!canEat)
        {
            if (mDragedItem != null)
            {
                this.Add();
                this.DestroyDragedItem();
            }
            return;
        }

        if (armPanel.CanEat())
        {
            this.Save(mDragedItem.TheArm.PlayerID);
            return;
        }

        if (mDragedItem != null)
        {
            this.Add();
            this.DestroyDragedItem();
            singleTip.setInfoContent(Datas.getArString("Gear.EquipmentNoAttributPopDesc"));
            singleTip.Show();
        }

        return;
    }

    /// <summary>
    /// True for a non-null arm whose StarLevel is at least LevelTip, or whose total rare reaches
    /// RareTotal. With LevelTip 3, an arm at star level 1 below RareTotal gives false, and one at
    /// level 3 gives true. Null gives false.
    /// </summary>
    private Boolean WillReConsider(Arm arm)
    {
        return (!RuntimeServices.EqualityOperator(arm, null) ? arm.StarLevel < GearManager.Instance().LevelTip ? GearManager.Instance().GetTotalArmRare(arm) < GearManager.Instance().RareTotal ? 0 : 1 : 1 : 0) != 0;
    }

    /// <summary>
    /// Feeding is allowed again and the list is refreshed so the declined arm shows again.
    /// </summary>
    private void RareCancel()
    {
        this.SetCanEat(true);
        armSelect.UpdateCurrent();
        return;
    }

    /// <summary>
    /// Gives up when the current arm is missing from the weaponry, or when it is the arm chosen as
    /// food. Otherwise it restores the drag copy for the line animation, removes the fed arm
    /// locally and sends the request. The reply arrives in OnUnLockOK or OnUnLockNotOK.
    /// </summary>
    private void RareOK()
    {
        this.SetCanEat(true);
        Int32 a = GearData.Instance().CurrentArm.PlayerID;
        if (RuntimeServices.EqualityOperator(GearManager.Instance().GearWeaponry.GetArm(a), null))
            return;
        if (a == saveid)
            return;
        mDragedItem = backDrag;
        backDrag = null;

        NewFteMgr.Instance().OnTraceDragDropDone(mDragedItem, GearScrollViewItem.ItemType.Normal); //武器第一次吞噬武器的引导完成

        this.LineAnimate();
        this.Remove();
        Arm b = GearManager.Instance().GearWeaponry.GetArm(saveid);
        GearManager.Instance().GearWeaponry.RemoveArm(b);
        GearData.Instance().RemoveArm(b);
        GearNet.Instance().knightGearUnlockSkill(a, new Int32[] {saveid});
        return;
    }

    /// <summary>
    /// A null new arm is ignored. Otherwise the panel, flip buttons and list follow the new current
    /// arm.
    /// </summary>
    public override void OnCurrentArmChanged(Arm o, Arm n)
    {
        if (RuntimeServices.EqualityOperator(n, null))
            return;
        armPanel.TheArm = n;
        this.TransitionOnArmChanged();
        if (!RuntimeServices.EqualityOperator(armSelect, null))
            armSelect.UpdateCurrent();

        return;
    }

    public override void OnExperenceChanged(Int32 o, Int32 n)
    {
        return;
    }

    private void InitScrollBackground()
    {
        scrollBackground.useTile = false;
        scrollBackground.setBackground("tool bar_bottom", TextureType.BACKGROUND);
        scrollBackground.Init();
        return;
    }

    /// <summary>
    /// Runs each time the tab opens. It restarts the help text, rebuilds the list for the current
    /// type, syncs panel experience, and registers with GestureManager and as a GearData arm
    /// listener.
    /// </summary>
    public override void OnSelect()
    {
        tipHelp.Begin();
        tipHelp2.Begin();
        if (!RuntimeServices.EqualityOperator(armSelect, null))
        {
            armSelect.Reset = true;
            armSelect.SetArmType(armSelect.CurrentType);
            armSelect.UpdateCurrent();
        }

        this.OnCurrentArmChanged(null, GearData.Instance().CurrentArm);
        armPanel.OnExperenceChanged(GearData.Instance().Experence);
        GestureManager.Instance().RegistReceiver(this);
        GestureManager.Instance().RegistTouchable(this);
        GearData.Instance().AddArmListener(this);
        return;
    }

    /// <summary>
    /// One clone of flash per skill slot, inset 15 pixels on each side and offset by the panel
    /// origin. A slot at (10, 20, 100, 100) in a panel at (50, 60) gives (75, 95, 70, 70). Each
    /// screenplay stores its label and index so the shared callbacks know which slot fired.
    /// </summary>
    private void InitFlash()
    {
        flashes = new FlashLabel[UnityScript.Lang.Extensions.get_length(armPanel.skills)];
        Int32 a = 0;
        while (a < UnityScript.Lang.Extensions.get_length(armPanel.skills))
        {
            flashes[a] = (FlashLabel)UnityEngine.Object.Instantiate(flash);
            flashes[a].Init();
            flashes[a].rect = new Rect(armPanel.skills[a].rect);
            flashes[a].rect.width = flashes[a].rect.width - 30;
            flashes[a].rect.height = flashes[a].rect.height - 30;
            flashes[a].rect.x = flashes[a].rect.x + armPanel.rect.x + 15;
            flashes[a].rect.y = flashes[a].rect.y + armPanel.rect.y + 15;
            flashes[a].useTile = true;
            flashes[a].tile = TextureMgr.instance().ElseIconSpt().GetTile("city_background2");
            flashes[a].mystyle.normal.textColor = new UnityEngine.Color(0.05490196f, 0.8901961f, 0.0627451f, 1f);
            flashes[a].SetVisible(false);
            flashes[a].From = 0.5f;
            flashes[a].To = 0.8f;
            flashes[a].Times = 3;
            flashes[a].Screenplay.OnBegin = delegate(IScreenplay sp) {
                this.OnBeginFlash(sp);
            };
            flashes[a].Screenplay.OnPlayFinish = delegate(IScreenplay sp) {
                this.FlashFinish(sp);
            };
            flashes[a].Screenplay.SetValue("flash", flashes[a]);
            flashes[a].Screenplay.SetValue("index", a);
            a += 1;
        }
        // Built empty here. OnUnLockOK fills it with bar segments and slot flashes for each reply.
        progressScreenplay = new IComposedScreenplay(null);
        progressScreenplay.Init();
        progressScreenplay.OnBegin = delegate(IScreenplay sp) {
            this.OnComposedBegin(sp);
        };
        progressScreenplay.OnPlayFinish = delegate(IScreenplay sp) {
            this.OnComposedFinish(sp);
        };
        this.Darken();
        return;
    }

    /// <summary>
    /// Two modes. When isBonusTip is set and this slot was picked in OnBeginMainFlash ("flashindex"
    /// equals "index"), the label itself previews the might gain. Otherwise it is a real level-up:
    /// a sound plays and floatingSmall shows the gain under the slot. Slot index b maps to arm
    /// level b + 1.
    /// </summary>
    private void OnBeginFlash(IScreenplay screenplay)
    {
        FlashLabel a = screenplay.GetValue("flash") as FlashLabel;
        int b = KBN._Global.INT32(screenplay.GetValue("index"));
        Int32 c = KBN._Global.INT32(screenplay.GetValue("flashindex"));
        Arm d = null;
        if (a == null)
            return;
        a.SetVisible(true);
        a.txt = String.Empty;
        bonus.Begin();
        d = GearData.Instance().CurrentArm;
        if (isBonusTip && c == b)
        {
            a.txt = string.Format(Datas.getArString("Gear.EquipmentMightPlus"), GearManager.Instance().GetArmLvMight(d.GDSID, b + 1));
            a.mystyle.normal.textColor = new UnityEngine.Color(0.05490196f, 0.8901961f, 0.0627451f, 1f);
            a.mystyle.alignment = TextAnchor.MiddleCenter;
        }
        else
        {
            isLevelupTip = true;
            SoundMgr.instance().PlayRelativeToGear("KBN_2_UnlockGear_v01");
            floatingSmall.txt = string.Format(Datas.getArString("Gear.EquipmentMightPlus"), GearManager.Instance().GetArmLvMight(d.GDSID, b + 1));
            floatingSmall.mystyle.normal.textColor = new UnityEngine.Color(0.05490196f, 0.8901961f, 0.0627451f, 1f);
            floatingSmall.BackRect = new Rect(a.rect.x, a.rect.y + a.rect.height / 2, a.rect.width, 20);
            floatingSmall.Begin();
        }

        return;
    }

    /// <summary>
    /// During a preview the picked slot restarts itself, so it keeps flashing while the drag lasts.
    /// Otherwise the flash is reset to 3 repeats, hidden, and "flashindex" becomes -1, so its next
    /// start uses the level-up branch.
    /// </summary>
    private void FlashFinish(IScreenplay screenplay)
    {
        FlashLabel a = null;
        Int32 b = 0;
        a = screenplay.GetValue("flash") as FlashLabel;
        b = KBN._Global.INT32(screenplay.GetValue("index"));
        Int32 d = 0;
        d = KBN._Global.INT32(screenplay.GetValue("flashindex"));
        if (a == null)
            return;
        isLevelupTip = false;
        if (isBonusTip && d == b)
            a.Begin();
        else
        {
            a.Times = 3;
            a.SetVisible(false);
            screenplay.SetValue("flashindex", -1);
        }

        return;
    }

    /// <summary>
    /// Also advances the composed animation and copies its progress to the experience bar every
    /// frame.
    /// </summary>
    private void UpdateFlash()
    {
        int a = 0;
        while (a < UnityScript.Lang.Extensions.get_length(armPanel.skills))
        {
            flashes[a].Update();
            a += 1;
        }

        progressScreenplay.Update();
        this.UpdateProgress();

        return;
    }

    /// <summary>
    /// Slot flashes are drawn only during a preview or a real level-up.
    /// </summary>
    private void DrawFlash()
    {
        if (!isLevelupTip && !isBonusTip)
            return;
        Int32 a = 0;
        while (a < UnityScript.Lang.Extensions.get_length(armPanel.skills))
        {
            flashes[a].Draw();
            a += 1;
        }

        return;
    }

    private void OnPopOverFlash()
    {
        Int32 a = 0;
        while (a < UnityScript.Lang.Extensions.get_length(armPanel.skills))
        {
            flashes[a].OnPopOver();
            UIObject.TryDestroy(flashes[a]);
            a += 1;
        }

        return;
    }

    /// <summary>
    /// Same inset layout over the panel's centre arm. Any previous flashMain is popped over first,
    /// so a repeated Init does not leave two main flashes.
    /// </summary>
    private void InitFlashMain()
    {
        if (flashMain != null)
        {
            flashMain.OnPopOver();
            flashMain = null;
        }
        
        flashMain = (FlashLabel)UnityEngine.Object.Instantiate(flash);
        flashMain.Init();
        flashMain.rect = new Rect(armPanel.centerFore.rect);
        flashMain.rect.width = flashMain.rect.width - 30;
        flashMain.rect.height = flashMain.rect.height - 30;
        flashMain.rect.x = flashMain.rect.x + armPanel.rect.x + 15;
        flashMain.rect.y = flashMain.rect.y + armPanel.rect.y + 15;
        flashMain.useTile = true;
        flashMain.tile = TextureMgr.instance().ElseIconSpt().GetTile("city_background2");
        flashMain.mystyle.normal.textColor = new UnityEngine.Color(0.05490196f, 0.8901961f, 0.0627451f, 1f);
        flashMain.SetVisible(false);
        flashMain.From = 0.5f;
        flashMain.To = 0.8f;
        flashMain.Times = 3;
        flashMain.Screenplay.OnBegin = delegate(IScreenplay sp) {
            this.OnBeginMainFlash(sp);
        };
        flashMain.Screenplay.OnPlayFinish = delegate(IScreenplay sp) {
            this.MainFlashFinish(sp);
        };
        flashMain.Screenplay.SetValue("flash", flashMain);
        return;
    }

    private void BeginMainFlash()
    {
        flashMain.Begin();
        return;
    }

    /// <summary>
    /// Preview of feeding the dragged arm. It stops all slot flashes, shows the experience gain,
    /// and asks the panel which slots would level up between Experence and Experence plus the fed
    /// arm's ToExperence. If that returns [1, 2], flashes[1] and flashes[2] get their own index as
    /// "flashindex" and flash once. The returned values index flashes directly.
    /// </summary>
    private void OnBeginMainFlash(IScreenplay screenplay)
    {
        if (RuntimeServices.EqualityOperator(screenplay, null))
            return;
        object h = screenplay.GetValue("flash");
        if(!(h is FlashLabel))
            h = RuntimeServices.Coerce(h, typeof(FlashLabel));
        FlashLabel a = (FlashLabel)h;
        if (a == null)
            return;
        a.SetVisible(true);
        if (mDragedItem == null)
            return;
        if (RuntimeServices.EqualityOperator(mDragedItem.TheArm, null))
            return;
        Int32 b = 0;
        while (b < UnityScript.Lang.Extensions.get_length(flashes))
        {
            flashes[b].Screenplay.Stop();
            b += 1;
        }

        isBonusTip = true;
        a.txt = string.Format(Datas.getArString("Gear.EquipmentEXPPlus"), mDragedItem.TheArm.ToExperence);
        a.mystyle.normal.textColor = new UnityEngine.Color(0.05490196f, 0.8901961f, 0.0627451f, 1f);
        a.mystyle.alignment = TextAnchor.MiddleCenter;
        List<Int32> c = armPanel.GetLevelUpIndex(armPanel.Experence, armPanel.Experence + mDragedItem.TheArm.ToExperence);
        Int32 d = c.Count;
        if (d <= 0)
            return;
        Int32 e = 0;
        while (e < d)
        {
            Int32 g = c[e];
            flashes[g].Screenplay.SetValue("flashindex", g);
            flashes[g].Times = 1;
            flashes[g].Begin();
            e += 1;
        }

        return;
    }

    /// <summary>
    /// The main flash restarts for as long as a drag copy exists, and hides once the drag has
    /// ended.
    /// </summary>
    private void MainFlashFinish(IScreenplay screenplay)
    {
        isBonusTip = false;
        if (RuntimeServices.EqualityOperator(screenplay, null))
            return;
        object b = screenplay.GetValue("flash");
        if(!(b is FlashLabel))
            b = RuntimeServices.Coerce(b, typeof(FlashLabel));
        FlashLabel a = (FlashLabel)b;
        if (a == null)
            return;
        if (mDragedItem == null)
            a.SetVisible(false);
        else
            this.BeginMainFlash();
        return;
    }

    private void UpdateFlashMain()
    {
        if (mDragedItem == null)
            flashMain.SetVisible(false);
        flashMain.Update();
        return;
    }

    private void DrawFlashMain()
    {
        flashMain.Draw();
        return;
    }

    /// <summary>
    /// Only bar segments carry "isCircle", so the bar moves only while a segment plays and holds
    /// still during slot flashes. Segment values from 100 and to 200 with data.S 0.25 set the panel
    /// to 125.
    /// </summary>
    private void UpdateProgress()
    {
        object o = progressScreenplay.GetCurrentValue("isCircle");
        if (!RuntimeServices.EqualityOperator(o, null))
        {
            Double a = KBN._Global.DOULBE64(progressScreenplay.GetCurrentValue("from"));
            Double c = KBN._Global.DOULBE64(progressScreenplay.GetCurrentValue("to"));
            armPanel.OnExperenceChanged((Int32)(((progressScreenplay.data.S) * (c - a)) + a));
        }

        return;
    }

    private void InitFloating()
    {
        floating.Init();
        floatingSmall.Init();
        isComposedAnimated = false;
        return;
    }

    /// <summary>
    /// floatingSmall is not drawn while a preview is active but the main flash is hidden.
    /// </summary>
    private void DrawFloating()
    {
        floating.Draw();
        if (!flashMain.isVisible() && isBonusTip)
             return;
        floatingSmall.Draw();
        return;
    }

    private void UpdateFloating()
    {
        floating.Update();
        floatingSmall.Update();
        return;
    }

    private void OnUnLockNotOK(String msg, String errorCode)
    {
        this.SetCanEat(true);
        if (errorCode.Equals("3116"))
        {
        }

        return;
    }

    /// <summary>
    /// Only replies for the current arm animate. The chain holds one bar segment per level boundary
    /// that old has not reached. A reached boundary adds the slot's flash, star level and might.
    /// Boundaries for slots with skill ID 20000000 are skipped. With thresholds [0, 100, 250, 500],
    /// old 80 and experence 300, the chain is 80 to 100, flash 0, 100 to 250, flash 1, then 250 to
    /// 300.
    /// </summary>
    private void OnUnLockOK(Int32 id, Int32 old, Int32 experence)
    {
        this.SetCanEat(true);
        if (GearData.Instance().CurrentArm.PlayerID != id)
        {
        }
        else
        {
            floating.txt = string.Format(Datas.getArString("Gear.EquipmentEXPPlus"), experence - old);
            floating.mystyle.normal.textColor = new UnityEngine.Color(0.05490196f, 0.8901961f, 0.0627451f, 1f);
            if (armPanel != null && armPanel.centerArm != null)
        	    floating.BackRect = new Rect(armPanel.centerArm.rect.x, armPanel.centerArm.rect.y + armPanel.centerArm.rect.height / 2, armPanel.centerArm.rect.width, 20);
            this.DestroyDragedItem();
            Int32[] a = armPanel.LevelExperence;
            if (RuntimeServices.op_Equality(a, null))
            {
            }
            else
            {
                if (old < experence)
                {
                    progressScreenplay.Clear();
                    progressScreenplay.SetValue("experence", experence);
                    Int32 i;
                    for (i = 1; i < UnityScript.Lang.Extensions.get_length(a); i++)
                    {
                        if (old < a[i])
                        {
                            if (GearData.Instance().CurrentArm.Skills[i - 1].ID == 20000000)
                            {
                                continue;
                            }
                            else
                            {
                                ArcOutScreenplay b = new ArcOutScreenplay();
                                b.Init();
                                Double c = Mathf.Max(a[i - 1], old);
                                // The segment stores itself under "isCircle", which only serves as
                                // a marker that UpdateProgress looks for.
                                b.SetValue("isCircle", b);
                                b.SetValue("from", c);
                                b.OnPlayFinish = OnPlayFinish;
                                b.Stop();
                                progressScreenplay.Add(b);
                                if (experence >= a[i])
                                {
                                    Double d = a[i];
                                    b.SetValue("to", d);
                                    flashes[i - 1].Screenplay.Stop();
                                    progressScreenplay.Add(flashes[i - 1].Screenplay);
                                    if (!RuntimeServices.EqualityOperator(GearData.Instance().CurrentArm, null))
                                        GearData.Instance().CurrentArm.StarLevel = i;
                                    Int64 g = GearManager.Instance().GetArmLvMight(GearData.Instance().CurrentArm.GDSID, i);
                                    // Might gained at each new level is added to the player's
                                    // might locally and stored as Int32.
                                    g += KBNPlayer.Instance().getMight();
                                    KBNPlayer.Instance().setMight((Int32)g);
                                    continue;
                                }
                                else if (experence < a[i])
                                {
                                    b.SetValue("to", experence);
                                    break;
                                }
                            }
                        }
                    }
                    progressScreenplay.Begin(0, 0, 6.2831854820251465f);

                    this.Remove();
                    this.Finish();
                }
            }
        }

        return;
    }

    private void OnPlayFinish(IScreenplay screenplay)
    {
    }

    /// <summary>
    /// Feeding and carousel swipes stay blocked until OnComposedFinish.
    /// </summary>
    private void OnComposedBegin(IScreenplay screenplay)
    {
        this.SetCanEat(false);
        isComposedAnimated = true;
        SoundMgr.instance().PlayRelativeToGear("KBN_3_ExpIncrease_v01"); //立即经验之后，进度条开始之前，发出音效
        return;
    }

    /// <summary>
    /// Allows feeding again, sets the panel to the final experience stored under "experence",
    /// points every slot flash back to FlashFinish and shows the floating experience text.
    /// </summary>
    private void OnComposedFinish(IScreenplay screenplay)
    {
        this.SetCanEat(true);
        isComposedAnimated = false;
        progressScreenplay.Clear();
        Int32 a = KBN._Global.INT32(progressScreenplay.GetValue("experence"));
        armPanel.OnExperenceChanged(a);
        Int32 e = 0;
        while (e < UnityScript.Lang.Extensions.get_length(armPanel.skills))
        {
            flashes[e].Screenplay.OnPlayFinish = FlashFinish;
            e += 1;
        }

        floating.Begin();
        return;
    }

    /// <summary>
    /// A frame around the scroll bar pulsing once. While it is visible IsGestureValid rejects
    /// gestures, and its end resets and refreshes armSelect.
    /// </summary>
    private void InitFlashHilight()
    {
        if (flashhilight == null)
            return;
        flashhilight.Init();
        flashhilight.From = 0.2f;
        flashhilight.To = 0.8f;
        flashhilight.Times = 1;
        flashhilight.Screenplay.OnPlayFinish = delegate(IScreenplay sp) {
            this.OnFlashFinish();
        };
        GearManager.Instance().SetImageNull(flashhilight);
        flashhilight.mystyle.normal.background = TextureMgr.instance().LoadTexture("kuang", TextureType.DECORATION);
        flashhilight.rect = new Rect(scrollBackground.rect);
        flashhilight.mystyle.border.left = 8;
        flashhilight.mystyle.border.right = 8;
        flashhilight.mystyle.border.top = 8;
        flashhilight.mystyle.border.bottom = 8;
        this.Darken();
        return;
    }

    public override void Hilighten()
    {
        if (flashhilight == null)
        	return;
        flashhilight.SetVisible(true);
        flashhilight.Begin();
        return;
    }

    public override void Darken()
    {
        if (flashhilight == null)
            return;
        flashhilight.SetVisible(false);
        return;
    }

    private void OnFlashFinish()
    {
        if (!RuntimeServices.EqualityOperator(armSelect, null))
        {
            armSelect.Reset = true;
            armSelect.UpdateCurrent();
        }

        this.Darken();
        return;
    }

    private void UpdateFlashHilight()
    {
        if (flashhilight == null)
            return;
        flashhilight.Update();
        return;
    }

    private void DrawFlashHilight()
    {
        if (flashhilight == null)
            return;
        flashhilight.Draw();
        return;
    }

    private void OpenRareDialog()
    {
        this.OpenDialog(Datas.getArString("Gear.UseGearPopDesc"), delegate(Object sender) {
            this.RareOK();
        }, delegate(Object sender) {
               this.RareCancel();
        });
        return;
    }

    /// <summary>
    /// The dialog's close button is hidden so the player must choose OK or cancel. Both paths call
    /// SetCanEat(true).
    /// </summary>
    private void OpenDialog(String content, Action<Object> okFunc, Action<Object> cancelFunc)
    {
        ConfirmDialog a = MenuMgr.getInstance().getConfirmDialog();
        a.setLayout(600, 380);
        a.setTitleY(60);
        a.setContentRect(70, 140, 0, 100);
        MenuMgr.getInstance().PushConfirmDialog(content, String.Empty, okFunc, cancelFunc, true);
        a.btnClose.SetVisible(false);
        return;
    }

    /// <summary>
    /// The touch rect extends 15 pixels beyond the button on each side. The high z-order and the
    /// name "skillbutton" let OnGesture pick it before other objects.
    /// </summary>
    private void InitSkillButton()
    {
        skillButton.Init();
        skillButton.mystyle.normal.background = TextureMgr.instance().LoadTexture("icon_i", TextureType.DECORATION);
        skillButton.SetName("skillbutton");
        skillButton.SetZOrder(1000);
        skillButton.TouchRect = new Rect(skillButton.rect.x - 15, skillButton.rect.y - 15, skillButton.rect.width + 30, skillButton.rect.height + 30);
        GestureManager.Instance().RegistTouchable(skillButton);
        return;
    }

    private void OnSkillButton(GestureManager.GestureEventType type, ITouchable item, Object time)
    {
        if (type == GestureManager.GestureEventType.MOUSEEVENT_CLICK)
        {
            if (NewFteMgr.Instance().IsDoingFte)
                return;
            this.OnSkillButtonClick();
        }
        else if (type == GestureManager.GestureEventType.MOUSEEVENT_MOVE)
        {
            this.OnLongMove();
        }
        else if (type == GestureManager.GestureEventType.MOUSEEVENT_RELEASE)
        {
            this.OnOnlyWindowRelease();
        }

        return;
    }

    private void OnSkillButtonClick()
    {
    	MenuMgr.getInstance().PushMenu("SkillInformationMenu", SkillInformationMenu.MenuType.Grade, "trans_horiz");
        return;
    }

    private void UpdateSkillButton()
    {
        skillButton.Update();
        return;
    }

    private void DrawSkillButton()
    {
        skillButton.Draw();
        return;
    }

    /// <summary>
    /// The flash sits over the panel's star area, offset by the panel origin and raised 5 pixels.
    /// It is drawn only during a preview or a level-up.
    /// </summary>
    private void InitBonus() //增加经验时，背景要闪烁，通知玩家在吞噬后，经验值可以增加
    {
        bonus.Init();
        bonus.From = 0.2f;
        bonus.To = 0.8f;
        bonus.Times = 3;
        bonus.mystyle.normal.background = TextureMgr.instance().LoadTexture("payment_light", TextureType.DECORATION);
        Rect a = new Rect(armPanel.star.rect);
        a.x = a.x + armPanel.rect.x;
        a.y = a.y + (armPanel.rect.y - 5);
        bonus.rect = a;
        bonus.SetVisible(false);
        bonus.Screenplay.OnPlayFinish = BonusFlashFinish;
        bonus.Screenplay.OnBegin = BonusFlashBegin;
        return;
    }

    private void UpdateBonus()
    {
        bonus.Update();
        return;
    }

    private void BonusFlashBegin(IScreenplay screenplay)
    {
        bonus.SetVisible(true);
        return;
    }

    private void BonusFlashFinish(IScreenplay screenplay)
    {
        bonus.SetVisible(false);
        return;
    }

    private void DrawBonus()
    {
        if (!isLevelupTip && !isBonusTip)
            return;
        bonus.Draw();
        return;
    }

    /// <summary>
    /// Unknown conditions keep the "Gear.KnightsOutside" text. The tip stays for 5 seconds.
    /// </summary>
    private void ShowCantEquipTips(GearEquipment.CantEquipCondition condition)
    {
        String a = "Gear.KnightsOutside";
        GearEquipment.CantEquipCondition b = condition;
        if (b == GearEquipment.CantEquipCondition.KNIGHT_OUTSIDE)
            a = "Gear.KnightsOutside";
        else if (b == GearEquipment.CantEquipCondition.KNIGHT_LV_NOT_MET)
            a = "Gear.KnightsLvNotMet";
        cannotEquipTips.StopTime = 5f;
        
        cannotEquipTips.setInfoContent(Datas.getArString(a));
        cannotEquipTips.Show();
        return;
    }

    /// <summary>
    /// A drag copy left without gestures for a full second, outside the line animation, is dropped
    /// and the list refreshed. With no copy, isAnimated is cleared.
    /// </summary>
    private void DrawDragedItem()
    {
        if (mDragedItem != null)
        {
            mDragedItem.Draw();
            if (!(eventTime < 1f) && !isAnimated)
            {
                this.DestroyDragedItem();
                armSelect.UpdateCurrent();
            }
        }
        else
            isAnimated = false;
        return;
    }

    /// <summary>
    /// Unloads the copy's icon texture unless the dragged arm has the current arm's GDSID. A copy
    /// with an icon therefore needs a non-null CurrentArm.
    /// </summary>
    private void DestroyDragedItem() //label虽然有销毁的方法，但是它的图片icon没有销毁
    {
        if (mDragedItem == null)
            return;
        if (mDragedItem.lblIcon != null && mDragedItem.TheArm.GDSID != GearData.Instance().CurrentArm.GDSID)
        {
            UnityEngine.Resources.UnloadAsset(mDragedItem.lblIcon.mystyle.normal.background);
        }
        mDragedItem.OnPopOver();
        mDragedItem = null;
        return;
    }

    private void UpdateEventTime()
    {
        eventTime += Time.deltaTime;
        return;
    }

    private void InitButton()
    {
        forwardButton.setNorAndActBG("gear_button_flip_right_normal", "gear_button_flip_right_down");
        backwardButton.setNorAndActBG("gear_button_flip_left_normal", "gear_button_flip_left_down");
        return;
    }

    /// <summary>
    /// tipHelp fades in once from alpha 0. tipHelp2 keeps From and To at 1 with Times 0. OnSelect
    /// restarts both each time the tab opens.
    /// </summary>
    private void InitHelp()
    {
        tipHelp.Init();
        tipHelp.From = 0f;
        tipHelp.To = 1f;
        tipHelp.Times = 1;
        tipHelp.Accelerate = 0.19634955f;
        tipHelp.txt = Datas.getArString("Gear.HelpStrengthen");
        tipHelp.alphaEnable = true;
        tipHelp.alpha = 0;
        
        tipHelp2.Init();
        tipHelp2.From = 1f;
        tipHelp2.To = 1f;
        tipHelp2.Times = 0;
        tipHelp2.Accelerate = 0.19634955f;
        tipHelp2.txt = Datas.getArString("Gear.StrenthenTip");
        return;
    }

    private void UpdateHelp()
    {
        tipHelp.Update();
        tipHelp2.Update();
        return;
    }

    private void DrawHelp()
    {
        tipHelp.Draw();
        tipHelp2.Draw();
        return;
    }
}
