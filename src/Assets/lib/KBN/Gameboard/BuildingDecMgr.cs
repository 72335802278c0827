/*
 * Keeps one decoration marker per building type and shows or hides it on the city or field view.
 * addDecration and delDecration keep the table and the view in step: a type is drawn only when it
 * is first entered and is hidden just before removal, so repeated adds are ignored. The gear
 * checks read four flags stored in PlayerPrefs as one comma-joined string. A flag of "1" means
 * that gear feature's marker was dismissed, and checkForGearSys adds a marker for each feature
 * that is open, unlocked and not dismissed. The hospital and world boss helpers add or remove
 * fixed markers.
 */
using System.Collections;
using System;
using KBN;
using UnityEngine;

[System.Serializable]
public class BuildingDecMgr
{
[System.Serializable]
public enum GearDecoType {
/// <summary>
/// The values index the flag list stored under gearDecoInforKey, so their order and count must
/// match the saved string. Adding a member also changes the length that saveGearDecoInfor requires.
/// </summary>
GearSystem=0,
GearSwallow,
GearStrengthen,
GearMount}

[System.Serializable]
public class DecrationInfor
{
    public int slotId ;
    public int buildingType ;
    public string textureName ;
    public int sceneLevel ;
    public int priority ;
}

	/// <summary>
	/// Maps building type to its DecrationInfor, with at most one marker per type, so the gear
	/// features that share building 15 also share one entry.
	/// </summary>
	private Hashtable decHash ;
	[System.NonSerialized]
	public static BuildingDecMgr instance ;
	string gearDecoInforKey = "gearDecoInfor";
public BuildingDecMgr ()
{
	decHash = new Hashtable ();
}

public static BuildingDecMgr getInstance()
{
	if(instance == null)
		instance = new BuildingDecMgr ();
	return instance;
}

public virtual void  addDecration (BuildingDecMgr.DecrationInfor infor )
{
	var tmp  = this ;
	// A type that is already present keeps its original texture and slot, so a newer infor for the
	// same type is dropped.
	if (decHash.Contains (infor.buildingType))
		return;

    decHash.Add (infor.buildingType, infor);

    // The entry is stored even if no controller matches the scene level, so needDecration still
    // reports it.
    var controller = tmp.chooseController(infor.sceneLevel);
    if (controller != null)
        controller.showDecration(infor, null);
}

public virtual void  delDecration (int buildingType )
{
	var tmp  = this ;
	if (!decHash.Contains (buildingType))
		return;
    var infor = decHash [buildingType] as DecrationInfor;

    // Hides before removing, so the controller receives the same infor that was shown.
    SlotBuildController controller = tmp.chooseController(infor.sceneLevel);
	if (controller != null )
		controller.hideDecration (infor, null);
    decHash.Remove(buildingType);
}

SlotBuildController  chooseController (int sceneLevel )
{
	SlotBuildController controller  = null;
	// Scene level 2 picks the city view and 3 picks the field view. Any other level gives null,
	// and callers then skip drawing.
	switch(sceneLevel)
	{
	case 2 :
		controller =GameMain.instance().getCityController ();
		break;
	case 3 :
		controller =GameMain.instance().getFieldController ();
		break;
	}
	return controller;
}

public virtual BuildingDecMgr.DecrationInfor  needDecration (int buildingType )
{
	DecrationInfor res  = null;
	if (decHash.Contains (buildingType))
	{
		res = decHash [buildingType] as DecrationInfor;
	}
	return res;
}

public virtual void  checkIsConditionReach (int buildingType )
{
	switch (buildingType)
	{
	// Only completions of building types 15 and 7 re-run the gear checks.
	case 15:
        case 7:
        checkForGearSys();
		break;
    }
}

void saveGearDecoInfor(UnityScript.Lang.Array infoArr)
{
    // Writes only when the list has exactly one entry per GearDecoType, so a list of any other
    // length leaves the stored string unchanged.
    if(infoArr.length == System.Enum.GetNames(typeof(BuildingDecMgr.GearDecoType)).Length)
        PlayerPrefs.SetString(gearDecoInforKey, infoArr.Join(","));
}

UnityScript.Lang.Array getGearDecoInfor()
{
    var resArr = new UnityScript.Lang.Array();
    var str = PlayerPrefs.GetString(gearDecoInforKey,String.Empty);
    resArr = (UnityScript.Lang.Array)(System.Array)str.Split(","[0]);
    // Pads a short or missing stored value with "0" up to the enum count, so indexing by any
    // GearDecoType stays in range. Extra entries are kept.
    while(resArr.length < System.Enum.GetNames(typeof(BuildingDecMgr.GearDecoType)).Length)
        resArr.Push("0");
    return resArr;
}

public virtual void  deleteDecoWithType (int gearDecoType )
{
	var tmp  = this ;
    UnityScript.Lang.Array gearDecoInfor  = tmp.getGearDecoInfor ();
    switch ((BuildingDecMgr.GearDecoType)gearDecoType)
    {
        case BuildingDecMgr.GearDecoType.GearSystem:
        delDecration(7);
        break;
        case BuildingDecMgr.GearDecoType.GearSwallow:
        case BuildingDecMgr.GearDecoType.GearStrengthen:
        case BuildingDecMgr.GearDecoType.GearMount:
        delDecration(15);
        break;
    }
        // Once the marker is removed and the flag is saved, re-running the check can put building
        // 15's marker back when another of swallow, strengthen or mount is still unflagged and
        // available.
        gearDecoInfor[gearDecoType] = "1";
        tmp.saveGearDecoInfor(gearDecoInfor);
        tmp.checkForGearSys();
}

public virtual void  resetDecoForGear ()
{
    // Removes both gear markers but leaves the saved flags, so the next checkForGearSys can add
    // them again.
    delDecration(7);
    delDecration(15);
}

public virtual void  addWorldBossDecration ()
{
    var decInfo = new DecrationInfor();
    decInfo.buildingType = 33;
    decInfo.sceneLevel = 2;
    decInfo.slotId = 33;
    decInfo.textureName ="RoundTower_icon2";
    addDecration (decInfo);
}

public virtual void  delWorldBossDecration ()
{
    delDecration (33);
}

public virtual void  checkForHospitalHaveWounded ()
{
    var woundsInfo  = HospitalMenu.GetWoundedInHospital();
    // With no wounded the marker is removed; otherwise adding is a no-op when one is already
    // shown.
    if (woundsInfo.Count==0)
    {
        delDecration(22);
        return;
    }
    var decInfo = new DecrationInfor();
    decInfo.buildingType = 22;
    decInfo.sceneLevel = 2;
    decInfo.slotId = -1;
    decInfo.textureName ="Hospital_icon1";
    addDecration (decInfo);
}

public virtual void  checkForGearSys ()
{
    var tmp  = this ;
    DecrationInfor decInfo  = null;
    UnityScript.Lang.Array gearDecoInfor  = tmp.getGearDecoInfor ();
    if (!"1".Equals(gearDecoInfor [(int)BuildingDecMgr.GearDecoType.GearSystem]) &&
    GearSysController.IsOpenGearSys () &&
        GearSysController.IsGearSysUnlocked())
    {
        decInfo = new DecrationInfor ();
        decInfo.buildingType = 7;
        decInfo.textureName = "RoundTower_icon2";
        decInfo.sceneLevel = 2;
        decInfo.slotId = Building.instance().getPositionForType(7);
        tmp.addDecration(decInfo);
    }
    // Swallow, strengthen and mount all target building 15. Because addDecration ignores an
    // existing type, the first one that qualifies creates the marker and the rest do nothing.
    if (!"1".Equals(gearDecoInfor[(int)BuildingDecMgr.GearDecoType.GearSwallow]) &&
    GearSysController.IsOpenSwallow() &&
    GearSysController.IsSwallowUnlocked())
    {
        decInfo = new DecrationInfor ();
        decInfo.buildingType = 15;
        decInfo.textureName = "RoundTower_icon2";
        decInfo.sceneLevel = 2;
        decInfo.slotId = Building.instance().getPositionForType(15);
        tmp.addDecration(decInfo);
    }
    if (!"1".Equals(gearDecoInfor[(int)BuildingDecMgr.GearDecoType.GearStrengthen]) &&
        GearSysController.IsOpenStrengthen() &&
        GearSysController.IsStrengthenUnlocked())
    {
        decInfo = new DecrationInfor ();
        decInfo.buildingType = 15;
        decInfo.textureName = "RoundTower_icon2";
        decInfo.sceneLevel = 2;
        decInfo.slotId = Building.instance().getPositionForType(15);
        tmp.addDecration(decInfo);
    }
    if (!"1".Equals(gearDecoInfor[(int)BuildingDecMgr.GearDecoType.GearMount]) &&
        GearSysController.IsOpenMount() &&
        GearSysController.IsMountUnlocked())
    {
        decInfo = new DecrationInfor ();
        decInfo.buildingType = 15;
        decInfo.textureName = "RoundTower_icon2";
        decInfo.sceneLevel = 2;
        decInfo.slotId = Building.instance().getPositionForType(15);
        tmp.addDecration(decInfo);
    }
}

}
