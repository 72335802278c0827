/*
 * Turns a JSON string or object into a set of tutorial conditions. Each top-level entry is handed
 * to NewFteCondtFactoryMgr, and the condition it returns is appended to the AND list; parsing adds
 * nothing to the OR list. A null parse or null input yields null rather than an empty set.
 */
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class NewFteConditions {
    protected List<NewFteCondition> andConditions = null;
    protected List<NewFteCondition> orConditions = null;
	
	/// <summary>
	/// The constructor is private, so BuildFromJson is the only way to create instances and both
	/// lists are always non-null.
	/// </summary>
	NewFteConditions(){
		andConditions = new List<NewFteCondition>();
		orConditions = new List<NewFteCondition>();
	}
	
	public static NewFteConditions BuildFromJson(string jsonString){
		HashObject jsonData = JSONParse.defaultInst().Parse(jsonString);
		return (null != jsonData) ? NewFteConditions.BuildFromJson(jsonData) : null;
	}
	
	public static NewFteConditions BuildFromJson(HashObject jsonData){
		if(null == jsonData)
			return null;
		NewFteConditions conditions = new NewFteConditions();
		conditions.ParseJson(jsonData);
		return conditions;
	}

	/// <summary>
	/// Entry order follows the hashtable's enumeration, not the JSON text. A key that matches no
	/// factory adds a null entry to the list.
	/// </summary>
	void ParseJson(HashObject jsonData){
		if(null == jsonData)
			return;
		NewFteCondition condition = null;
		foreach(DictionaryEntry entry in jsonData.Table){
			condition = NewFteCondtFactoryMgr.Instance().CreateCondition(entry);
			andConditions.Add(condition);
		}

	}

	public virtual List<NewFteCondition> AndConditions{
		get{
			return andConditions;
		}
	}
	
	public virtual List<NewFteCondition> OrConditions{
		get{
			return orConditions;
		}
	}
	
}
