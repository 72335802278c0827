/*
 * Runs a drag-to-charge scene in which dragging lights fire effects one by one. While the status
 * is 1, each frame adds finger or mouse drag distance to a running total and converts it into
 * multiples of the screen width. UpdateFire then lights the fire, explosion and line objects as
 * that total passes thresholds read from the hero configuration. ChangeStatus moves the scene
 * between its states, and index 0 has to run before index 1 because it builds the threshold array
 * and resets the counters that Update and UpdateFire read. GetSpeed returns how many fires are
 * lit.
 */
using UnityEngine;
using KBN;
using _Global = KBN._Global;

[System.Serializable]
public class HeroExploreController : SlotBuildController
{
	[SerializeField]
	private  Camera sceneCamera=null;
	[SerializeField]
	private GameObject[] component=null;
	[SerializeField]
	private GameObject[] fire=null;
	[SerializeField]
	private GameObject[] fireExplode=null;
	[SerializeField]
	private GameObject[] fireLine=null;
	[SerializeField]
	private  float speedScaleIOS=1.0f;
	[SerializeField]
	private  float speedScaleAndroid=1.0f;

	/// <summary>
	/// Multiplier applied only to touch drag deltas. Start picks it per platform, and it stays 1 on
	/// other platforms and before Start runs.
	/// </summary>
	private float speedScale=1;

    /// <summary>
    /// Holds the state set by ChangeStatus: 0 ready, 1 started, 2 reward, 3 end and 4 back. Update
    /// accumulates drag only while it is 1.
    /// </summary>
    private int currentStatus=0;
	/// <summary>
	/// Thresholds measured in screen widths, kept in configuration order. UpdateFire counts only
	/// the leading run of thresholds that are met, so a later threshold counts only once every
	/// earlier one is met.
	/// </summary>
	private float[] fireCondition;
	/// <summary>
	/// Number of fires currently lit. Within a round it only grows, and the ready state resets it
	/// to 0.
	/// </summary>
	private int fireCount=0;


	private float sumDistance=0;
	private float sumScreenWidth=0;
	
	private bool keyDown=false;
    /// <summary>
    /// -Vector2.one marks that there is no previous mouse sample, so the first held frame records a
    /// position without adding any distance.
    /// </summary>
    private Vector2 lastPosition=-Vector2.one;

    public override void Awake()
    {
        base.Awake();
        curCamera=sceneCamera;
        // Scaling by height/width keeps the horizontal half-extent at 66 world units whatever the
        // aspect. For example, a 1920x1080 screen gives a size of 37.125. The iPhone X check that
        // follows replaces this with a fixed 115.
        sceneCamera.orthographicSize=66.0f*Screen.height/Screen.width;
        if (_Global.isIphoneX ())
            sceneCamera.orthographicSize=115.0f;

        // viewRect is read from curCamera, which is why sceneCamera has to be assigned to it on
        // the line above.
        viewRect=curCamera.pixelRect;        
        StartCoroutine(GameMain.instance().onLevelLoaded(7,this));
        GameMain.instance().RefreshSceneMusic();
    }

    public override void Start()
    {
		RuntimePlatform platform=Application.platform;
		if (platform==RuntimePlatform.IPhonePlayer)
			speedScale=speedScaleIOS;
		else if (platform==RuntimePlatform.Android)
			speedScale=speedScaleAndroid;
		else
			speedScale=1.0f;
    }
	
	// Update is called once per frame
	public override void Update () 
	{
        if (currentStatus==1)
        {
            if (Application.platform==RuntimePlatform.IPhonePlayer ||
                Application.platform==RuntimePlatform.Android)
            {
                // On touch platforms keyDown only mirrors whether any touch exists. Distance is
                // added only in the Moved phase of the first touch, and it is scaled by
                // speedScale, which the mouse path does not use.
                if (Input.touchCount>0)
                {
                    keyDown=true;
                    if (Input.GetTouch(0).phase==TouchPhase.Moved)
                    {
                        sumDistance+=Input.GetTouch(0).deltaPosition.magnitude*speedScale;
                        lastPosition=Input.GetTouch(0).position;
                    }
                }else
                {
                    keyDown=false;
                }
            }else
            {
                if (Input.GetMouseButtonDown(0))
                    keyDown=true;
                else if (Input.GetMouseButtonUp(0))
                    keyDown=false;

                // While the button is held, the straight-line distance between this frame's mouse
                // position and the stored one is added, and then the stored position is updated.
                if (keyDown)
                {
                    Vector2 nowPosition=new Vector2(Input.mousePosition.x,Input.mousePosition.y);
                    if (lastPosition!=-Vector2.one)
                        sumDistance+=Vector2.Distance(nowPosition,lastPosition);
                    lastPosition=nowPosition;
                }
            }
            // Converts pixels to screen widths. For example, 2160 px dragged on a 1080-wide screen
            // gives 2.0.
            sumScreenWidth=sumDistance/Screen.width;
            UpdateFire();
        }
	}

