/*
 * Spawns randomly chosen firework prefabs one at a time, timed by GameMain.unixtime, under a
 * sibling transform named "0". Awake builds a five-entry table of wait intervals and loads up to
 * four prefabs from Resources. setEffectState receives a state name and either arms the timer or
 * stops spawning. FixedUpdate then polls the clock. Each time it passes the scheduled moment,
 * FixedUpdate steps cyclically through the interval table, schedules the next spawn, and
 * instantiates one prefab at a random offset with a sound.
 */
using KBN;
using UnityEngine;
using UnityScript.Lang;

[System.Serializable]
public class FireworkEffect : MonoBehaviour {
	Array fireworkArr ;
	Array gapArr;
	int gapIndex;
	int typeNumOfFirework;
	long generateTime;
	public FireworkEffect()
	{
	typeNumOfFirework = 4;
	}
	
	public virtual void Awake ()
	{
        // Wait intervals, in GameMain.unixtime units, used in cyclic order 1,0,1,0,1. Because
        // FixedUpdate compares with a strict greater-than, a wait of 1 scheduled at t=100 fires at
        // t=102, and a wait of 0 fires at t=101.
        gapArr = new Array();
        gapArr.Add( 1 );
        gapArr.Add( 0 );
        gapArr.Add( 1 );
        gapArr.Add( 0 );
        gapArr.Add( 1 );
        
        if(parentObj == null)
        parentObj =  GameObject.Find("City").gameObject;

        fireworkArr = new Array();
        // Prefab names run from firework_1 to firework_4. Any prefab that fails to load is
        // skipped, so fireworkArr can hold fewer than typeNumOfFirework entries.
        for(int i =1;i <= typeNumOfFirework; i++)
        {
              GameObject fwTemp = (GameObject)Resources.Load("Effect/Firework/firework_"+i);
                if(fwTemp!= null)
                fireworkArr.Add(fwTemp);
        }

	}
	
	//設定payload 的 姿態
	void setEffectState(string _stateName)
	{
		switch(_stateName)
		{	
			case "normalFirework":
                multipleValue = 1;
				gapIndex = 0;
                int intervalValue = (int)gapArr[gapIndex];
                // Spawned fireworks are parented to the child named "0" of this object's parent,
                // so their localPosition is relative to that child.
                fireworkParent = this.transform.parent.FindChild("0");
                // The first spawn uses the interval at index 0, so it comes one unit after the
                // clock passes the time of arming.
                generateTime = KBN.GameMain.unixtime() + intervalValue * multipleValue;
				isPlay = true;
			break;	
           
            case "festivalFirework":
                multipleValue = 1;
                gapIndex = 0;
                 intervalValue = (int)gapArr[gapIndex];
                fireworkParent = this.transform.parent.FindChild("0");
                generateTime = KBN.GameMain.unixtime() + intervalValue * multipleValue;
				isPlay = true;
			break;	

			case "off":
                isPlay = false;
			break;	
		}
	}
    bool isPlay;
    long playTime;
    GameObject parentObj;
    Transform fireworkParent;
    int multipleValue;
	public virtual void FixedUpdate ()
	{
		if(!isPlay) return;
        long tempTime = KBN.GameMain.unixtime();

        if(tempTime  >  generateTime)
        {
            gapIndex ++;
           
            // Wraps the index over the five-entry table, so index 5 becomes 0.
            if(gapIndex >= gapArr.length)
            gapIndex -= gapArr.length ;

                Debug.Log("firework gapIndex : "+gapIndex);
                int intervalValue = (int)gapArr[gapIndex];
                generateTime = KBN.GameMain.unixtime() + intervalValue * multipleValue;

            // The integer overload excludes the upper bound, so any loaded prefab can be picked.
            int randomSelect = UnityEngine.Random.Range(0,fireworkArr.length);
            GameObject prefab = (GameObject) fireworkArr[randomSelect];
            GameObject instance;
            instance = (GameObject) Instantiate(prefab);

            // A point inside a radius-2 circle puts x between 7 and 11 and z between 0 and 2, at a
            // fixed height of 20.
            Vector2 circle = UnityEngine.Random.insideUnitCircle * 2;
            instance.transform.parent = fireworkParent;
            instance.transform.localPosition = new Vector3(circle.x + 9,20,circle.y * 0.5f + 1); 
                SoundMgr.instance().PlayEffect("firework", "Audio/");
        }
	}

} // class
