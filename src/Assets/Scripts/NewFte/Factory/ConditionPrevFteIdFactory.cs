/// <summary>
/// Builds a previous-FTE condition: the FTE id is read from the JSON node in the constructor, then
/// ParseJson runs on the same node.
/// </summary>
[System.Serializable]
public class ConditionPrevFteIdFactory : IConditionBaseFactory {
    public virtual NewFteCondition CreateCondition(HashObject data) {
        NewFteCondition condition = new NewFteConditionPrevFteId(data);
        condition.ParseJson(data);
        return condition;
    }
}
