/// <summary>
/// Holds one NewFteData definition read from a JSON HashObject: identity and text fields, open and
/// completion conditions, fake items, rewards, and a list of step records loaded from a separate
/// text asset named by StepsFileName. Each constructor resets every field through InitVariables;
/// the HashObject constructor then fills the fields through ParseJson. BuildFromJson(string) parses
/// the text first and returns null when parsing yields null. The query methods scan the
/// AndConditions of openConditions for a condition of a given kind and, on a match, defer to
/// IsCanOpened, which requires every open condition to be reached.
/// </summary>
[System.Serializable]
public class NewFteData
{
	public int id;

	public string type;

	public string name;

	public string updateMenu;

	public string description;

	public bool isCanSkip;

	public NewFteConditions openConditions;

	public NewFteConditions completeConditions;

	public NewFteRewards fakeItems;

	public NewFteRewards rewards;

	public string stepsFileName;

	/// <summary>
	/// Filled only when the steps text asset loads; otherwise it stays the empty list made in
	/// InitVariables, and StepDatas returns this same list.
	/// </summary>
	private System.Collections.Generic.List<NewFteStepData> stepDatas;

	private bool axe;

	public NewFteData()
	{
		if (axe)
		{
		}
		else
		{
			axe = true;
		}
		InitVariables();
	}

	public NewFteData(HashObject jsonData)
	{
		if (axe)
		{
		}
		else
		{
			axe = true;
		}
		// Defaults are set before parsing so that stepDatas exists when LoadStepDatasFromJson adds
		// to it.
		InitVariables();
		ParseJson(jsonData);
	}

	public override string ToString()
	{
		System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder(1024);
		stringBuilder.Append("NewFteData:\n");
		stringBuilder.AppendFormat("id:{0}\n", id);
		stringBuilder.AppendFormat("name:{0}\n", name);
		stringBuilder.AppendFormat("type:{0}\n", type);
		stringBuilder.AppendFormat("description:{0}\n", description);
		return stringBuilder.ToString();
	}

	public static NewFteData BuildFromJson(string jsonString)
	{
		HashObject jsonData = JSONParse.defaultInst().Parse(jsonString);
		return (null != jsonData) ? BuildFromJson(jsonData) : null;
	}

	public static NewFteData BuildFromJson(HashObject jsonData)
	{
		return new NewFteData(jsonData);
	}

	private void InitVariables()
	{
		// Defaults kept by the parameterless constructor: id -1, empty strings, and no conditions
		// or rewards.
		id = -1;
		type = string.Empty;
		name = string.Empty;
		description = string.Empty;
		openConditions = null;
		completeConditions = null;
		fakeItems = null;
		rewards = null;
		stepDatas = new System.Collections.Generic.List<NewFteStepData>();
	}

	private void ParseJson(HashObject jsonData)
	{
		id = KBN._Global.INT32(jsonData["Id"]);
		type = KBN._Global.GetString(jsonData["Type"]);
		name = KBN._Global.GetString(jsonData["Name"]);
		description = KBN._Global.GetString(jsonData["Description"]);
		isCanSkip = KBN._Global.GetBoolean(jsonData["IsCanSkip"]);
		HashObject hashObject = jsonData["OpenConditions"];
		openConditions = NewFteConditions.BuildFromJson(hashObject);
		hashObject = jsonData["CompleteConditions"];
		completeConditions = NewFteConditions.BuildFromJson(hashObject);
		hashObject = jsonData["FakeDatas"];
		fakeItems = NewFteRewards.BuildFromJson(hashObject);
		hashObject = jsonData["Rewards"];
		rewards = NewFteRewards.BuildFromJson(hashObject);
		stepsFileName = KBN._Global.GetString(jsonData["StepsFileName"]);
		// The steps come from a separate file under Data/Ftes/ named by StepsFileName; a null
		// result skips step loading and leaves stepDatas empty.
		UnityEngine.TextAsset textAsset = TextureMgr.instance().LoadText(stepsFileName, "Data/Ftes/");
		updateMenu = KBN._Global.GetString(jsonData["UpdateMenu"]);
		KBN._Global.Log("Fte step fileName: " + stepsFileName);
		if (null != textAsset)
		{
			HashObject hashObject2 = JSONParse.defaultInst().Parse(textAsset.text);
			// Only the Datas entry of the loaded file is read for step records.
			LoadStepDatasFromJson(hashObject2["Datas"]);
		}
	}

