/*
 * Drives a rain effect from a plain class whose owner calls Init first and then Update every
 * frame. Init loads three drop meshes, instantiates a RainBox template, the rain root and its
 * lighting child, and registers cleanup for a game restart. It leaves rain disabled with bright
 * ambient light. SetDisable(false) builds a grid of RainBox copies under the rain root and may
 * darken the ambient light. Update scrolls each box along z, wrapping it back into range, and
 * counts down to a randomly timed lightning flash.
 */
using UnityEngine;
using UnityScript.Lang;

[System.Serializable]
public class RainBox : MonoBehaviour
{
    /// <summary>
    /// Assigns the mesh as sharedMesh on this object's MeshFilter and stores the integer speed that
    /// RainMgr.Update reads back through Speed.
    /// </summary>
    public virtual void Init(Mesh _mf, int _speed)
    {
        mf = GetComponent<MeshFilter>();
        mf.sharedMesh = _mf;
        speed = _speed;
    }
    public virtual int Speed
    {
        get
        {
            return speed;
        }
    }
    private MeshFilter mf;

    private int speed;

}

[System.Serializable]
public class RainMgr
{
    public Vector3 startPos;
    public int boxHorizontalXNum;
    public int boxHorizontalYNum;
    public int boxVerticalNum;
    public int areaHeight;
    public int cachedMinY;
    public int fallingSpeed;
    public Mesh[] rainMeshes;
    private Array rainsBox;
    private bool isRain;
    public RainBox rainBox;
    public GameObject rain;

    public flickeringLight lighting;

    public int internalLighting;

    private int index;
    public RainMgr()
    {
        startPos = new Vector3(0, 0, 0);
        boxHorizontalXNum = 3;
        boxHorizontalYNum = 2;
        boxVerticalNum = 3;
        areaHeight = 32;
        cachedMinY = -15;
        fallingSpeed = 15;
        internalLighting = 30;
    }

    public virtual void Init()
    {
        // Loads the meshes RainDrops_LQ0 to RainDrops_LQ2, which createRainBoxArr assigns in
        // rotation.
        rainMeshes = new Mesh[3];
        for (int i = 0; i < 3; i++)
            rainMeshes[i] = (Mesh)Resources.Load("Effect/Rain/RainFx/RainDrops_LQ" + i);

        UnityEngine.GameObject prefab = (UnityEngine.GameObject)Resources.Load("Effect/Rain/RainBox");
        UnityEngine.GameObject instance = (UnityEngine.GameObject)Object.Instantiate(prefab);
        rainBox = (RainBox)instance.GetComponent("RainBox");

        prefab = (UnityEngine.GameObject)Resources.Load("Effect/Rain/Rain");
        rain = (GameObject)Object.Instantiate(prefab);
        rain.name = "rainObj";

        // The absolute path only resolves because the rain instance was renamed to "rainObj" just
        // above and sits at the scene root.
        GameObject obj = GameObject.Find("/rainObj/Lighting");

        lighting = (flickeringLight)obj.GetComponent("flickeringLight");

        // On restart, destroys the box template and the lighting object and then unloads assets
        // that are no longer referenced.
        GameMain.instance().resgisterRestartFunc(new System.Action(delegate()
            {
                Object.Destroy(rainBox.gameObject);
                Object.Destroy(lighting.gameObject);
                Resources.UnloadUnusedAssets();
            }));
        lighting.gameObject.SetActiveRecursively(false);
        enableCloudySky(false);
        rainsBox = new Array();
        disable = true;
		// The int bound is promoted to float, so the first flash comes 30 to 60 seconds after rain
		// starts.
		LightingTime = Random.Range(internalLighting,60f);
	}

