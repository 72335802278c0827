/*
 * Moves a 2D offset through the serialized list of points at a constant speed and stores it as a
 * translation matrix, which OnGUI drawing can apply by calling ShakeMatrixBegin before drawing and
 * ShakeMatrixEnd after. Begin starts a pass from the origin toward the first point. Update must
 * run once per frame: it either counts down the pause between repeats or moves the offset. When a
 * point is reached, Next aims at the following one, or at the origin under RECOVER. When the list
 * runs out, End counts a repeat and either schedules a new Begin or stops and calls the end
 * callback.
 */
using System;
using UnityEngine;

[Serializable]
public class Shake{
	public enum END_TYPE{NOT_RECOVER,RECOVER};
	public enum NEXT_TYPE{NOT_PAUSE,PAUSE};
	
	[SerializeField]
	private float speedShake;
	[SerializeField]
	private Vector2[] shakeLocation;
	[SerializeField]
	private int repeatTime;
	[SerializeField]
	private float repeatInterval;
	[SerializeField]
	private END_TYPE endType;
	[SerializeField]
	private NEXT_TYPE nextType;
	
	private Vector2 beginLocation;
	private Vector2 endLocation;
	private float speedTransX;
	private float speedTransY;
	private int curRepeatTime;
	private float curRepeatInterval;
	private bool isInRepeatInterval;
	private bool isInShake;
	private Matrix4x4 trsMatrix;
	
	private Vector2 curLocation;
	private int curLocationIndex;
	private Matrix4x4 matrix;
	
	private Action endFunction;
	private Action<int> nextFunction;
	
	public Shake(){
		endType = END_TYPE.RECOVER;
		nextType = NEXT_TYPE.NOT_PAUSE;
		repeatTime = 1;
		// The matrix is an identity until a shake moves it, so applying it before any shake leaves
		// drawing unchanged.
		trsMatrix = Matrix4x4.TRS(new Vector3(0,0,0),Quaternion.identity,Vector3.one);
		isInShake = false;
		isInRepeatInterval = false;
		curRepeatTime = 0;
	}
	
	public virtual void SetEndFunction(Action _endFunction){
		endFunction = _endFunction;
	}
	
	public virtual void SetNextFunction(Action<int> _nextFunction){
		nextFunction = _nextFunction;
	}
	
	public virtual void Init(){
		trsMatrix = Matrix4x4.TRS(new Vector3(0,0,0),Quaternion.identity,Vector3.one);
		isInShake = false;
		endFunction = null;
		nextFunction = null;
		isInRepeatInterval = false;
		curRepeatTime = 0;
	}
	
	/// <summary>
	/// Unlike the overload without a parameter, this one keeps any next callback already set.
	/// </summary>
	public virtual void Init(Action _endFunction){
		trsMatrix = Matrix4x4.TRS(new Vector3(0,0,0),Quaternion.identity,Vector3.one);
		isInShake = false;
		isInRepeatInterval = false;
		endFunction = _endFunction;
		curRepeatTime = 0;
	}
	
	public virtual Matrix4x4 TrsMatrix{
		get{return trsMatrix;}
	}
	
	public virtual void Begin(){
		isInShake = true;
		curLocationIndex = 0;
		curLocation.x = beginLocation.x = 0;
		curLocation.y = beginLocation.y = 0;
		endLocation.x = shakeLocation[curLocationIndex].x;
		endLocation.y = shakeLocation[curLocationIndex].y;
		float shakeLengthX = endLocation.x -beginLocation.x;
		float shakeLengthY = endLocation.y -beginLocation.y;
		float shakeLength = Mathf.Sqrt(shakeLengthX*shakeLengthX+shakeLengthY*shakeLengthY);
		// Velocity points along the leg at speedShake units per second. For example, speedShake 10
		// toward (3,4) gives length 5, so speedTransX is 6 and speedTransY is 8. A zero-length leg
		// gets zero speed and counts as arrived on the next frame.
		speedTransX = (shakeLength !=0) ? (speedShake*shakeLengthX/shakeLength): 0;
		speedTransY = (shakeLength !=0) ? (speedShake*shakeLengthY/shakeLength): 0;
		curRepeatInterval = 0;
		isInRepeatInterval = false;
	}
	