	private void LoadStepDatasFromJson(HashObject jsonData)
	{
		// Walks every entry of the table, coercing each value to HashObject when it is not one
		// already, and builds one NewFteStepData per entry.
		System.Collections.IEnumerator enumerator = UnityScript.Lang.UnityRuntimeServices.GetEnumerator(jsonData.Table);
		while (enumerator.MoveNext())
		{
			System.Collections.DictionaryEntry dictionaryEntry = (System.Collections.DictionaryEntry)enumerator.Current;
			object value = dictionaryEntry.Value;
			if (!(value is HashObject))
			{
				value = Boo.Lang.Runtime.RuntimeServices.Coerce(value, typeof(HashObject));
			}
			NewFteStepData item = new NewFteStepData((HashObject)value);
			UnityScript.Lang.UnityRuntimeServices.Update(enumerator, dictionaryEntry);
			stepDatas.Add(item);
		}
		// After loading, the list is sorted ascending by id, so entries with ids 3, 1, 2 end up as
		// 1, 2, 3.
		stepDatas.Sort((a, b) => a.id - b.id);
	}

	public virtual void MergeFromServer(HashObject seed)
	{
	}

	public virtual System.Collections.Generic.List<NewFteStepData> StepDatas => stepDatas;

	/// <summary>
	/// Returns true in this class.
	/// </summary>
	public virtual bool IsCompleted => true;

	/// <summary>
	/// Compares exact runtime types through GetType, so an instance of a subclass of type does not
	/// match; the result is false when there are no open conditions.
	/// </summary>
	public virtual bool HasConditionType(System.Type type)
	{
		bool result = false;
		for (int i = 0; i < openConditions.AndConditions.Count; i++)
		{
			if (Boo.Lang.Runtime.RuntimeServices.EqualityOperator(openConditions.AndConditions[i].GetType(), type))
			{
				result = true;
				break;
			}
		}
		return result;
	}

	/// <summary>
	/// Only a building condition matching both the id and the level leads to the full check, and
	/// IsCanOpened then still requires every other open condition.
	/// </summary>
	public virtual bool IsReachConditions(int buildingId, int buildingLevel)
	{
		NewFteConditionBuilding newFteConditionBuilding = null;
		for (int i = 0; i < openConditions.AndConditions.Count; i++)
		{
			if (openConditions.AndConditions[i] is NewFteConditionBuilding)
			{
				newFteConditionBuilding = (openConditions.AndConditions[i] as NewFteConditionBuilding);
				if (newFteConditionBuilding.buildingId == buildingId && newFteConditionBuilding.buildingLevel == buildingLevel)
				{
					return IsCanOpened();
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Any menu condition leads to the full check, whichever menu it names; IsEqualCondition is the
	/// method that compares menu names.
	/// </summary>
	public virtual bool IsReachConditions(Menu menu)
	{
		for (int i = 0; i < openConditions.AndConditions.Count; i++)
		{
			if (openConditions.AndConditions[i] is NewFteConditionMenu)
			{
				return IsCanOpened();
			}
		}
		return false;
	}

	/// <summary>
	/// Returns true at the first menu condition whose menuName equals the given menu's, without
	/// checking whether any condition is reached.
	/// </summary>
	public virtual bool IsEqualCondition(Menu menu)
	{
		NewFteConditionMenu newFteConditionMenu = null;
		for (int i = 0; i < openConditions.AndConditions.Count; i++)
		{
			if (openConditions.AndConditions[i] is NewFteConditionMenu)
			{
				newFteConditionMenu = (openConditions.AndConditions[i] as NewFteConditionMenu);
				if (newFteConditionMenu.menuName.Equals(menu.menuName))
				{
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// The first tab-index condition found leads to the full check in IsCanOpened.
	/// </summary>
	public virtual bool IsReachConditions(ToolBar toolbar)
	{
		for (int i = 0; i < openConditions.AndConditions.Count; i++)
		{
			if (openConditions.AndConditions[i] is NewFteConditionTabIndex)
			{
				return IsCanOpened();
			}
		}
		return false;
	}

	/// <summary>
	/// As in the Menu overload, the presence of a menu condition leads to the full check.
	/// </summary>
	public virtual bool IsReachConditions(int prevFteId)
	{
		for (int i = 0; i < openConditions.AndConditions.Count; i++)
		{
			if (openConditions.AndConditions[i] is NewFteConditionMenu)
			{
				return IsCanOpened();
			}
		}
		return false;
	}

	/// <summary>
	/// Combines IsReached over all open conditions with AND; every condition is evaluated even
	/// after one fails, and an empty list gives true.
	/// </summary>
	public virtual bool IsCanOpened()
	{
		bool flag = true;
		for (int i = 0; i < openConditions.AndConditions.Count; i++)
		{
			NewFteCondition newFteCondition = openConditions.AndConditions[i];
			flag &= newFteCondition.IsReached();
		}
		return flag;
	}
}