    public virtual void createRainBoxArr()
    {

        RainBox temp = null;
        // With the defaults, the grid holds 3 × 2 × 3 = 18 boxes.
        rainsBox = new Array();
        for (int i = 0; i < boxHorizontalXNum; i++)
            for (int k = 0; k < boxHorizontalYNum; k++)
                for (int j = 0; j < boxVerticalNum; j++)
                {
                    temp = (RainBox)Object.Instantiate(rainBox);
                    // index is a field that persists across rebuilds, so mesh assignment keeps
                    // rotating through the three meshes. Speed uses integer division: row k=0 gets
                    // 15 and row k=1 gets 7.
                    temp.Init(rainMeshes[index++ % rainMeshes.Length], fallingSpeed / (k + 1));
                    // Row k=0 is scaled 2 and row k=1 is scaled 1, matching the faster, larger
                    // front layer.
                    temp.transform.localScale = new Vector3(boxHorizontalYNum - k, boxHorizontalYNum - k, 1);
                    // Positions fall at x -10, 0 or 10; y 30 or 40; and z 0, 15 or 30.
                    temp.transform.position = new Vector3(i * 10 - 10, k * 10 + 30, j * 15);
                    temp.transform.Rotate(Vector3.right, 90);
                    temp.transform.parent = rain.transform;
                    rainsBox.Push(temp);
                }
    }

    bool disable;
    float LightingTime;
    public virtual void SetDisable(bool _disabled)
    {
        if (_disabled)
        {
            // Destroys every box and then empties the array, so a later enable sees length 0 and
            // rebuilds.
            foreach (RainBox box in rainsBox)
            {
                Object.Destroy(box.gameObject);
            }

            rainsBox.Clear();
            enableCloudySky(false);
        }
        else
        {
                  // Rebuilds only when no boxes exist, so repeated enable calls don't stack
                  // duplicate grids.
                  if (rainsBox.length == 0)
            {
                createRainBoxArr();
                // Scene levels 4 and 9 keep the bright ambient light, consistent with setPosition
                // cases 4 and 9.
                if ((GameMain.instance().curSceneLev() != 4) && (GameMain.instance().curSceneLev() != 9))
                   enableCloudySky(true);
            }

            // Each enable restarts the lightning countdown at 30 to 60 seconds.
            LightingTime = Random.Range(internalLighting, 60f);
        }
        disable = _disabled;
    }

    public virtual void enableCloudySky(bool _enable)
    {
        if (_enable)
            RenderSettings.ambientLight = new Color(160 / 255f, 160 / 255f, 160 / 255f, 1);
        else
            RenderSettings.ambientLight = new Color(1, 1, 1, 1);
    }

    public virtual void setPosition(int type)
    {
        switch (type)
        {
            // Types 2 and 3 shift the rain root and darken the sky only while rain is enabled.
            // Types 4 and 9 force bright light, and any other type changes nothing.
            case 2: rain.transform.position = new Vector3(-5, 0, 5);

                if (!disable)
                    enableCloudySky(true);
                break;

            case 3: rain.transform.position = new Vector3(-10, 0, 5);
                if (!disable)
                    enableCloudySky(true);

                break;
            case 9:
                enableCloudySky(false);
                break;
            case 4:
                enableCloudySky(false);
                break;
        }
    }

    public virtual void Update()
    {
        if (disable)
            return;

        RainBox temp = null;

        for (int i = 0; i < rainsBox.length; i++)
        {
            temp = rainsBox[i] as RainBox;

            // Moves each box toward negative world z at its own speed per second, so front-row
            // boxes fall twice as fast as back-row ones.
            temp.transform.position = new Vector3(temp.transform.position.x, temp.transform.position.y, temp.transform.position.z - Time.deltaTime * temp.Speed);

            // Wraps a box back by areaHeight once it passes cachedMinY on the z axis. For example,
            // z = -15.2 becomes 16.8.
            if (temp.transform.position.z < cachedMinY)
            {
                temp.transform.position = new Vector3(temp.transform.position.x, temp.transform.position.y,
                    temp.transform.position.z + areaHeight);
            }
        }

        LightingTime -= Time.deltaTime;

        if (LightingTime < 0)
        {
            // Activates the lighting object each time the countdown expires.
            lighting.gameObject.SetActiveRecursively(true);

            if (lighting.Thunder != null)
            {
                // Thunder is muted when the GAME_SFX preference is 0, which defaults to 1 (on).
                // When not muted, it plays at a random volume between 0.3 and 0.7.
                lighting.Thunder.mute = (PlayerPrefs.GetInt("GAME_SFX", 1) == 0) ;
                if (!lighting.Thunder.mute)
                    lighting.Thunder.volume = Random.Range(0.3f, 0.7f);
            }

            LightingTime = Random.Range(internalLighting, 60f);
        }
    }
} // class
