/*
 * Turns a press-and-drag into slide begin, move and end callbacks by driving an internal
 * LongPressGesture with no area and zero delay, so every press counts. Init builds that gesture
 * and must come before Enable or Update. Update adds frame time to T and then lets the gesture
 * fire OnLongPress, OnLongMove and OnLongRelease. A press resets the origin and timing, each held
 * frame recomputes displacement and velocities, a slide begins once CanBegin passes, and release
 * ends it.
 */
using UnityEngine;

[System.Serializable]
public class SlideGesture
{
    /// <summary>
    /// Snapshot handed to the slide callbacks. Distances are in Input.mousePosition pixels, and
    /// velocities divide them by T, the seconds since the press.
    /// </summary>
    [System.Serializable]
    public class Data
    {
        //斜率
        public Vector2 V;

        //距离，就是单位时间内滑动的距离
        public Vector2 S;

        //上一个帧斜率
        public Vector2 lastV;

        //上一个帧距离
        public Vector2 lastS;

    }

    /// <summary>
    /// Adapts a C# delegate to the Boo callable the long-press gesture invokes. args[0] is the
    /// gesture and args[1] is its accumulated press time.
    /// </summary>
    private class GestureCallable : Boo.Lang.ICallable
    {
        private readonly System.Action<LongPressGesture, object> handler;

        public GestureCallable(System.Action<LongPressGesture, object> handler)
        {
            this.handler = handler;
        }

        public object Call(object[] args)
        {
            handler((LongPressGesture)args[0], args[1]);
            return null;
        }
    }

    //process long press
    LongPressGesture gesture;

    public Boo.Lang.ICallable OnSlidePress;
    public Boo.Lang.ICallable OnSlide;
    public Boo.Lang.ICallable OnSlideOver;

    //origin posisiont.
    private Vector2 S, V;

    //slide time.
    private double T;

    //posistion when long press,slide begin.
    private Vector2 origin;

    //last position.
    private Vector2 lastPosition;

    //last diffrence position.
    private Vector2 lastS;

    //last velocity.
    private Vector2 lastV;

    //can begine slide move.
    private bool canBegin;

    //is slide.
    private bool isBegin;

    //current slide data.
    private Data data;

    //enable or disable object.
    private bool enable;

    public virtual bool Enable
    {
        get { return enable; }
        set
        {
            enable = value;
            // gesture exists only after Init, so setting this earlier throws.
            gesture.Enable = enable;
        }
    }

    public virtual void Init()
    {
        gesture = new LongPressGesture();

        gesture.Init();

        gesture.OnLongPress = new GestureCallable(OnLongPress);
        gesture.OnLongPressRelease = new GestureCallable(OnLongRelease);
        gesture.OnMove = new GestureCallable(OnLongMove);

        gesture.Enable = true;
        gesture.area = new Rect();
        // An empty area and a zero delay make the long press fire on the first held frame of any
        // press.
        gesture.timeSpan = 0;

        this.S = new Vector2();
        this.V = new Vector2();
        this.canBegin = false;
        this.origin = new Vector2();
        this.isBegin = false;
        this.data = new Data();
    }

    public virtual void Update()
    {
        //sum time.
        T += Time.deltaTime;

        // T advances before the gesture runs. A press that resets T to 0 therefore leaves it at 0
        // for the move call in the same frame, where the velocities stay zero and no slide can
        // begin.
        gesture.Update();
    }

    private void OnLongPress(LongPressGesture longpress, object t)
    {
        //initialize.
        origin = Input.mousePosition;
        lastPosition = Input.mousePosition;
        lastV.x = 0;
        lastV.y = 0;
        S = new Vector2();
        V = new Vector2();
        canBegin = false;
        T = 0;

        //TIPS: don't begin slide event here, maybe is a click event
    }

    private void OnLongRelease(LongPressGesture longpress, object t)
    {
        if (isBegin)
        {
            if (OnSlideOver != null)
            {
                OnSlideOver.Call(new object[] { this, data });
            }

            isBegin = false;
        }
    }

    private void OnLongMove(LongPressGesture longpress, object t)
    {
        //get origin different position.
        S.x = Input.mousePosition.x - origin.x;
        S.y = Input.mousePosition.y - origin.y;

        //get different position from last frame.
        lastS.x = Input.mousePosition.x - lastPosition.x;
        lastS.y = Input.mousePosition.y - lastPosition.y;

        //calculate from origin position to now.
        if (T > 0)
        {
            V.x = (float)(S.x / T);
            V.y = (float)(S.y / T);
        }

        // A zero lastPosition counts as having no previous frame. The frame velocity divides the
        // step since the last frame by T, the total time since the press.
        if (lastPosition.x == 0 && lastPosition.y == 0)
        {
            lastV.x = lastV.y = 0;
        }
        else if (T > 0)
        {
            lastV.x = (float)(lastS.x / T);
            lastV.y = (float)(lastS.y / T);
        }

        if (isBegin)
        {
            //process move event.
            if (OnSlide != null)
            {
                OnSlide.Call(new object[] { this, data });
            }
        }
        else
        {
            //check can begin.
            if (CanBegin())
            {
                //call begin event.
                if (OnSlidePress != null)
                {
                    OnSlidePress.Call(new object[] { this, data });
                }

                //marked as begin.
                isBegin = true;
            }
        }

        lastPosition.x = Input.mousePosition.x;
        lastPosition.y = Input.mousePosition.y;

        // The callbacks above receive data from the previous move, because it is refreshed only
        // here.
        data.V = V;
        data.S = S;
        data.lastV = lastV;
        data.lastS = lastS;
    }

    //check can begine or not.
    private bool CanBegin()
    {
        bool canBegin = true;

        //最小的滑动增量距离大约在10个像素
        if (Mathf.Abs(S.x) < 10 && Mathf.Abs(S.y) < 10)
        {
            canBegin = false;
        }

        //对于一个拖动至少是接近50个单位
        if (Mathf.Abs(V.x) < 50 && Mathf.Abs(V.y) < 50)
        {
            canBegin = false;
        }

        if (Mathf.Abs(lastV.x) < 50 && Mathf.Abs(lastV.y) < 50)
        {
            canBegin = false;
        }

        return canBegin;
    }
}
