/// <summary>
/// Accumulates frame time toward an interval and calls its callback once when that interval is
/// reached; NewFteDisplayMgr ticks it each frame and drops it once it has finished.
/// </summary>
[System.Serializable]
public class TimerSimulator : object
{
    private float timing;

    private float interval;

    private Boo.Lang.ICallable callback;

    private bool isFinish;

    private bool isAutoRemove;

    public TimerSimulator(float interval, Boo.Lang.ICallable callback)
    {
        this.timing = 0;
        this.interval = interval;
        this.callback = callback;
        this.isFinish = false;
        this.isAutoRemove = true;
    }

    /// <summary>
    /// Lets AddTimer restart a timer that is already queued from zero.
    /// </summary>
    public virtual void Reset()
    {
        this.timing = 0;
        this.isFinish = false;
        this.isAutoRemove = true;
    }

    public virtual void Update()
    {
        if (this.isFinish)
        {
            return;
        }

        // The check comes before time is added, so the callback fires on the Update after timing
        // reaches the interval; an interval of 0 fires on the first call.
        if (this.timing >= this.interval)
        {
            this.isFinish = true;
            this.callback.Call(new System.Object[0]);
        }
        else
        {
            this.timing += UnityEngine.Time.deltaTime;
        }

        return;
    }

    public virtual bool IsFinish
    {
        get
        {
            return this.isFinish;
        }
    }

    public virtual bool IsAutoRemove
    {
        get
        {
            return this.isAutoRemove;
        }
    }
}
