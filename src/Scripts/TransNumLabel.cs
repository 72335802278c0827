/*
 * An animated score label. It moves along a path of points while fading, then counts a number up
 * to its target, then cycles through numbered background frames, and finally runs a callback. Init
 * stores the format string and numbers, hides the label and places it at the first path point;
 * Begin shows it and starts moving. Update, called every frame, steps the state machine from TRANS
 * through NUMADD and ANIMATION to OVER. Draw applies the current alpha and translation around the
 * base label's draw. DefaultShow and NormalShow jump straight to OVER without animating.
 */
using System;
using UnityEngine;
using Boo.Lang;


[Serializable]
public class TransNumLabel : Label, PveMenuState
{
	[Serializable]
	public enum LABEL_STATE
	{
		NONE = 0,
		TRANS = 1,
		NUMADD = 2,
		ANIMATION = 3,
		OVER = 4
	}

	/// <summary>
	/// The current path segment runs from beginLocation to endLocation; Next moves the end into the
	/// begin and loads the following point.
	/// </summary>
	Vector2 beginLocation;
	Vector2 endLocation;
	/// <summary>
	/// Per-second velocity along each axis, obtained by splitting speedTrans along the segment's
	/// direction.
	/// </summary>
	float speedTransX;
	float speedTransY;
	[SerializeField]
	float speedTrans;


	[SerializeField]
	Vector2[] transLocation;

	[SerializeField]		
	int aniBeginPage;

	[SerializeField]
	float numTime; 

	bool isInTrans;
	Matrix4x4 trsMatrix;
	Vector2 curLocation;
	int curLocationIndex;

	string strHead;

	long curNum;

	long endNum;
	long beginNum;

	[SerializeField]
	string aniName;
	[SerializeField]
	int aniNum;

	int curAni;

	/// <summary>
	/// Amount added to curNum on each Update frame while counting.
	/// </summary>
	int stepNum;

	LABEL_STATE labelState;

	bool endFlgNum;

	[SerializeField]
	int aniRepeatNum;

	[SerializeField]
	float aniIntervalTime; 

	float curAniIntervalTime;
	int curAniRepeatNum;

	[SerializeField]
	float beginAlpha;

	[SerializeField]
	float endAlpha;

	float alphaSpeed;
	float curAlpha;

	public TransNumLabel()
	{
		aniRepeatNum = 1;
		aniIntervalTime = 0.1f;
	}

	public override void Init(string _strHead,long _beginNum,long _endNum, string _aniName,int _aniNum)
	{
		base.Init();

		SetVisible (false);

		strHead = _strHead;

		curNum = beginNum = _beginNum;
		endNum = _endNum;

		aniName = _aniName;
		aniNum = _aniNum;
		curAni = -1;

		// The count is spread over numTime seconds assuming 15 updates per second, e.g. from 0 to
		// 3000 with numTime 2 the step is 3000/2/15 = 100. A negative or too small range falls
		// back to 1.
		stepNum = (int)((_endNum-_beginNum)/numTime /15);
		if(stepNum<=0)stepNum = 1;

		setBackground("None",TextureType.DECORATION);
		
		string str;
		// A negative endNum means there is no number and strHead is shown as is; otherwise strHead
		// is a format string whose {0} receives the count.
		if(endNum >= 0)
		{
			str = KBN._Global.NumSimlify(curNum);
			txt = string.Format(strHead,str);
		}
		else
		{

			txt = strHead;
		}
		endFlgNum = true;
		labelState = LABEL_STATE.NONE;

		curLocationIndex = 0;
	
		// Requires transLocation to hold at least one point.
		curLocation.x = beginLocation.x = transLocation[curLocationIndex].x;
		curLocation.y = beginLocation.y = transLocation[curLocationIndex].y;

		trsMatrix = Matrix4x4.TRS(new Vector3(curLocation.x,curLocation.y,0),Quaternion.identity,Vector3.one);

		curAlpha = beginAlpha;

		// The alpha rate makes the fade finish when the whole path has been travelled, e.g. from 0
		// to 1 over a path taking 0.5 s gives 2 per second.
		alphaSpeed = (endAlpha - beginAlpha)/ GetTrainsTime();

		curAniIntervalTime = 0;

	}


