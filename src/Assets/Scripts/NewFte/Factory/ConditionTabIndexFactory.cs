/// <summary>
/// Builds a tab-index condition: the menu path is read from the JSON node in the constructor, then
/// ParseJson runs on the same node.
/// </summary>
[System.Serializable]
public class ConditionTabIndexFactory : IConditionBaseFactory {
    public virtual NewFteCondition CreateCondition(HashObject data) {
        NewFteCondition condition = new NewFteConditionTabIndex(data);
        condition.ParseJson(data);
        return condition;
    }
}
