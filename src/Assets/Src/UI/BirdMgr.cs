/*
 * Runs an ambient flight of a flock of seven birds and a single eagle across a rectangular area.
 * init creates the objects and the per-slot animation arrays, where slots 0 to 6 are the birds and
 * slot MAX_CLOUD_CNT is the eagle. setRange then sets the bounds, and it must follow init because
 * it reads the created objects. Each Update either waits out a pause or moves and animates
 * whichever group isEagleTurn picks. When that group leaves the bounds, resetBird hides it,
 * rerolls which group flies next, places both groups at an entry edge, and starts a pause of 3 to
 * 14 seconds.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityScript.Lang;

[System.Serializable()]
public class BirdMgr	{
	
	/// <summary>
	/// Number of flock birds, and also the slot index of the eagle in every per-slot array, which
	/// is why those arrays have MAX_CLOUD_CNT+1 entries.
	/// </summary>
	private static int MAX_CLOUD_CNT = 7;
	
   /// <summary>
   /// Movement per Update call; it is not scaled by deltaTime, so on-screen speed depends on frame
   /// rate.
   /// </summary>
   private static float MIN_SPEED = 0.01f;
   private static float MAX_SPEED = 0.016f;
	
   /// <summary>
   /// Upper bound, in Update calls, for how long the eagle holds its still image; birds start with
   /// a hold of 20 to 52 calls, since FIRSTFRAMEMAX_LENGHT/3 is 53 and is excluded.
   /// </summary>
   private static int FIRSTFRAMEMAX_LENGHT = 160;
	private Dictionary<string,Texture> textureDic;
	
	private Array birds;
	private float[] activeTime;
	/// <summary>
	/// Seconds left in the pause after a group leaves the bounds; it counts down only while
	/// isWaitingNext is set.
	/// </summary>
	private float nextAppareTime;
	private bool isWaitingNext;
	public GameObject birdPrefab;
	public GameObject eaglePrefab;
	
	/// <summary>
	/// Flight bounds on world x and z, with the Rect's y mapped to z, widened by 2 on each side in
	/// setRange.
	/// </summary>
	private Rect range;
	/// <summary>
	/// x is added to position x and y to position z; init and reset always make x negative and y
	/// positive, so groups travel toward -x and +z.
	/// </summary>
	private Vector2 birdspeed;
	private bool active;

	public GameObject eagle;
	/// <summary>
	/// init overwrites this default with 15, so one animation frame lasts 1/15 s.
	/// </summary>
	public float frameRate = 5 ;
	/// <summary>
	/// Textures for a loop are named eagleImgName or birdImgName followed by a suffix from 1 to
	/// this count.
	/// </summary>
	public int ealgeframeCnt = 7 ; //两个动画帧数
	public int birdframeCnt = 6 ;
	
	/// <summary>
	/// Counted down once per Update rather than in seconds; when it drops below zero the slot
	/// starts looping.
	/// </summary>
	public int[] firstFrameLengh; //第一帧长度，静帧
	public string eagleImgName;
	public string birdImgName;
	public string eaglestaticimgName = "bird7";
	public string birdstaticimgName = "pigeon6";
	/// <summary>
	/// Looping stops only when this drops below zero, so a value of n plays n+1 passes.
	/// </summary>
	public int[] loopCnt; //循环次数
	public bool[] ifInLoop; //动画标识 是否在动画中
	/// <summary>
	/// Rerolled in init and in every resetBird; true about one time in three, because 33 of the
	/// values 1 to 99 are multiples of 3.
	/// </summary>
	private bool isEagleTurn = true;
	/// <summary>
	/// Scale recorded at each reset so that setRange can restore it.
	/// </summary>
	private Vector3[] baseScale;
	private int[] curFrameIndex; //当前帧
	private bool isOver = false;
	private float[] time ;
	private int delta = 1;
	
	private float birdScale;
	private float eagleScale;
	
	public Texture statictexture;
	/// <summary>
	/// No group moves during a pause, and the pause ends once less than 0.1 s remains. Otherwise
	/// only the group chosen by isEagleTurn is updated, so the other group stays where resetBird
	/// put it.
	/// </summary>
	public virtual void Update() {
		if(isWaitingNext){
			nextAppareTime -= Time.deltaTime;
			if(nextAppareTime <= 0.1){
				isWaitingNext = false;	
			}
			return;	
		}
		if(isEagleTurn){
			// Passing MAX_CLOUD_CNT as index is what marks this call as the eagle inside
			// updatePosition.
			if(eagle){
					updatePosition(eagle,eaglestaticimgName,MAX_CLOUD_CNT,eagleImgName);
			}
		
		}else{
		for(int i = 0 ; i < MAX_CLOUD_CNT ; i++){
			if(birds[i] != null){
					updatePosition(birds[i] as GameObject, birdstaticimgName, i , birdImgName);
			}
		}
		}
	}
	//更新鸟的位置
	private void updatePosition(GameObject obj,string statictexturename,int index,string texturename){
		Transform tf; 
		// cnt is the slot that owns the reset and wake-up timer: the eagle's own slot, or slot 0
		// for every bird, so the flock is reset and woken as one group.
		int cnt = index == MAX_CLOUD_CNT ? MAX_CLOUD_CNT : 0;
				int frameCnt =  index == MAX_CLOUD_CNT ? ealgeframeCnt : birdframeCnt;
			
				if(obj.active){
					tf = obj.transform;
						Vector3 tempPos = tf.localPosition;
						// Birds move at 0.7 of the eagle's speed; with a speed of 0.012 the eagle
						// shifts 0.012 per call on each axis and a bird 0.0084.
						tempPos.x += birdspeed.x  * ( index == MAX_CLOUD_CNT ? 1 : 0.7f);
						tf.localPosition = tempPos;
						tempPos = tf.localPosition;
						tempPos.z += birdspeed.y  *  ( index == MAX_CLOUD_CNT ? 1 : 0.7f);
						tf.localPosition = tempPos;
						//如果是第一帧
						if(!ifInLoop[index]){
							statictexture = GetTexture(statictexturename);
							obj.renderer.material.SetTexture("_MainTex",statictexture);
							firstFrameLengh[index]--;
							if(firstFrameLengh[index] < 0){//第一帧到头 	
								//第一帧允许停留范围
								if(index != MAX_CLOUD_CNT ){
									firstFrameLengh[index] = Random.Range(1,3);
									loopCnt[index] = Random.Range(2,6);	
								}else{
									firstFrameLengh[index] = Random.Range(90,FIRSTFRAMEMAX_LENGHT);
									loopCnt[index] = Random.Range(1,2);
								}
								
									ifInLoop[index] = true;
									curFrameIndex[index] = 1;
									//标记动画已启动
									time[index] = 1/frameRate;
							}
					//如果已经开始
					}else{
						// Loop phase: when the timer expires the slot advances one frame and adds
						// one frame period back, so the leftover time carries over and timing does
						// not drift.
						time[index] -= Time.deltaTime;
						if(time[index] < 0){
									curFrameIndex[index] = curFrameIndex[index] + delta;
										
									// Going past the last frame wraps to frame 1 and uses up one
									// loop; with loopCnt 2 a bird plays three passes before it
									// returns to the still image.
									if(curFrameIndex[index] > frameCnt){
										loopCnt[index] -=1;
										curFrameIndex[index] = 1;
										delta = 1;
										if(loopCnt[index] < 0 ){
											ifInLoop[index] = false;
										}
									}
									time[index] += 1/frameRate;
									Texture texture =  GetTexture(texturename+curFrameIndex[index]);
										obj.renderer.material.SetTexture("_MainTex",texture);
						}
					
					}
					
					//判断是否超出了范围
					if(tf.localPosition.x < range.xMin || tf.localPosition.x > range.xMax || tf.localPosition.z < range.yMin || tf.localPosition.z > range.yMax){
							// Leaving the widened bounds on any side resets the whole group that
							// owns cnt and starts a pause of 3 to 14 whole seconds.
							resetBird(cnt);//重置位置,间歇
							isWaitingNext = true;
							nextAppareTime = Random.Range(3,15);
					}
			}else if(active && activeTime[cnt]!=0){
				if(index == cnt)
					activeTime[cnt]-=Time.deltaTime;
				if(activeTime[cnt] <= 0 ){
					obj.SetActiveRecursively(true);
				}
			}
	}
	/// <summary>
	/// Looks up a texture by name and loads it through TextureMgr on the first request; textureDic
	/// must already have been created by init.
	/// </summary>
	private Texture GetTexture(string textureName){
			if(textureDic.ContainsKey(textureName)){
				return textureDic[textureName];
			}else{
				Texture tex = TextureMgr.instance().LoadTexture(textureName,TextureType.BUILD_ANIMATION);
					textureDic.Add(textureName,tex);
					return tex;
			}
	}
	/// <summary>
	/// Must run before Update, setRange or setEnable, since all of them use the arrays and objects
	/// created here. It creates seven birds and the eagle at y=10, then calls resetBird, which
	/// hides them and places them using the current range.
	/// </summary>
	public virtual void init(){
		textureDic = new Dictionary<string,Texture>();
		isEagleTurn = Random.Range(1,100) % 3 == 0;
		
	
		birds = new GameObject[MAX_CLOUD_CNT] ; //anim
		activeTime = new float[MAX_CLOUD_CNT+1];//active time 
		ifInLoop = new bool[MAX_CLOUD_CNT+1];//动画中
		firstFrameLengh = new int[MAX_CLOUD_CNT+1]; //信息记录
		curFrameIndex = new int[MAX_CLOUD_CNT+1];//动画帧
		baseScale = new Vector3[MAX_CLOUD_CNT+1];//缩放大小
		loopCnt = new int[MAX_CLOUD_CNT+1] ; //动画循环次数
		time= new float[MAX_CLOUD_CNT+1]; //计时器
		isWaitingNext = false;
		int e1 = -1;
		int e2 = e1 * -1;
		// One speed is drawn for both axes, so the first heading is exactly diagonal; reset draws
		// the two axes separately.
		float speed = Random.Range(MIN_SPEED,MAX_SPEED);
		birdspeed = new Vector2(e1 * speed , e2 * speed);
		statictexture = GetTexture(eaglestaticimgName);
		
			for(int i = 0 ; i < MAX_CLOUD_CNT ; i ++){
				firstFrameLengh[i] = Random.Range(20,FIRSTFRAMEMAX_LENGHT/3);
				ifInLoop[i] = true;
				curFrameIndex[i] = 1;
				loopCnt[i] = 7;
				activeTime[i] = 5;
				birds[i] = (GameObject)Object.Instantiate(birdPrefab);
			  Texture bird1	=GetTexture(eagleImgName + curFrameIndex[i]);
				frameRate = 15;
				(birds[i] as GameObject).renderer.material.SetTexture("_MainTex",bird1);
				(birds[i] as GameObject).name = "Bird"+i;
		
				Vector3 birdPos = (birds[i] as GameObject).transform.position;
				birdPos.y = 10;
				(birds[i] as GameObject).transform.position = birdPos;
		  }
		eagle = (GameObject)Object.Instantiate(eaglePrefab);
		eagle.name = "Eagle";
		(eagle as GameObject).renderer.material.SetTexture("_MainTex",statictexture);
	    Vector3 eaglePos = (eagle as GameObject).transform.position;
		eaglePos.y = 10;
		(eagle as GameObject).transform.position = eaglePos;
		firstFrameLengh[MAX_CLOUD_CNT] = FIRSTFRAMEMAX_LENGHT/3;
				ifInLoop[MAX_CLOUD_CNT] = true;
				curFrameIndex[MAX_CLOUD_CNT] = 1;
				loopCnt[MAX_CLOUD_CNT] = 7;
				activeTime[MAX_CLOUD_CNT] = 5;
		// resetBird(1) also takes the flock branch, so isEagleTurn is rolled three more times and
		// the last roll decides which group flies first.
		resetBird(MAX_CLOUD_CNT);
		resetBird(0);
		resetBird(1);
	}
	/// <summary>
	/// Redraws the x and y speeds independently but keeps the heading toward -x and +z.
	/// </summary>
	public virtual void reset(){
		int e1; 
		int e2;
		e1 = -1;
		e2 = 1;
		 birdspeed.x = e1 * Random.Range(MIN_SPEED, MAX_SPEED);
		 birdspeed.y = e2 *  Random.Range(MIN_SPEED, MAX_SPEED);
	}
	/// <summary>
	/// Stores the bounds widened by 2 on each side. Outside scene level 4, each bird and the eagle
	/// is detached from its parent, and its old local coordinates become world coordinates. Scales
	/// are then restored from baseScale as set by the last resetBird.
	/// </summary>
	public virtual void setRange(Rect newWorldRange,float scale){
		if(scale*2 <= 1 ){
				scale = 1.01f;
		}else
				scale *= 2;
		range = newWorldRange;
		range.xMin -= 2;
		range.xMax += 2;
		range.yMin -= 2;
		range.yMax += 2;
		if(GameMain.instance().getScenceLevel() == 4){
			var mapController = GameMain.instance().getMapController();
		}else{
			Vector3 tempVec1;
			for(int i = 0 ; i < MAX_CLOUD_CNT ; i ++){
				tempVec1 = (birds[i] as GameObject).transform.localPosition;
				(birds[i] as GameObject).transform.parent = null;
				(birds[i] as GameObject).transform.localPosition = tempVec1;
			}
			tempVec1 = eagle.transform.localPosition;
			eagle.transform.parent = null;
			eagle.transform.localPosition = tempVec1;
		}
		for(int i = 0 ; i < MAX_CLOUD_CNT ; i++){
			(birds[i] as GameObject).transform.localScale= baseScale[i];
		}
		eagle.transform.localScale = baseScale[MAX_CLOUD_CNT];
	}
	public virtual bool isEnabled(){
		return active;
	}
		
	/// <summary>
	/// Records the flag that updatePosition checks before waking hidden objects. Only birds that
	/// are currently shown are switched, so true does not show hidden birds, and the eagle is not
	/// touched.
	/// </summary>
	public virtual void setEnable(bool e){
		active = e;
		for(int i = 0 ; i < MAX_CLOUD_CNT ; i ++){
			if((birds[i] as GameObject) != null && (birds[i] as GameObject).active){
				(birds[i] as GameObject).SetActiveRecursively(active);
			}
		}
	}
	public virtual void setEagleEnable(bool enable){
		if(eagle != null){
			eagle.SetActiveRecursively(enable);
		}
	}
	/// <summary>
	/// An index below MAX_CLOUD_CNT resets the whole flock, and any other index resets the eagle.
	/// The group is hidden, rescaled on x and z (birds 20 to 28, eagle 128), turned 180 degrees
	/// about world up when flying toward -x, has its shadow child moved, and gets a wake-up timer
	/// of 2 to 6 seconds. Both groups are then repositioned, so the group that was not reset moves
	/// too.
	/// </summary>
	private void resetBird(int index){
		//判断是否是鹰 飞向
		 
		isEagleTurn = Random.Range(1,100) % 3 == 0;
	
		if(index < MAX_CLOUD_CNT){
			for(int i = 0 ; i < MAX_CLOUD_CNT ; i ++){
				curFrameIndex[i] = 1;
				activeTime[i] = Random.Range(2f,6f);
				(birds[i] as GameObject).SetActiveRecursively(false);
				birdScale = Random.Range(20f,28f);
				 Vector3 tempScale = (birds[i] as GameObject).transform.localScale;
				 tempScale.x = birdScale;
				 (birds[i] as GameObject).transform.localScale = tempScale;
				 
				 tempScale = (birds[i] as GameObject).transform.localScale;
				 tempScale.z = birdScale ;
				 (birds[i] as GameObject).transform.localScale = tempScale;
				(birds[i] as GameObject).transform.localRotation = Quaternion.identity;
				
				baseScale[i].x = birdScale;
				baseScale[i].y = 1;
				 baseScale[i].z = birdScale;
				// Facing and shadow offset follow the sign of birdspeed.x as it is at the time of
				// this reset.
				int dest =  birdspeed.x <= 0 ? 180 : 0;
				float shadowZ = birdspeed.x <= 0 ?  0.03553034f  : -0.03253034f;
					(birds[i] as GameObject).transform.Rotate(Vector3.up * dest,Space.World);
					(birds[i] as GameObject).transform.Find("shadow").gameObject.transform.localPosition = new Vector3(0, -0.1f, shadowZ);
			}
		}else{
			eagle.SetActiveRecursively(false);
			curFrameIndex[MAX_CLOUD_CNT] = 1;
			eagleScale = 128;
			Vector3 tempScale = eagle.transform.localScale;
			 tempScale.x = eagleScale;
			 eagle.transform.localScale = tempScale;
    		tempScale = eagle.transform.localScale;
			tempScale.z = eagleScale;
			 eagle.transform.localScale = tempScale;
			 baseScale[MAX_CLOUD_CNT].x = eagleScale;
			 baseScale[MAX_CLOUD_CNT].y = 1;
			 baseScale[MAX_CLOUD_CNT].z = eagleScale;
		     eagle.transform.localRotation = Quaternion.identity;
		   int dest =  birdspeed.x <= 0 ? 180 : 0;
			 float shadowZ =  birdspeed.x <= 0 ?  0.04153034f  : -0.03853034f;
					eagle.transform.Rotate(Vector3.up * dest,Space.World);
		    eagle.transform.Find("shadow").gameObject.transform.localPosition = new Vector3(0, 0, shadowZ);
			
			activeTime[index] = Random.Range(2f,6f);
			
		}
		randPos(0);
		randPos(1);
				
	}
	/// <summary>
	/// flag 1 places the eagle and any other value places the flock. On about one frame in three
	/// the group starts on the x edge it enters from, at a random z; otherwise it starts at a
	/// random x on the z edge it enters from.
	/// </summary>
	private void randPos(int flag){
      if(flag == 1){
      	
			if(Time.frameCount %3 == 0){
			    float xMax = birdspeed.x <= 0 ? range.xMax : range.xMin;
			    Vector3 tempPos = (eagle as GameObject).transform.localPosition;
			    tempPos.x = xMax;
			    (eagle as GameObject).transform.localPosition = tempPos;
			    tempPos = (eagle as GameObject).transform.localPosition;
			    tempPos.z = Random.Range(range.yMin,range.yMax);
			    (eagle as GameObject).transform.localPosition = tempPos;
			}else{
				 float zRandom = Random.Range(range.xMin,range.xMax);
				Vector3 tempPos = (eagle as GameObject).transform.localPosition;
				tempPos.x = zRandom;
				(eagle as GameObject).transform.localPosition = tempPos;
			   	float zMax = birdspeed.y <= 0 ? range.yMax : range.yMin;
			    tempPos = (eagle as GameObject).transform.localPosition;
			    tempPos.z = zMax;
			    (eagle as GameObject).transform.localPosition = tempPos;
				}	
       }else{
			if(Time.frameCount %3 == 0){
				// Flock positions are inset by 2, which undoes the widening from setRange; with
				// birdspeed.x negative and a widened xMax of 12, bird 0 starts at x 10.
				float maxRight = birdspeed.x <= 0 ? range.xMax - 2 : range.xMin + 2;
				Vector3 tempPos = (birds[0] as GameObject).transform.localPosition;
				tempPos.x = maxRight;
				(birds[0] as GameObject).transform.localPosition = tempPos;
			    tempPos = (birds[0] as GameObject).transform.localPosition;
			    tempPos.z = Random.Range(range.yMin + 2,range.yMax - 2);
			    (birds[0] as GameObject).transform.localPosition = tempPos;
			}else{
				float zRandom = Random.Range(range.xMin + 2,range.xMax - 2);
				Vector3 tempPos = (birds[0] as GameObject).transform.localPosition;
				tempPos.x = zRandom;
				(birds[0] as GameObject).transform.localPosition = tempPos;
			   	float zMax = birdspeed.y <= 0 ? range.yMax - 2 : range.yMin + 2;
			    tempPos = (birds[0] as GameObject).transform.localPosition;
			    tempPos.z = zMax;
			    (birds[0] as GameObject).transform.localPosition = tempPos;
			}
			// Each later bird is placed within 0.8 of the previous one on each axis, forming a
			// loose chain. If it ends up closer than 1 unit, it gets one more nudge of up to 0.8
			// on x or z, picked by frame parity.
			for(int i = 1; i < MAX_CLOUD_CNT;i++){
				float randomx =  (birds[i-1] as GameObject).transform.localPosition.x + Random.Range(-0.8f,0.8f);
					Vector3 tempPos = (birds[i] as GameObject).transform.localPosition;
					tempPos.x = randomx;
					(birds[i] as GameObject).transform.localPosition = tempPos;
					float randomz = (birds[i-1] as GameObject).transform.localPosition.z + Random.Range(-0.8f,0.8f);
					tempPos = (birds[i] as GameObject).transform.localPosition;
					tempPos.z = randomz;
					(birds[i] as GameObject).transform.localPosition = tempPos;
					if(Vector3.Distance((birds[i] as GameObject).transform.localPosition, (birds[i-1] as GameObject).transform.localPosition) < 1){
						if(Time.frameCount %2 == 0){
							randomx = (birds[i] as GameObject).transform.localPosition.x + Random.Range(-0.8f,0.8f);
							tempPos = (birds[i] as GameObject).transform.localPosition;
							tempPos.x = randomx;
							(birds[i] as GameObject).transform.localPosition = tempPos;
						}else{
							randomz = (birds[i] as GameObject).transform.localPosition.z + Random.Range(-0.8f,0.8f);
							tempPos = (birds[i] as GameObject).transform.localPosition;
							tempPos.z = randomz;
							(birds[i] as GameObject).transform.localPosition = tempPos;
							}
					}
			}
       }
	}
}