	/// <summary>
	/// Total travel time is the sum of segment lengths divided by speedTrans. For example, the
	/// points (0,0), (30,40) and (30,100) give 50 + 60 = 110 units, which takes 0.5 s at 220 per
	/// second.
	/// </summary>
	float GetTrainsTime()
	{
		int i = 0;
		float time = 0;
		float xLength =0;
		float yLength =0;
		float length =0;

		for(i=0;i<transLocation.Length -1;i++)
		{
			xLength = transLocation[i+1].x - transLocation[i].x;
			yLength = transLocation[i+1].y - transLocation[i].y;
			length = Mathf.Sqrt(xLength*xLength + yLength * yLength);

			time += length/ speedTrans;
		}

		return time;

	}

	public override int Draw()
	{
		if(visible==false)
		{
			return 0;
		}


		// The GUI alpha and matrix are saved and restored after drawing, so the fade and the
		// offset affect only this label.
		float tmpGUIAlpha =GUI.color.a;

		Color tmpColor;
		tmpColor = GUI.color;
		tmpColor.a = curAlpha;
		GUI.color = tmpColor;

		Matrix4x4 tmp=GUI.matrix;
		// The translation is multiplied after the existing GUI matrix, so it offsets the label
		// within the parent's coordinate space.
		GUI.matrix = tmp * trsMatrix;
	
		base.Draw();

		GUI.matrix = tmp;
			

		tmpColor = GUI.color;
		tmpColor.a = (tmpGUIAlpha);
		GUI.color = tmpColor;

		return 0;
	}

	public override void Update ()
	{
		switch(labelState)
		{

		case LABEL_STATE.NONE:
			//wait for play only if there are many lable
			break;

		case LABEL_STATE.TRANS:
			curAlpha += alphaSpeed* Time.deltaTime;

			bool isXEnd =false;
			bool isYEnd = false;

			curLocation.x += speedTransX*Time.deltaTime;
			curLocation.y += speedTransY*Time.deltaTime;

			// An axis snaps to its target once the remaining distance fits within one frame's
			// step, which prevents overshooting.
			if(Math.Abs(curLocation.x- endLocation.x) <= Math.Abs(speedTransX*Time.deltaTime))
			{
				curLocation.x = endLocation.x;
				isXEnd =true; 
			}

			if(Math.Abs(curLocation.y- endLocation.y) <= Math.Abs(speedTransY*Time.deltaTime))
			{
				curLocation.y = endLocation.y;
				isYEnd =true; 
			}
		
			trsMatrix = Matrix4x4.TRS(new Vector3(curLocation.x,curLocation.y,0),Quaternion.identity,Vector3.one);

			if(isXEnd)
			{
				if(isYEnd)
				{

				
					// Both axes must arrive before moving to the next point; when no point
					// remains, the score sound plays and counting starts.
					if(Next()==false)
					{
						SoundMgr.instance().PlayEffect("kbn_pve_score","Audio/Pve/");
						labelState = LABEL_STATE.NUMADD;
					}
				
				}
			}
			break;

		case LABEL_STATE.NUMADD:

			if(endNum >= 0)
			{
				// The text is set before incrementing, so each frame shows the previous value.
				// Counting shows the raw number rather than the simplified form that Init uses.
				txt = string.Format(strHead,curNum);

				curNum = curNum + stepNum;

				if(  curNum >=  endNum)
				{
					curNum = endNum ;

					txt = string.Format(strHead,curNum);
					labelState = LABEL_STATE.ANIMATION;
				}
			}
			else
			{
				txt = strHead ;

				labelState = LABEL_STATE.ANIMATION;
			}
			break;

		case LABEL_STATE.ANIMATION:
			curAniIntervalTime += Time.deltaTime;
			// The frame texture name is aniName followed by curAni, and curAni advances once every
			// aniIntervalTime seconds.
			setBackground(aniName+curAni,TextureType.DECORATION);

			if(curAniIntervalTime >=  aniIntervalTime )
			{
				curAniIntervalTime = 0 ;
				curAni++;

				// A cycle ends after aniNum frames, and after aniRepeatNum cycles the background
				// is cleared and End runs the callback. With aniNum 5, an interval of 0.1 and 1
				// repeat, this takes about 0.6 s, since curAni starts at -1.
				if(curAni>=aniNum)
				{
					curAni =0;

					curAniRepeatNum ++;

					if(curAniRepeatNum>=aniRepeatNum)
					{
						labelState = LABEL_STATE.OVER;
						setBackground("None",TextureType.DECORATION);
						End();
					}
				}

			}

			break;

		case LABEL_STATE.OVER:
			break;

		}
	}

