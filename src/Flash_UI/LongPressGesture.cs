using UnityEngine;

[System.Serializable]
public class LongPressGesture
{
    public Boo.Lang.ICallable OnLongPress;
    public Boo.Lang.ICallable OnLongPressRelease;
    public Boo.Lang.ICallable OnMove;

    //check this area only when OnLongPress
    public Rect area;

    //the time to begin long press.
    public double timeSpan;

    private bool mIsEnable;
    private double mTime;
    private bool mIsDown;
    private bool mIsReleased;
    private bool mPressedDown;

    public virtual bool Enable { get { return mIsEnable; } set { mIsEnable = value; } }

    public virtual void Init()
    {
        mTime = 0;
        mIsReleased = true;
        mIsDown = false;
    }

    public virtual void Update()
    {
        if (!Enable)
        {
            return;
        }

        UpdateLongPress();

        UpdateMove();

        UpdateLongPressRelease();
    }

    void UpdateLongPressRelease()
    {
        if (Event.current.type == EventType.MouseUp)
        {
            if (!mIsReleased && OnLongPressRelease != null)
            {
                OnLongPressRelease.Call(new object[] { this, mTime });
            }

            mTime = 0;
            mIsReleased = true;
            mPressedDown = false;
        }
    }

    void UpdateLongPress()
    {
        Vector2 mousePos = Event.current.mousePosition;

        //если area не задан, или мы нажали в области area
        if (area == new Rect(0, 0, 0, 0) || area.Contains(mousePos))
        {
            //только в этом случае значит нажали внутри компонента
            if (Event.current.type == EventType.MouseDown)
            {
                mPressedDown = true;
            }
        }

        if (mPressedDown)
        {  
            //если area не задан, или мы нажали в области area
            if (area == new Rect(0, 0, 0, 0) || area.Contains(mousePos))
            {
                mTime += Time.deltaTime;

                //если время и произошел переход в состояние долгого нажатия
                if (mTime >= timeSpan && mIsReleased)
                {
                    if (OnLongPress != null)
                    {
                        OnLongPress.Call(new object[] { this, mTime });
                    }
                    mIsReleased = false;
                }
                return;
            }
        }

        mTime = 0;
    }

    void UpdateMove()
    {
        Vector2 mousePos = Event.current.mousePosition;

        if (!mIsReleased)
        {
            if (OnMove != null)
            {
                OnMove.Call(new object[] { this, mTime });
            }
        }
    }
}
