/// <summary>
/// Builds an open-menu condition: the menu name is read from the JSON node in the constructor, then
/// ParseJson runs on the same node.
/// </summary>
[System.Serializable]
public class ConditionOpenMenuFactory : IConditionBaseFactory {
	public virtual NewFteCondition CreateCondition(HashObject data){
		NewFteCondition condition = new NewFteConditionMenu(data);
		condition.ParseJson(data);
		return condition;
	}
}