	/// <summary>
	/// Makes the reached point the new segment start and computes the velocity toward the next
	/// point. It returns false when the path is exhausted. A zero-length segment gets zero velocity
	/// and finishes on the next frame, because both axes are already on target.
	/// </summary>
	bool Next()
	{
		curLocation.x = beginLocation.x = endLocation.x;
		curLocation.y = beginLocation.y = endLocation.y;

		curLocationIndex ++;

		float dx;
		float dy;
		float length;

		if(transLocation.Length <= curLocationIndex)
		{
			return false;

		}else
		{
			endLocation.x = transLocation[curLocationIndex].x;
			endLocation.y = transLocation[curLocationIndex].y;
			
			dx = endLocation.x - beginLocation.x;
			dy = endLocation.y - beginLocation.y;
			
			length = Mathf.Sqrt(dx*dx+dy*dy);
			
			speedTransX = (length!=0)? speedTrans*dx/length:0;
			speedTransY = (length!=0)? speedTrans*dy/length:0;

			return true;
		}


	}

	ICallable overFuntion;
	
	/// <summary>
	/// The callback run by End; any non-null value that isn't an ICallable makes the cast throw.
	/// </summary>
	public override object OverFuncton
	{
		[DuckTypedAttribute]
		get
		{
			return overFuntion;
		}
		set
		{
			overFuntion = (ICallable)value;
		}
	}


	public override void Begin()
	{

		SetVisible(true);

		labelState = LABEL_STATE.TRANS;
		isInTrans = true;
		endFlgNum = false;

		curNum = beginNum;

		if(endNum>=0)
		{
			txt = string.Format(strHead,curNum);
		}
		else
		{
			txt = strHead;
		}


		trsMatrix = Matrix4x4.TRS(new Vector3(curLocation.x,curLocation.y,0),Quaternion.identity,Vector3.one);

		curLocationIndex = 0;
		
		curLocation.x = beginLocation.x = transLocation[curLocationIndex].x;
		curLocation.y = beginLocation.y = transLocation[curLocationIndex].y;

		// Begin needs at least two path points, because it reads transLocation[1].
		curLocationIndex++;

		endLocation.x = transLocation[curLocationIndex].x;
		endLocation.y = transLocation[curLocationIndex].y;

		float dx = endLocation.x - beginLocation.x;
		float dy = endLocation.y - beginLocation.y;

		float length = Mathf.Sqrt(dx*dx+dy*dy);
		
		speedTransX = (length!=0)? speedTrans*dx/length:0;
		speedTransY = (length!=0)? speedTrans*dy/length:0;

		// Animation counters are reset so that Begin can replay the label from the start.
		curAni = -1;
		
		setBackground("None",TextureType.DECORATION);

		curAniRepeatNum = 0;

		curAniIntervalTime = 0;
	}

	public override void End ()
	{
		if(overFuntion!=null)overFuntion.Call(new object[0]);
	}


	public override void DefaultShow()
	{
		SetVisible(true);

		curAlpha = 1;

		labelState = LABEL_STATE.OVER;

		// Places the label at the last path point at full alpha, without counting, animating or
		// running the callback.
		trsMatrix = Matrix4x4.TRS(new Vector3(transLocation[transLocation.Length-1].x,transLocation[transLocation.Length-1].y,0),Quaternion.identity,Vector3.one);
	}

    public override void NormalShow()
    {
        SetVisible(true);

        curAlpha = 1;

        labelState = LABEL_STATE.OVER;

        // The identity matrix draws the label at its own rect with no path offset.
        trsMatrix = Matrix4x4.identity;
    }

}
