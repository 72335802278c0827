/*
 * Maps condition type keys to factories and creates conditions from JSON entries. Instance builds
 * the singleton lazily, registers every factory, and registers FreeInstance with GameMain's
 * restart list. After a restart clears the map and drops the singleton, the next Instance call
 * builds a fresh one.
 */
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class NewFteCondtFactoryMgr {

    [System.NonSerialized]
	static NewFteCondtFactoryMgr instance;
	protected Dictionary<string, IConditionBaseFactory> conditionFactoryMap;
	
	NewFteCondtFactoryMgr(){}

    static NewFteCondtFactoryMgr() {
    }
    
    /// <summary>
    /// The restart hook is registered only when a new instance is created, so each rebuilt
    /// singleton registers it once.
    /// </summary>
    public static NewFteCondtFactoryMgr Instance(){
		if(null == instance){
			instance = new NewFteCondtFactoryMgr();
			instance.Init();
			GameMain.instance().resgisterRestartFunc(new System.Action(FreeInstance));
		}
		return instance;
	}

	public virtual void Init(){
		RegisterAllFactories();
	}

	public virtual void Free(){
		UnregisterAllFactories();
	}

	protected virtual void RegisterAllFactories(){
		RegisterFactory( NewFteConstants.ConditionTypeKey.PrevFteId,new ConditionPrevFteIdFactory());
		RegisterFactory( NewFteConstants.ConditionTypeKey.Building, new ConditionBuildingFactory());
		RegisterFactory( NewFteConstants.ConditionTypeKey.OpenMenu, new ConditionOpenMenuFactory());
		RegisterFactory( NewFteConstants.ConditionTypeKey.TabControlIndex, new ConditionTabIndexFactory());
	}

	protected virtual void UnregisterAllFactories(){
		conditionFactoryMap.Clear();
	}

	/// <summary>
	/// The map is created on first registration. For a duplicate type the first factory stays and
	/// later ones are ignored.
	/// </summary>
	protected virtual void RegisterFactory(string type, IConditionBaseFactory factory){
		if(null == conditionFactoryMap)
			conditionFactoryMap = new Dictionary<string, IConditionBaseFactory>();
		if(conditionFactoryMap.ContainsKey(type))
			return;
		conditionFactoryMap[type] = factory;
	}

	/// <summary>
	/// The first factory whose type key occurs anywhere in the entry key is used, so "OpenMenu2"
	/// also matches OpenMenu. If a key contains two type names, the dictionary's enumeration order
	/// decides which factory wins. With no match the result is null.
	/// </summary>
	public virtual NewFteCondition CreateCondition(DictionaryEntry jsonEnt){
		string key = KBN._Global.GetString(jsonEnt.Key);
		foreach(KeyValuePair<string, IConditionBaseFactory> pair in conditionFactoryMap){
			if(key.Contains(pair.Key)){
				return pair.Value.CreateCondition(jsonEnt.Value as HashObject);
			}
		}
		return null;
	}

	/// <summary>
	/// This must only run after Instance has created the singleton. The map is cleared before the
	/// reference is dropped.
	/// </summary>
	internal static void FreeInstance(){
		instance.Free();
		instance = null;
	}

}
