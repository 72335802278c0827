/*
 * Routes touch gestures to registered UI elements as a lazily created singleton. Four recognizers
 * (long press, click, large-area click and slide) are polled from Draw, and each callback funnels
 * into OnGesture with an event type. OnGesture hit-tests the pointer, converted to a 640x960
 * space, against touchables that are sorted by descending z-order and were recently activated. It
 * then hands the hit list to every recently activated receiver. Activation is a countdown per
 * object: the object's callback sets it to 5 and each valid Draw lowers it by one. Two flags,
 * reset at each Draw, let one gesture suppress another within the same Draw.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class GestureManager : KBN.GestureManager
{
    private LongPressGesture longPress;
    private ClickGesture click;
    private ClickGesture largeAreaClick;
    private SlideGesture slide;
    private System.Collections.Generic.List<ITouchable> mTouchables;
    private System.Collections.Generic.List<GestureReceiver> mReceivers;
    /// <summary>
    /// Countdown per touchable; a hit is only taken while its value is above zero. Touchables never
    /// activated get an entry at 0 in UpdateActivated and keep falling below zero from there.
    /// </summary>
    private System.Collections.Generic.Dictionary<ITouchable, int> mActiveTouchables;
    private System.Collections.Generic.Dictionary<GestureReceiver, int> mActiveReceivers;
    /// <summary>
    /// Touchables found null during OnGesture; they are removed only after dispatch, so mTouchables
    /// is not changed while it is being enumerated.
    /// </summary>
    private System.Collections.Generic.List<ITouchable> mToDelete;
    /// <summary>
    /// Becomes false after a long press fires, which blocks slide presses until the next Draw
    /// resets it.
    /// </summary>
    private bool mCanInvoke;
    /// <summary>
    /// Reused hit list passed by reference to each receiver; it is cleared at the start of every
    /// OnGesture, so a receiver that keeps it sees its contents change.
    /// </summary>
    private System.Collections.Generic.List<ITouchable> mList;
    /// <summary>
    /// Becomes false after a click fires, which blocks large-area clicks and double clicks until
    /// the next Draw resets it.
    /// </summary>
    private bool mCanClick;
    
    /// <summary>
    /// Private so instances come only from Instance; all collections are built before the Init
    /// calls wire up the recognizer callbacks that use them.
    /// </summary>
    private GestureManager()
    {
        GestureManager gestureManager = this;
        longPress = new LongPressGesture();
        click = new ClickGesture();
        largeAreaClick = new ClickGesture();
        slide = new SlideGesture();
        mTouchables = new System.Collections.Generic.List<ITouchable>();
        mReceivers = new System.Collections.Generic.List<GestureReceiver>();
        mActiveTouchables = new System.Collections.Generic.Dictionary<ITouchable, int>();
        mActiveReceivers = new System.Collections.Generic.Dictionary<GestureReceiver, int>();
        mToDelete = new System.Collections.Generic.List<ITouchable>();
        mCanInvoke = true;
        mList = new System.Collections.Generic.List<ITouchable>();
        gestureManager.InitLongPress();
        gestureManager.InitClick();
        gestureManager.InitSlide();
        gestureManager.InitLargeAreaClick();
        mCanInvoke = true;
        mCanClick = true;
        base.Enable = true;
    }
    
    private void InitLongPress()
    {
        longPress.Init();
        // Each delegate unpacks the argument array, casting the first item to the recognizer and
        // passing the second through as the event payload.
        longPress.OnLongPress = new CallableDelegate(args => OnLongPress((LongPressGesture)args[0], args[1]));
        longPress.OnLongPressRelease = new CallableDelegate(args => OnLongRelease((LongPressGesture)args[0], args[1]));
        longPress.OnMove = new CallableDelegate(args => OnLongMove((LongPressGesture)args[0], args[1]));
        longPress.Enable = true;
        longPress.area = new Rect(0, 0, 0, 0);
        // The Android check runs after the low-end check, so a low-end Android device gets 0.5
        // rather than 1.
        longPress.timeSpan = 0.4f;
        if (global::KBN._Global.IsLowEndProduct()) longPress.timeSpan = 1;
        if (RuntimePlatform.Android == Application.platform) longPress.timeSpan = 0.5f;
    }
    
    private void InitSlide()
    {
        slide.Init();
        slide.OnSlidePress = new CallableDelegate(args => OnSlidePress((SlideGesture)args[0], args[1]));
        slide.OnSlideOver = new CallableDelegate(args => OnSlideRelease((SlideGesture)args[0], args[1]));
        slide.OnSlide = new CallableDelegate(args => OnSlideMove((SlideGesture)args[0], args[1]));
        slide.Enable = true;
    }
    
    private void InitClick()
    {
        click.Init(new Rect());
        click.OnClicked = OnClicked;
        click.Enable = true;
        click.Diff = (object)6f;
        click.OnDoubleClicked = OnDoubleClicked;
        click.ReleaseTime = 0.4f;
        click.doubleClickTimeSpan = 0.8f;
        // Same override order as the long press: the Android values (0.5 and 1.5) replace the
        // low-end ones (1 and 2) when both apply.
        if (global::KBN._Global.IsLowEndProduct())
        {
            click.ReleaseTime = 1;
            click.doubleClickTimeSpan = 2;
        }
        if (RuntimePlatform.Android == Application.platform)
        {
            click.ReleaseTime = 0.5f;
            click.doubleClickTimeSpan = 1.5f;
        }
    }
    
    private void InitLargeAreaClick()
    {
        // No timing values are set here, so this recognizer keeps the ones ClickGesture sets
        // itself.
        largeAreaClick.Init(new Rect());
        largeAreaClick.OnClicked = OnLargeAreaClicked;
        largeAreaClick.Enable = true;
        largeAreaClick.OnDoubleClicked = OnLargeAreaDoubleClicked;
    }
    
    /// <summary>
    /// Creates the instance on the first call and stores it in the base class's shared singleton
    /// field. The cast back throws InvalidCastException if that field holds another
    /// KBN.GestureManager subclass.
    /// </summary>
    public static GestureManager Instance()
    {
        if (RuntimeServices.EqualityOperator(global::KBN.GestureManager.singleton, (object)null)) global::KBN.GestureManager.singleton = (global::KBN.GestureManager)new GestureManager();
        return (GestureManager)global::KBN.GestureManager.singleton;
    }
    
    /// <summary>
    /// Registering again moves the touchable instead of duplicating it. The list is re-sorted on
    /// each call, so OnGesture scans from the highest z-order down. The touchable gets
    /// ActivatedTouchable as its activation callback.
    /// </summary>
    public override void RegistTouchable(ITouchable touch)
    {
        if (RuntimeServices.EqualityOperator(touch, (object)null)) return;
        if (mTouchables.Contains(touch)) mTouchables.Remove(touch);
        mTouchables.Add(touch);
        mTouchables.Sort(new System.Comparison<ITouchable>(this.SortDes));
        touch.SetTouchableActiveFunction(new System.Action<ITouchable>(this.ActivatedTouchable));
    }
    
    /// <summary>
    /// Unlike touchables, a duplicate receiver is ignored and keeps its existing callback.
    /// Receivers are not sorted, so they are notified in registration order.
    /// </summary>
    public override void RegistReceiver(GestureReceiver receiver)
    {
        if (RuntimeServices.EqualityOperator(receiver, (object)null)) return;
        if (!mReceivers.Contains(receiver))
        {
            mReceivers.Add(receiver);
            receiver.SetReceiverActiveFunction(new System.Action<GestureReceiver>(this.ActivatedReceiver));
        }
    }
    
    /// <summary>
    /// Setting 5 lets the touchable be hit during the next five countdown steps: the values 5, 4,
    /// 3, 2 and 1 pass the &gt; 0 check in OnGesture, while 0 does not. Calling it again restarts
    /// the count rather than adding to it.
    /// </summary>
    private void ActivatedTouchable(ITouchable touchable)
    {
        if (RuntimeServices.EqualityOperator(touchable, (object)null)) return;
        mActiveTouchables[touchable] = 5;
    }
    
    private void ActivatedReceiver(GestureReceiver receiver)
    {
        if (RuntimeServices.EqualityOperator(receiver, (object)null)) return;
        mActiveReceivers[receiver] = 5;
    }
    
    /// <summary>
    /// Called at the end of Draw, after the recognizers have run, so a counter is tested before it
    /// is lowered within the same Draw. A registered object with no entry gets one at 0, which
    /// becomes -1 here.
    /// </summary>
    private void UpdateActivated()
    {
        ITouchable iTouchable;
        System.Collections.IEnumerator enumerator = UnityRuntimeServices.GetEnumerator((object)mTouchables);
        while (enumerator.MoveNext())
        {
            object current = enumerator.Current;
            if (!(current is ITouchable)) current = RuntimeServices.Coerce(current, typeof(ITouchable));
            iTouchable = (ITouchable)current;
            if (!mActiveTouchables.ContainsKey(iTouchable))
            {
                mActiveTouchables[iTouchable] = 0;
                UnityRuntimeServices.Update(enumerator, (object)iTouchable);
            }
            int num = mActiveTouchables[iTouchable];
            UnityRuntimeServices.Update(enumerator, (object)iTouchable);
            mActiveTouchables[iTouchable] = num - 1;
            UnityRuntimeServices.Update(enumerator, (object)iTouchable);
        }
        GestureReceiver gestureReceiver;
        System.Collections.IEnumerator enumerator2 = UnityRuntimeServices.GetEnumerator((object)mReceivers);
        while (enumerator2.MoveNext())
        {
            object current2 = enumerator2.Current;
            if (!(current2 is GestureReceiver)) current2 = RuntimeServices.Coerce(current2, typeof(GestureReceiver));
            gestureReceiver = (GestureReceiver)current2;
            if (!mActiveReceivers.ContainsKey(gestureReceiver))
            {
                mActiveReceivers[gestureReceiver] = 0;
                UnityRuntimeServices.Update(enumerator2, (object)gestureReceiver);
            }
            int num2 = mActiveReceivers[gestureReceiver];
            UnityRuntimeServices.Update(enumerator2, (object)gestureReceiver);
            mActiveReceivers[gestureReceiver] = num2 - 1;
            UnityRuntimeServices.Update(enumerator2, (object)gestureReceiver);
        }
    }
    
    /// <summary>
    /// Also drops the countdown entry, so a receiver registered again starts with no activation.
    /// </summary>
    public override void RemoveReceiver(GestureReceiver receiver)
    {
        if (!RuntimeServices.EqualityOperator(receiver, (object)null)) mReceivers.Remove(receiver);
        if (!RuntimeServices.EqualityOperator(mActiveReceivers, (object)null)) mActiveReceivers.Remove(receiver);
    }
    
    /// <summary>
    /// Also drops the countdown entry, so a touchable registered again starts with no activation.
    /// </summary>
    public override void RemoveTouchable(ITouchable touchable)
    {
        if (!RuntimeServices.EqualityOperator(touchable, (object)null)) mTouchables.Remove(touchable);
        if (!RuntimeServices.EqualityOperator(mActiveTouchables, (object)null)) mActiveTouchables.Remove(touchable);
    }
    
    /// <summary>
    /// Leaves mActiveTouchables and mActiveReceivers as they are, so an object registered again
    /// after Clear resumes its old countdown value.
    /// </summary>
    public override void Clear()
    {
        mTouchables.Clear();
        mReceivers.Clear();
        mList.Clear();
        mToDelete.Clear();
    }
    
    /// <summary>
    /// Builds the hit list and dispatches it in one pass per gesture event; t is the recognizer's
    /// payload, which is null for clicks.
    /// </summary>
    private void OnGesture(global::KBN.GestureManager.GestureEventType gesture, object t)
    {
        mList.Clear();
        float num = global::KBN._Global.GetIphoneXScaleY2();
        ITouchable iTouchable;
        System.Collections.IEnumerator enumerator = UnityRuntimeServices.GetEnumerator((object)mTouchables);
        while (enumerator.MoveNext())
        {
            object current = enumerator.Current;
            if (!(current is ITouchable)) current = RuntimeServices.Coerce(current, typeof(ITouchable));
            iTouchable = (ITouchable)current;
            // Null entries are queued for removal instead of being removed here, because
            // mTouchables is being enumerated.
            if (RuntimeServices.EqualityOperator(iTouchable, (object)null))
            {
                mToDelete.Add(iTouchable);
                UnityRuntimeServices.Update(enumerator, (object)iTouchable);
            }
            else
            {
                Rect rect = iTouchable.GetAbsoluteRect();
                UnityRuntimeServices.Update(enumerator, (object)iTouchable);
                if (RuntimeServices.EqualityOperator(rect, (object)null))
                {
                    continue;
                }
                // On iPhone X the rect's y is scaled by the device factor before the test, while
                // the pointer is not.
                if (global::KBN._Global.isIphoneX()) rect.y = rect.y * num;
                if (RuntimeServices.EqualityOperator(mActiveTouchables, (object)null))
                {
                    continue;
                }
                // The pointer is converted again for each touchable and gives the same result each
                // time; AbsoluteVectore2 does the flip and scale.
                Vector2 vector = global::GestureManager.AbsoluteVectore2((Vector2)Input.mousePosition);
                if (!mActiveTouchables.ContainsKey(iTouchable))
                {
                    continue;
                }
                if (((int)mActiveTouchables[iTouchable]) <= 0)
                {
                    continue;
                }
                if (RuntimeServices.EqualityOperator(mList, (object)null))
                {
                    continue;
                }
                // Hits are added in mTouchables order, so the list reaches receivers front-most
                // first and may hold several overlapping touchables.
                if (rect.Contains((Vector2)vector))
                {
                    mList.Add(iTouchable);
                    UnityRuntimeServices.Update(enumerator, (object)iTouchable);
                }
            }
        }
        GestureReceiver gestureReceiver;
        System.Collections.IEnumerator enumerator2 = UnityRuntimeServices.GetEnumerator((object)mReceivers);
        while (enumerator2.MoveNext())
        {
            object current2 = enumerator2.Current;
            if (!(current2 is GestureReceiver)) current2 = RuntimeServices.Coerce(current2, typeof(GestureReceiver));
            gestureReceiver = (GestureReceiver)current2;
            if (RuntimeServices.EqualityOperator(gestureReceiver, (object)null))
            {
                continue;
            }
            if (RuntimeServices.EqualityOperator(mActiveReceivers, (object)null))
            {
                continue;
            }
            if (!mActiveReceivers.ContainsKey(gestureReceiver))
            {
                continue;
            }
            if (((int)mActiveReceivers[gestureReceiver]) <= 0)
            {
                continue;
            }
            if (RuntimeServices.EqualityOperator(mList, (object)null))
            {
                continue;
            }
            // Every active receiver gets the same list, including an empty one when nothing was
            // hit.
            gestureReceiver.OnGesture(gesture, mList, t);
            UnityRuntimeServices.Update(enumerator2, (object)gestureReceiver);
        }
        // Removal runs after both loops, so neither enumeration sees the list change.
        int num2 = mToDelete.Count;
        for (int i = 0; i < num2; i++)
        {
            mTouchables.Remove(mToDelete[i]);
        }
        mToDelete.Clear();
    }
    
    /// <summary>
    /// Comparison for descending order: it returns -1 when t1 has the higher z-order, so z-orders
    /// 3, 10 and 7 sort to 10, 7, 3.
    /// </summary>
    private int SortDes(ITouchable t1, ITouchable t2)
    {
        int val = t1.GetZOrder();
        int num = t2.GetZOrder();
        return val <= num ? ((val >= num) ? 0 : 1) : -1;
    }
    
    private void OnLongPress(LongPressGesture longpress, object t)
    {
        GestureManager _gestureManager = this;
        _gestureManager.OnGesture(global::KBN.GestureManager.GestureEventType.Press, t);
        // Set after the dispatch. Slide updates last in Draw, so slide presses reported later in
        // the same Draw are dropped.
        mCanInvoke = false;
    }
    
    private void OnLongRelease(LongPressGesture longpress, object t)
    {
        GestureManager _gestureManager = this;
        _gestureManager.OnGesture(global::KBN.GestureManager.GestureEventType.PressRelease, t);
    }
    
    private void OnLongMove(LongPressGesture longpress, object t)
    {
        GestureManager _gestureManager = this;
        _gestureManager.OnGesture(global::KBN.GestureManager.GestureEventType.PressMove, t);
    }
    
    private void OnSlidePress(SlideGesture longpress, object t)
    {
        GestureManager _gestureManager = this;
        // Skipped while a long press from this Draw is still in effect.
        if (!mCanInvoke) return;
        _gestureManager.OnGesture(global::KBN.GestureManager.GestureEventType.SlidePress, t);
    }
    
    private void OnSlideRelease(SlideGesture longpress, object t)
    {
        GestureManager _gestureManager = this;
        _gestureManager.OnGesture(global::KBN.GestureManager.GestureEventType.SlideRelease, t);
    }
    
    private void OnSlideMove(SlideGesture longpress, object t)
    {
        GestureManager _gestureManager = this;
        _gestureManager.OnGesture(global::KBN.GestureManager.GestureEventType.Slide, t);
    }
    
    private void OnClicked(ClickGesture sender)
    {
        GestureManager _gestureManager = this;
        _gestureManager.OnGesture(global::KBN.GestureManager.GestureEventType.Click, null);
        // largeAreaClick updates after click in Draw, so a click fired during a Draw suppresses
        // large-area clicks in that same Draw.
        mCanClick = false;
    }
    
    private void OnDoubleClicked(ClickGesture sender)
    {
        GestureManager _gestureManager = this;
        _gestureManager.OnGesture(global::KBN.GestureManager.GestureEventType.DoubleClick, null);
    }
    
    private void OnLargeAreaClicked(ClickGesture sender)
    {
        GestureManager _gestureManager = this;
        if (!mCanClick) return;
        _gestureManager.OnGesture(global::KBN.GestureManager.GestureEventType.LargeAreaClick, null);
    }
    
    private void OnLargeAreaDoubleClicked(ClickGesture sender)
    {
        GestureManager _gestureManager = this;
        if (!mCanClick) return;
        _gestureManager.OnGesture(global::KBN.GestureManager.GestureEventType.LargeAreaDoubleClick, null);
    }
    
    /// <summary>
    /// Resets both suppression flags, then polls the recognizers in a fixed order that lets a long
    /// press block a slide and a click block a large-area click. Last, it lowers every countdown.
    /// Nothing runs and no countdown moves while IsValid is false.
    /// </summary>
    public override void Draw()
    {
        GestureManager gestureManager = this;
        if (!gestureManager.IsValid()) return;
        mCanInvoke = true;
        mCanClick = true;
        longPress.Update();
        click.Update();
        largeAreaClick.Update();
        slide.Update();
        gestureManager.UpdateActivated();
    }
    
    /// <summary>
    /// Flips y from Unity's bottom-left screen origin to a top-left one, then scales to 640x960. On
    /// a 1080x1920 screen, pointer (540, 480) gives y = 1920 - 480 = 1440, then 1440 * 960 / 1920 =
    /// 720, and x = 540 * 640 / 1080 = 320, so the result is (320, 720).
    /// </summary>
    public static Vector2 AbsoluteVectore2(Vector2 v2)
    {
        v2.y = (float)Screen.height - v2.y;
        double num = (double)v2.y;
        double num2 = (double)v2.x;
        v2.y = (float)(num * 960 / (double)Screen.height);
        v2.x = (float)(num2 * 640 / (double)Screen.width);
        return v2;
    }
    
    /// <summary>
    /// Scales position and size into the same 640x960 space without flipping y. On a 1080x1920
    /// screen, (108, 192, 216, 384) becomes (64, 96, 128, 192).
    /// </summary>
    public static Rect AbsoluteRect(Rect r)
    {
        Rect result = new Rect(r);
        result.x = r.x * 640f / Screen.width;
        result.y = r.y * 960f / Screen.height;
        result.width = r.width * 640f / Screen.width;
        result.height = r.height * 960f / Screen.height;
        return result;
    }
    
    /// <summary>
    /// False when there is no menu manager, its netBlock flag is set, the manager is disabled, or
    /// either registry is empty.
    /// </summary>
    private bool IsValid()
    {
        if ((UnityEngine.Object)MenuMgr.getInstance() == (UnityEngine.Object)null || MenuMgr.getInstance().netBlock || !Enable || mReceivers.Count <= 0 || mTouchables.Count <= 0)
            return false;
        return true;
    }
}
