/// <summary>
/// Builds a building condition: constructs NewFteConditionBuilding from the JSON node, then has it
/// parse that same node.
/// </summary>
[System.Serializable]
public class ConditionBuildingFactory : IConditionBaseFactory {
	public virtual NewFteCondition CreateCondition(HashObject data){
		NewFteCondition condition = new NewFteConditionBuilding(data);
		condition.ParseJson(data);
		return condition;
	}
}
