/*
 * A text tip rises inside rect while fading in, holding and fading out, then hides itself and
 * calls an end callback. Begin places bottomDesc at the bottom of rect and picks the starting
 * alpha, state and fade speeds from alphaType. Draw both paints the tip and advances it through
 * UpdateState, so the animation moves only while Draw is called and stops once the tip is hidden.
 * Optional callbacks fire around the PAUSE state.
 */
using System;
using UnityEngine;

[System.Serializable]
public class RiseTips : MonoBehaviour
{
    [SerializeField]System.Action endFunction;
    [SerializeField]System.Action beforePauseFunction;   //暂停前调用
    [SerializeField]System.Action afterPauseFunction;    //暂停后调用
    

    public Rect rect;

    [System.Serializable]
    public enum ALPHA_STATE
    {
        LIGHT,
        PAUSE,
        DARK,
        NONE,
    }
    [System.Serializable]
    public enum ALPHA_TYPE
    {
        START_WHITH_ZERO,           //开始时全透明, 不停留
        START_ZERO_END_ZERO,        //开始时全透明, 结束时全透明
        START_WHITH_FULL,           //开始时全不透明
        START_LOW_FINISH_FAST,      //开始时缓慢进入, 停留, 快速退出
    }
    [SerializeField]ALPHA_TYPE alphaType;   //效果类型
    [SerializeField] float riseSpeed;       //水平上升速度
    [SerializeField] float riseSpeed2;      //水平上升速度2
    [SerializeField] float pauseTime;       //暂停的时间
    public SimpleLabel bottomDesc;

    float curAlpha;                         //当前的Alpha

    //内部使用量
    ALPHA_STATE curAlphaState;
    bool isVisible;                         //是否可见
    float alphaSpeed;                       //只透明度速度
    float alphaSpeed2;                      //只透明度速度2
    float curPauseTime;                     //当前的暂停时间

    /// <summary>
    /// START_WHITH_FULL remains the type when Init is called without one.
    /// </summary>
    public RiseTips()
    {
        alphaType = ALPHA_TYPE.START_WHITH_FULL;
    }

    public object RiseSpeed
    {
        set
        {
            // Boo callers pass boxed values; the Boo runtime unboxes them to float.
            riseSpeed = Boo.Lang.Runtime.RuntimeServices.UnboxSingle(value);
        }
    }

    public object PauseTime
    {
        set
        {
            pauseTime = Boo.Lang.Runtime.RuntimeServices.UnboxSingle(value);
        }
    }

    public void SetVisible(bool _isVisible)
    {
        isVisible = _isVisible;
    }

    public bool IsVisible()
    {
        return isVisible;
    }

    public void Init()
    {
        isVisible = false;
    }

    public void Init(ALPHA_TYPE _alphaType, System.Action _endFunction)
    {
        isVisible = false;

        alphaType = _alphaType;
        endFunction = _endFunction;
        
    }

    public void Init(System.Action _endFunction)
    {
        isVisible = false;
        endFunction = _endFunction;
    }

	/// <summary>
	/// Forwards to bottomDesc, reading null and ignoring writes when there is no bottomDesc.
	/// </summary>
	public String txt{
		get { return bottomDesc == null ? null : bottomDesc.txt;  }
		set {
			if (bottomDesc != null)
				bottomDesc.txt = value;
		}
	}

    public void Begin()
    {
		curPauseTime = 0;
        isVisible = true;
        // Begin needs bottomDesc set; the text starts flush with the bottom of rect and rises
        // toward y 0.
        bottomDesc.rect.y = rect.height - bottomDesc.rect.height;


        switch(alphaType)
        {
            case ALPHA_TYPE.START_WHITH_ZERO:
                curAlpha = 0;
                SetCurAlphaState(ALPHA_STATE.LIGHT);
                // Fade speeds are scaled to the rise distance. With rect height 200, bottomDesc
                // height 40 and riseSpeed 80, y is 160, so the rise takes 2 s and alpha gains 0.5
                // per second, reaching 1 at the top. The doubled speeds reach full alpha halfway
                // up.
                alphaSpeed = riseSpeed / bottomDesc.rect.y;
                break;
            case ALPHA_TYPE.START_ZERO_END_ZERO:
                curAlpha = 0;
                SetCurAlphaState(ALPHA_STATE.LIGHT);
                alphaSpeed = 2 * riseSpeed / bottomDesc.rect.y;
                break;
            case ALPHA_TYPE.START_WHITH_FULL:
                // With no pause, the fully opaque tip starts fading and rising at once.
                if (pauseTime > 0)
                {
                    SetCurAlphaState(ALPHA_STATE.PAUSE);   
                }
                else
                {
                    SetCurAlphaState(ALPHA_STATE.DARK);   
                }
                curAlpha = 1.0f;
                alphaSpeed = riseSpeed / bottomDesc.rect.y;
                break;
            case ALPHA_TYPE.START_LOW_FINISH_FAST:
                curAlpha = 0;
                SetCurAlphaState(ALPHA_STATE.LIGHT);
                alphaSpeed = 2 * riseSpeed / bottomDesc.rect.y;
                alphaSpeed2 = 2 * riseSpeed2 / bottomDesc.rect.y;
                break;
            default:
                break;
        }
          
    }

