/*
 * Slides one UI object horizontally across 640 pixels. BeginPush starts it at 640 and moves it
 * left to 0, while BeginPop moves it from 0 right to 640. Update, called each frame, steps it
 * until it passes the end point, then snaps it there, drops the object and calls the end delegate
 * once. A submenu also gets OnPush or OnPop when its slide begins.
 */
using System;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
public class SingleObjTransition
{
    protected UIObject currUIObj;

    protected int fadeinSpeed;

    protected Vector3 startPoint;

    protected Vector3 endPoint;

    protected bool isPush;

    protected ICallable endDelegate;

    public SingleObjTransition()
    {
        fadeinSpeed = 90;
        startPoint = Vector3.zero;
        endPoint = Vector3.zero;
        isPush = true;
    }

    public virtual object Speed
    {
        set { fadeinSpeed = RuntimeServices.UnboxInt32(value); }
    }

    public virtual void BeginPush(UIObject obj, object @params, ICallable endDel)
    {
        isPush = true;
        // Both begin calls reset the speed to 180, replacing any value set through Speed.
        fadeinSpeed = 180;
        startPoint.x = 640f;
        endPoint.x = 0f;
        currUIObj = obj;
        currUIObj.SetVisible(true);
        currUIObj.rect.x = startPoint.x;
        endDelegate = endDel;
        if (obj is SubMenu)
            (obj as SubMenu).OnPush(@params);
    }

    public virtual void BeginPop(UIObject obj, ICallable endDel)
    {
        isPush = false;
        fadeinSpeed = 180;
        startPoint.x = 0f;
        endPoint.x = 640f;
        currUIObj = obj;
        currUIObj.SetVisible(true);
        currUIObj.rect.x = startPoint.x;
        endDelegate = endDel;
        if (obj is SubMenu)
            (obj as SubMenu).OnPop();
    }

    public virtual void Update()
    {
        if (null == currUIObj)
            return;
        if (!IsReach())
        {
            // Pushes subtract and pops add. E.g. a push from 640 at 180 per frame goes to 460,
            // 280, 100 and then -80, and the next Update snaps it to 0.
            var speed = isPush ? -fadeinSpeed : fadeinSpeed;
            currUIObj.rect.x = currUIObj.rect.x + speed;
        }
        else
        {
            currUIObj.rect.x = endPoint.x;
            // Cleared before the delegate runs, so a delegate that starts a new slide is not
            // undone by this line.
            currUIObj = null;
            if (null != endDelegate)
                endDelegate.Call(new object[0]);
        }
    }

    private bool IsReach()
    {
        // The comparison is strict, so landing exactly on the end point does not count; one more
        // step overshoots, and the next Update snaps back.
        return isPush ? currUIObj.rect.x < endPoint.x : currUIObj.rect.x > endPoint.x;
    }
}
