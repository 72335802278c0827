/*
 * Keeps a pool of three cloud objects drifting across a rectangular world range. init must run
 * first: it instantiates and textures the clouds and picks one drift velocity that all of them
 * share. Update moves each visible cloud by that velocity every frame; once a cloud leaves the
 * range, resetCloud hides it, gives it a random delay, scale and tilt, and places it at an edge
 * through randPos. While enabled, hidden clouds count down their delay and reappear. setRange pads
 * the range and repositions hidden clouds, and setEnable toggles their renderers.
 */
using UnityEngine;
using UnityScript.Lang;

[System.Serializable()]
public class CloudMgr	{
	 /// <summary>
	 /// Pool size used by every loop and by both arrays.
	 /// </summary>
	 private static int MAX_CLOUD_CNT = 3;
	
  private static float MIN_SPEED = 0.005f;
  private static float MAX_SPEED = 0.013f;
	
	private Array clouds;
	private float[] activeTime;
	
	public GameObject cloudPrefab;
	
	private Rect range;
	/// <summary>
	/// Shared drift per frame: x moves world x and y moves world z.
	/// </summary>
	private Vector2 cloudSpeed;
	private bool active;
	
	public virtual void Update() {
		Transform tf;
		for(int i = 0 ; i < MAX_CLOUD_CNT ; i++){
			if(clouds[i] != null){
				if((clouds[i] as GameObject).active){
					tf = (clouds[i] as GameObject).transform;
						Vector3 tempPos = tf.position;
						tempPos.x += cloudSpeed.x;
						tf.position = tempPos;
						tempPos = tf.position;
						tempPos.z += cloudSpeed.y;
						tf.position = tempPos;
						// The range's y bounds are compared with world z.
						if(tf.position.x < range.xMin || 
							tf.position.x > range.xMax ||
							tf.position.z < range.yMin ||
							tf.position.z > range.yMax){
										resetCloud(i);
						}	
				}else if(active && activeTime[i]!=0){
					activeTime[i]-=Time.deltaTime;
					if(activeTime[i] <= 0 ){
						(clouds[i] as GameObject).SetActiveRecursively(true);
					}
				}
			}
		}
	}
	
	public virtual void init(){
		clouds = new float[MAX_CLOUD_CNT] ;
		activeTime = new float[MAX_CLOUD_CNT] ;
		
		// Random sign: an odd draw from 1..99 gives -1 and an even draw gives +1.
		int cx = (Random.Range(1,100) % 2) != 0 ? - 1: 1;
		int cz = (Random.Range(1,100) % 2 != 0) ? -1 : 1;
		cloudSpeed = new Vector2(cx * Random.Range(MIN_SPEED,MAX_SPEED), cz * Random.Range(MIN_SPEED,MAX_SPEED)); 
		for(int i = 0 ; i < MAX_CLOUD_CNT ; i ++){
 			clouds[i] = (GameObject)Object.Instantiate(cloudPrefab);
			(clouds[i] as GameObject).renderer.material.mainTexture = TextureMgr.instance().LoadTexture("cloud",TextureType.EFFECT);
			
			resetCloud(i);
		}
	}
	public virtual void reset(){
		int cx = (Random.Range(1,100) % 2) != 0 ? - 1: 1;
		int cz = (Random.Range(1,100) % 2 != 0) ? -1 : 1;
		cloudSpeed.x = cx * Random.Range(MIN_SPEED,MAX_SPEED);
		cloudSpeed.y =  cz * Random.Range(MIN_SPEED,MAX_SPEED);
	}
	public virtual void setRange(Rect newWorldRange){
		range = newWorldRange;
		// Pads each side by 2 units, e.g. xMin 0 becomes -2, so clouds spawn and despawn outside
		// the given rectangle.
		range.xMin -= 2;
		range.xMax += 2;
		range.yMin -= 2;
		range.yMax += 2;
		for(int i = 0 ; i < MAX_CLOUD_CNT ; i ++){
			if((clouds[i] as GameObject) != null && !(clouds[i] as GameObject).active){
				randPos(clouds[i] as GameObject);
			}
		}
	}
	public virtual bool isEnabled(){
		return active;
	}
	public virtual void setEnable(bool e){
		active = e;
		for(int i = 0 ; i < MAX_CLOUD_CNT ; i ++){
			if((clouds[i] as GameObject) != null && (clouds[i] as GameObject).active){
				(clouds[i] as GameObject).renderer.enabled = active;
			}
		}
	}
	private void resetCloud(int i){
		// The cloud stays hidden for 5 to 30 seconds before Update reactivates it.
		activeTime[i] = Random.Range(5f,30f);
		(clouds[i] as GameObject).SetActiveRecursively(false);
		// The x and z scales are drawn separately from 250..300, and y is left unchanged.
		float scaleX = Random.Range(250f,300f);
		Vector3 tempVec = (clouds[i] as GameObject).transform.localScale;
		tempVec.x = scaleX;
		(clouds[i] as GameObject).transform.localScale = tempVec; 
		scaleX = Random.Range(250f,300f);
		tempVec = (clouds[i] as GameObject).transform.localScale;
		tempVec.z = scaleX;
		(clouds[i] as GameObject).transform.localScale = tempVec; 
		
		(clouds[i] as GameObject).transform.localRotation = Quaternion.identity;
		(clouds[i] as GameObject).transform.Rotate(Random.Range(-30f,30f),Random.Range(0f,359f),Random.Range(-30f,30f));
		randPos(clouds[i] as GameObject);
	}
	private void randPos(GameObject cloud){
		// Roughly one frame in three places the cloud on an x edge, and the other frames place it
		// on a z edge.
		if(Time.frameCount %3 == 0){
			// Starts upwind: a negative x speed starts the cloud at xMax so it drifts toward xMin,
			// and the reverse for a positive speed.
			float xMax = cloudSpeed.x <= 0 ? range.xMax : range.xMin;
       		 Vector3 tempPos = cloud.transform.position;
       		 tempPos.x = xMax;
       		 cloud.transform.position = tempPos;
       		 tempPos = cloud.transform.position;
       		 tempPos.z = Random.Range(range.yMin,range.yMax);
       		 cloud.transform.position = tempPos;
		}else{
			 float zRandom = Random.Range(range.xMin,range.xMax);
			Vector3 tempPos = cloud.transform.position;
			tempPos.x = zRandom;
			cloud.transform.position = tempPos;
		   	// The same upwind choice applies on z, using the y speed and the range's y bounds.
		   	float zMax = cloudSpeed.y <= 0 ? range.yMax : range.yMin;
		    tempPos = cloud.transform.position;
		    tempPos.z = zMax;
		    cloud.transform.position = tempPos;
			}	
	}
}
