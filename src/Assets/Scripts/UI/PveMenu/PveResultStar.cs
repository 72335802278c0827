/*
 * A result star pops in by scaling past full size and shrinking back to 1, then plays a numbered
 * frame animation on a second label. Begin starts the sequence, and each Update advances a state
 * machine through BLOW_UP, REDUCE, ANIMATION and OVER. Draw applies the translation, scale and
 * alpha that Update builds. End marks the switch from scaling to animation and fires the callback
 * set through OverFuncton.
 */
using System;
using UnityEngine;

[System.Serializable]
public class PveResultStar : Label,PveMenuState
{
	[SerializeField]Rect frameRect;
    [SerializeField]float speedBlowUp;
    [SerializeField]float speedReduce;
    [SerializeField]float beginScale;
    [SerializeField]float maxScale;

    float mScale;
    LABEL_STATE labelState;
    Matrix4x4 trsMatrix;                //位平移矩阵
    Matrix4x4 scaleMatrix;              //缩放矩阵
    Matrix4x4 originMatrix;             //原始位置矩阵

    [SerializeField]Label aniLabel;     //动画图片
    [SerializeField]String aniName;     //动画名
    [SerializeField]int aniNum;         //动画数量
    [SerializeField]int aniRepeatNum;   //动画重复次数
    [SerializeField]int aniInterval;    //动画间隔

    [SerializeField]float beginAlpha;   //起始透明度
    [SerializeField]float endAlpha;     //终止透明度
    float alphaSpeed;                   //透明度变换速度
    float curAlpha;                     //当前透明度
    int curAniRepeatNum;                //当前动画重复次数
    int curAni;
    [System.Serializable]
    public enum LABEL_STATE
    {
        NONE,
        BLOW_UP,
        REDUCE,
        ANIMATION, 
        OVER,
    }
    Boo.Lang.ICallable overFuntion;

	/// <summary>
	/// aniInterval is the divisor for the frame counter in ANIMATION, so these defaults give one
	/// texture per step and a single pass unless serialized values replace them.
	/// </summary>
	public PveResultStar ()
	{
		aniRepeatNum = 1;
		aniInterval = 1;
	}

	public override void Init (string _aniName, int _aniNum)
	{
		base.Init ();

        labelState = LABEL_STATE.NONE;
        mScale = 0.001f;
        curAni = -1;
        // The label sits at the origin with the frame's size; frameRect's position is applied
        // through trsMatrix instead.
        rect.x = 0;
        rect.y = 0;

        rect.width = frameRect.width;
        rect.height = frameRect.height;
        aniLabel.setBackground("None", TextureType.BUILD_ANIMATION);
        // A near-zero scale keeps the star effectively invisible until Begin.
        scaleMatrix = Matrix4x4.Scale(new Vector3(0.001f, 0.001f, 1.0f));
        trsMatrix = Matrix4x4.TRS(new Vector3(frameRect.x, frameRect.y, 0), Quaternion.identity, Vector3.one);
        originMatrix = Matrix4x4.identity;

        curAniRepeatNum = 0;

		
		aniName = _aniName;
		aniNum = _aniNum;

        curAlpha = beginAlpha;
        // Alpha moves from beginAlpha to endAlpha over the blow-up time plus the shrink time: with
        // beginScale 0.5, maxScale 1.5, speedBlowUp 2 and speedReduce 1 that is 0.5 s plus 0.5 s,
        // so alpha 0 to 1 gains 1 per second.
        alphaSpeed = (endAlpha - beginAlpha) / ((maxScale - beginScale) / speedBlowUp +
        (maxScale - 1) / speedReduce);


		
	}
	
	public override int Draw ()
	{
        float GUIAlpha = GUI.color.a;
        Color tempColor = GUI.color;
        tempColor.a = curAlpha;
        GUI.color = tempColor;

        // The GUI matrix is captured each frame and restored after the star, so later drawing is
        // unaffected.
        originMatrix = GUI.matrix;
        // Points are scaled first, then moved to the computed offset, then the outer GUI matrix
        // applies.
        GUI.matrix = originMatrix * trsMatrix * scaleMatrix;

        base.Draw();

        GUI.matrix = originMatrix;

        // The animation label is drawn without the star's scale but still at curAlpha; the
        // caller's alpha is restored afterwards.
        aniLabel.Draw();
        tempColor = GUI.color;
        tempColor.a = GUIAlpha;
        GUI.color = tempColor;
		return 0;
	}
	
