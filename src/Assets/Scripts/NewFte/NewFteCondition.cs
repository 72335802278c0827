/*
 * Base for tutorial conditions: subclasses override IsMeetCondition, and IsReached combines that
 * test with the child condition lists. The constructor always creates both lists, so subclass
 * constructors inherit non-null, empty lists.
 */
using System.Collections.Generic;

[System.Serializable]
public class NewFteCondition {
	protected List<NewFteCondition> andConditions = null;
	protected List<NewFteCondition> orConditions = null;

	public NewFteCondition(){
		andConditions = new List<NewFteCondition>();
		orConditions = new List<NewFteCondition>();
	}

	public virtual void ParseJson(HashObject jsonData){
		if(null == jsonData){
			
		}
	}

	/// <summary>
	/// The result is the AND of all andConditions (true when that list is empty), ORed with each
	/// orCondition, then ANDed with this object's own test. With both lists empty it reduces to
	/// IsMeetCondition alone. Single &amp; and | do not short-circuit, so every child is evaluated.
	/// </summary>
	public virtual bool IsReached(){
        if (null == andConditions && null == orConditions)
            return true;
        bool ret = false;
        int i = 0;
        if (null != andConditions) {
            ret = true;
            for (i = 0; i < andConditions.Count; ++i) {
                ret = ret & andConditions[i].IsMeetCondition();
            }
        }

        if (null != orConditions) {
            for (i = 0; i < orConditions.Count; ++i) {
                ret = ret | orConditions[i].IsMeetCondition();
            }
        }

        ret = ret & IsMeetCondition();
        return ret;
	}

	/// <summary>
	/// The base test returns false, so a plain NewFteCondition never counts as reached.
	/// </summary>
	protected virtual bool IsMeetCondition(){
		return false;
	}
}