	public virtual void Update(){
		if(isInShake){
			if(isInRepeatInterval){
				curRepeatInterval -= Time.deltaTime;
				if(curRepeatInterval<=0)
					Begin();
			}else
				UpadteShake();
		}
	}
	
	private void UpadteShake(){
		bool transXArrived = false;
		bool transYArrived = false;
		
		curLocation.x += speedTransX*Time.deltaTime;
		curLocation.y += speedTransY*Time.deltaTime;
		
		// Each axis is treated as arrived once it is within one frame's step of the target, and it
		// then snaps exactly onto the target.
		if(Math.Abs(curLocation.x - endLocation.x) <= Math.Abs(speedTransX*Time.deltaTime)){
			curLocation.x = endLocation.x;
			transXArrived = true;
		}
		
		if(Math.Abs(curLocation.y - endLocation.y) <= Math.Abs(speedTransY*Time.deltaTime)){
			curLocation.y = endLocation.y;
			transYArrived = true;
		}
		
		trsMatrix = Matrix4x4.TRS(new Vector3(curLocation.x,curLocation.y,0),Quaternion.identity,Vector3.one);
		
		if(transXArrived && transYArrived){
			// Next returns false only once the points are used up. Under PAUSE, the shake still
			// halts after End, until RecoverShake is called.
			if(Next() ==false ){
				End();
			}
			if(nextType ==NEXT_TYPE.PAUSE){
				isInShake = false;
			}
			
		}
	}
	
	public virtual void End(){
		curRepeatTime++;
		// With repeatTime 2, the first End sets the count to 1 and starts the interval, after
		// which Update calls Begin. The second End reaches 2, stops the shake, calls the end
		// callback and resets the count.
		if(curRepeatTime >= repeatTime){
			isInShake = false;
			if(endFunction != null)
				endFunction();
			curRepeatTime = 0;
		}else{
			isInRepeatInterval = true;
			curRepeatInterval = repeatInterval;
		}
	}
	
	private bool Next(){
		curLocation.x = beginLocation.x = endLocation.x;
		curLocation.y = beginLocation.y = endLocation.y;
		curLocationIndex++;
		// An index equal to Length means the last point was reached. Under RECOVER, one extra leg
		// runs back to the origin, and the following call finds Length less than the index and
		// returns false.
		if(shakeLocation.Length == curLocationIndex){
			if(endType == END_TYPE.NOT_RECOVER)
				return false;
			endLocation.x = 0;
			endLocation.y = 0;
		}else if(shakeLocation.Length < curLocationIndex){
			return false;
		}else{
			endLocation.x = shakeLocation[curLocationIndex].x;
			endLocation.y = shakeLocation[curLocationIndex].y;
		}
		
		
		float shakeLengthX = endLocation.x -beginLocation.x;
		float shakeLengthY = endLocation.y -beginLocation.y;
		float shakeLength = Mathf.Sqrt(shakeLengthX*shakeLengthX+shakeLengthY*shakeLengthY);
		speedTransX = (shakeLength !=0) ? (speedShake*shakeLengthX/shakeLength): 0;
		speedTransY = (shakeLength !=0) ? (speedShake*shakeLengthY/shakeLength): 0;
		if(nextFunction != null)
			nextFunction(curLocationIndex);
		return true;
		
	}
	
	public virtual void ForceNext(){
		// The current target is reached at once, because Next copies it into curLocation, and the
		// next callback is suppressed for this jump. The return value is ignored, so End never
		// runs here.
		Action<int> temp = nextFunction;
		nextFunction = null;
		Next();
		trsMatrix = Matrix4x4.TRS(new Vector3(curLocation.x,curLocation.y,0),Quaternion.identity,Vector3.one);
		nextFunction = temp;
	}
	
	public virtual void ShakeMatrixBegin(){
		// The saved matrix is overwritten by each call, so Begin and End calls must be paired and
		// not nested.
		matrix = GUI.matrix;
		GUI.matrix = trsMatrix*matrix;
	}
	
	public virtual void ShakeMatrixEnd(){
		GUI.matrix = matrix;
	}
	
	public virtual void RecoverShake(){
		isInShake = true;
	}
	
	public virtual void SetNextType(NEXT_TYPE _nextType){
		nextType = _nextType;
	}
}
