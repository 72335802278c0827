namespace KBN
{
	// Makes one kind of new-fte condition from its json (NewFteCondtFactoryMgr keeps one factory
	// for each condition key).
	public interface IConditionBaseFactory
	{
		NewFteCondition CreateCondition(HashObject data);
	}
}
