/// <summary>
/// A player condition whose constructor reads nothing from its data and whose check always passes.
/// </summary>
[System.Serializable]
public class NewFteConditionPlayer : NewFteCondition {
	public int playerLevel;
	public int vipLevel;
	public int holdGems;
	public int holdMoeny;
	
	NewFteConditionPlayer(){
		
	}
	public NewFteConditionPlayer(HashObject data){}	

	protected override bool IsMeetCondition(){
		return true;
	}
}