	public override void Update (){
		switch (labelState)
		{
			case LABEL_STATE.NONE:
                scaleMatrix = Matrix4x4.Scale(new Vector3(0.001f, 0.001f, 1.0f));
                trsMatrix = Matrix4x4.TRS(new Vector3(frameRect.x, frameRect.y, 0), Quaternion.identity, Vector3.one);
				break;
			case LABEL_STATE.BLOW_UP:
                curAlpha += alphaSpeed * Time.deltaTime;
                mScale += speedBlowUp * Time.deltaTime;

                // Offsetting by half the size change keeps the star centred on frameRect: width
                // 100 at scale 1.2 shifts x by -10 and spans 120 pixels around the same centre.
                float x = frameRect.x + (1 - mScale) * frameRect.width / 2;
                float y = frameRect.y + (1 - mScale) * frameRect.height / 2;

                scaleMatrix = Matrix4x4.Scale(new Vector3(mScale, mScale, 1.0f));
                trsMatrix = Matrix4x4.TRS(new Vector3(x, y, 0), Quaternion.identity, Vector3.one);
                if (mScale >= maxScale)
                {
                    labelState = LABEL_STATE.REDUCE;
                }

                break;
            case LABEL_STATE.REDUCE:
                curAlpha += alphaSpeed * Time.deltaTime;
                mScale -= speedReduce * Time.deltaTime;
                // Clamping to 1 and calling End switches to ANIMATION; the matrices below are
                // still rebuilt this frame, landing exactly on frameRect.
                if (mScale <= 1)
                {
                    mScale = 1;
                    End();
                }

                x = frameRect.x + (1 - mScale) * frameRect.width / 2;
                y = frameRect.y + (1 - mScale) * frameRect.height / 2;

                scaleMatrix = Matrix4x4.Scale(new Vector3(mScale, mScale, 1.0f));
                trsMatrix = Matrix4x4.TRS(new Vector3(x, y, 0), Quaternion.identity, Vector3.one);
                break;
			case LABEL_STATE.ANIMATION:
                // Each Update steps the counter twice, and the frame index is curAni divided by
                // aniInterval, so with aniInterval 2 the values 0 to 3 give frames 0, 0, 1, 1.
                // After aniRepeatNum passes the label is cleared and the state becomes OVER.
                curAni++;
                int order = curAni / aniInterval;
                if (order >= aniNum)
                {
                    curAni = 0;
                    curAniRepeatNum++;
                    if (curAniRepeatNum >= aniRepeatNum)
                    {
                        labelState = LABEL_STATE.OVER;
                        aniLabel.setBackground("None", TextureType.BUILD_ANIMATION);
                        break;
                    }
                }
                aniLabel.setBackground(aniName + order, TextureType.BUILD_ANIMATION);
                curAni++;
                order = curAni / aniInterval;
                if (order >= aniNum)
                {
                    curAni = 0;
                    curAniRepeatNum++;
                    if (curAniRepeatNum >= aniRepeatNum)
                    {
                        labelState = LABEL_STATE.OVER;

                        aniLabel.setBackground("None", TextureType.BUILD_ANIMATION);
                        break;
                    }
                }
                aniLabel.setBackground(aniName + order, TextureType.BUILD_ANIMATION);
				break;
			case LABEL_STATE.OVER:
				scaleMatrix = Matrix4x4.Scale(Vector3.one);
                trsMatrix = Matrix4x4.TRS(new Vector3(frameRect.x, frameRect.y, 0), Quaternion.identity, Vector3.one);
				break;
			default:
				break;
		}
	}
	
	public override void SetOriginMatrix ()
	{
		originMatrix = GUI.matrix;
	}

	public override object OverFuncton {
		[Boo.Lang.DuckTyped]
		get { return overFuntion; }
		set {
			object callable = value;
			// Values that are not already Boo callables are converted by the Boo runtime before
			// being stored.
			if (!(value is Boo.Lang.ICallable))
				callable = Boo.Lang.Runtime.RuntimeServices.Coerce(callable, typeof(Boo.Lang.ICallable));
			overFuntion = (Boo.Lang.ICallable)callable;
		}
	}

	public override void Begin ()
	{

        // Resets what the animation changes so the star can replay; curAni at -1 makes the first
        // increment land on frame 0.
        curAni = -1;
		mScale = beginScale;
		labelState = LABEL_STATE.BLOW_UP;
		aniLabel.setBackground("None", TextureType.BUILD_ANIMATION);
		curAniRepeatNum = 0;
        curAlpha = beginAlpha;
	}
	
	public override void End(){
		//音效
		SoundMgr.instance().PlayEffect("kbn_pve_stars", "Audio/Pve/");
		labelState = LABEL_STATE.ANIMATION;
		// The callback runs with no arguments, after the state has already switched to ANIMATION.
		if(overFuntion != null)
			overFuntion.Call(new object[0]);
	}

	public override void DefaultShow()
	{
        // Skips every transition, showing the star at full size and alpha.
        curAlpha = 1.0f;
		this.SetVisible(true);
		labelState = LABEL_STATE.OVER;
	}
	
}