    public void Draw()
    {
        if (!isVisible)	return;
		GUI.BeginGroup(rect);

        float GUIAlpha = GUI.color.a;
        Color tempColor = GUI.color;

        tempColor.a = curAlpha;
        GUI.color = tempColor;

        bottomDesc.Draw();

        tempColor = GUI.color;
        tempColor.a = GUIAlpha;
        GUI.color = tempColor;

		GUI.EndGroup();
        UpdateState();
    }

    public void  UpdateState()
    {
        switch(curAlphaState)
        {
            case ALPHA_STATE.LIGHT:
                // Reaching the top ends the tip before alpha is updated.
                bottomDesc.rect.y -= riseSpeed * Time.deltaTime;
                if (bottomDesc.rect.y <= 0)
                {
                    End();
                    break;
                }
                curAlpha += alphaSpeed * Time.deltaTime;
                if (curAlpha >= 1)
                {
                    curAlpha = 1;
                    // START_WHITH_ZERO ends on full alpha; the other types hold it in PAUSE.
                    if (alphaType == ALPHA_TYPE.START_WHITH_ZERO)
                    {
                        End();
                    }
                    else
                    {
                        SetCurAlphaState(ALPHA_STATE.PAUSE);
                    }
                }
                break;
            case ALPHA_STATE.PAUSE:
                // The text neither moves nor fades while pausing.
                curPauseTime += Time.deltaTime;
                if (curPauseTime >= pauseTime)
                {
                    SetCurAlphaState(ALPHA_STATE.DARK);
                }
                break;
            case ALPHA_STATE.DARK:
                float tempRiseSpeed = riseSpeed;
                float tempAlphaSpeed = alphaSpeed;
                // Only START_LOW_FINISH_FAST uses the second speeds for the exit, so it can leave
                // faster than it entered.
                if (alphaType == ALPHA_TYPE.START_LOW_FINISH_FAST)
                {
                    tempRiseSpeed = riseSpeed2;
                    tempAlphaSpeed = alphaSpeed2;
                }
                bottomDesc.rect.y -= tempRiseSpeed * Time.deltaTime;
                if (bottomDesc.rect.y <= 0)
                {
                    End();
                    break;
                }
                curAlpha -= tempAlphaSpeed * Time.deltaTime;
                if (curAlpha <= 0f)
                {
                    End();
                }
                break;
            // NONE, set by NormalDraw, shows the text still at whatever alpha and position it has.
            case ALPHA_STATE.NONE:
                break;
        }
    }

    public void End()
    {
        // Hiding stops Draw and with it any further UpdateState calls.
        isVisible = false;
        if(endFunction != null)
        {
            endFunction();
        }
    }

    public void NormalDraw()
    {
        isVisible = true;
        SetCurAlphaState(ALPHA_STATE.NONE);
    }

    public void SetBeforePauseFunction(System.Action _beforePauseFunction)
    {
        beforePauseFunction = _beforePauseFunction;
    }

    public void SetAfterPauseFunction(System.Action _afterPauseFunction)
    {
        afterPauseFunction = _afterPauseFunction;
    }

    void SetCurAlphaState(ALPHA_STATE _alphaSate)
    {
        // afterPauseFunction runs whenever the state leaves PAUSE and beforePauseFunction whenever
        // it enters PAUSE, so setting PAUSE while already paused fires both.
        if(afterPauseFunction != null && ALPHA_STATE.PAUSE == curAlphaState)
        {
            afterPauseFunction();
        }
        curAlphaState = _alphaSate;
        if (beforePauseFunction != null && ALPHA_STATE.PAUSE == curAlphaState)
        {
            beforePauseFunction();
        }
    }

    public void Stop()
    {
        // Unlike End, this hides without calling endFunction and leaves the state as it is until
        // the next Begin.
        isVisible = false;
    }
}