	//the function will enter when player click scene button
	public override void ChangeStatus(int index)
	{
		if (index==0)	//ready state
		{
			currentStatus=0;
			// EXPLORE_OFFSET is a percentage bound. A random value between -offset and offset then
			// scales every threshold by (100+offset)/100, so a threshold of 1.5 with offset -10
			// becomes 1.35.
			int offset=KBN.GameMain.GdsManager.GetGds<KBN.GDS_HeroCommon>().GetItemById(1).EXPLORE_OFFSET;
			offset=_Global.GetRandNumber(-offset,offset);
			// EXPLORE_FIRE is split on underscores, so "1_2.5_4" yields three thresholds.
			string[] fireConditionString=KBN.GameMain.GdsManager.GetGds<KBN.GDS_HeroCommon>().GetItemById(1).EXPLORE_FIRE.Split("_"[0]);
			fireCondition=new float[fireConditionString.Length];
			for (int i=0;i<fireCondition.Length;i++)
				fireCondition[i]=_Global.FLOAT(fireConditionString[i])*(100+offset)/100;
			fireCount=0;

			sumDistance=0;
			sumScreenWidth=0;

			keyDown=false;
            lastPosition=-Vector3.one;

			// component has to hold at least five objects, and each state sets every one of the
			// five explicitly.
			component[0].SetActive(true);
			component[1].SetActive(true);
			component[2].SetActive(false);
			component[3].SetActive(true);
			component[4].SetActive(false);
			
			foreach (GameObject go in fire)
				go.SetActive(false);
			foreach (GameObject go in fireExplode)
				go.SetActive(false);
			foreach (GameObject go in fireLine)
				go.SetActive(false);
		}else if (index==1) //start state
		{
            currentStatus=1;
			component[0].SetActive(true);
			component[1].SetActive(false);
			component[2].SetActive(true);
			component[3].SetActive(true);
			component[4].SetActive(false);
		}else if (index==2)	 //reward state
		{
			currentStatus=2;
			component[0].SetActive(true);
			component[1].SetActive(false);
			component[2].SetActive(true);
			component[3].SetActive(true);
			component[4].SetActive(true);
		}else if (index==3) //end state
		{
			currentStatus=3;
			component[0].SetActive(false);
			component[1].SetActive(false);
			component[2].SetActive(false);
			component[3].SetActive(false);
			component[4].SetActive(false);
			
			foreach (GameObject go in fire)
				go.SetActive(false);
			foreach (GameObject go in fireExplode)
				go.SetActive(false);
			foreach (GameObject go in fireLine)
				go.SetActive(false);
		}else				//back
		{
            // Any index other than 0 to 3 leaves the scene by loading level 2.
            currentStatus=4;
			KBN.GameMain.singleton.loadLevel(2);
		}
	}
	
	public override int GetSpeed ()
	{
		return fireCount;
	}
	
	//fire
	void UpdateFire()
	{
		int nowFireCount=0;
		// Counts thresholds from the start until the first one that is not met. For example,
		// thresholds [1,2,4] with sumScreenWidth 2.3 give 2.
		foreach (float fireNumber in fireCondition)
		{
			if (sumScreenWidth>=fireNumber)
			{
				nowFireCount++;
			}else
			{
				break;
			}
		}
		
		// Capped at fire.Length. fireExplode and fireLine are indexed with the same indices as
		// fire, so they have to be at least as long.
		if (nowFireCount>fire.Length)
			nowFireCount=fire.Length;
		
		// Effects and sound change only when the count rises, so the sound plays once per increase
		// and never on a frame where the count is unchanged.
		if (nowFireCount>fireCount)
		{
			fireCount=nowFireCount;

			for (int i=0;i<fire.Length;i++)
			{
				fire[i].SetActive(i<fireCount);
				fireExplode[i].SetActive(i<fireCount);
				fireLine[i].SetActive(i<fireCount);
			}
			SoundMgr.instance().PlayEffect("kbn_hero_orbfire","Audio/Hero/");
		}
	}
}
