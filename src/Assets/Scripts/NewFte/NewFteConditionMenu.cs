/// <summary>
/// Holds when the menu returned by MenuMgr's Top() has the menu name read from the JSON value.
/// </summary>
[System.Serializable]
public class NewFteConditionMenu : NewFteCondition {
	public string menuName;
	
	NewFteConditionMenu(){
		
	}
	public NewFteConditionMenu(HashObject data){
		menuName = KBN._Global.GetString(data);
	}	
	
	protected override bool IsMeetCondition(){
		Menu curMenu = MenuMgr.getInstance().Top();
		return menuName.Equals(curMenu.menuName);
	}
}
