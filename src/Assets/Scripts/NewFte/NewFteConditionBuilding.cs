/// <summary>
/// Holds a building requirement parsed from a HashObject, where BuildingCount is optional and
/// leaves buildingCnt at 0 when absent. It is met once any city's highest level for buildingId
/// reaches buildingLevel.
/// </summary>
[System.Serializable]
public class NewFteConditionBuilding : NewFteCondition {
	public int buildingId;
	public int buildingLevel;
	public int buildingCnt;

	NewFteConditionBuilding(){

	}
	public NewFteConditionBuilding(HashObject data){
		buildingId = KBN._Global.INT32(data["BuildingId"]);
		buildingLevel = KBN._Global.INT32(data["BuildingLevel"]);
        if( null != data["BuildingCount"]){
            buildingCnt = KBN._Global.INT32(data["BuildingCount"]);
        }
	}	

	protected override bool IsMeetCondition(){
        foreach (City city in CityQueue.instance().Cities) {
			int value = Building.instance().getMaxLevelForType(buildingId, city.cityId);
			if(value >= buildingLevel)
			    return true;
		}
		return false;
	}
}
