/*
 * Holds player fields merged from a source object through BaseVO. It exposes title as the player's
 * level and allows instant build or research from title 2 upward.
 */
using System;

[System.Serializable]
public class PlayerVO : BaseVO
{
	public string name;
	public int sex;
	public string prefix;
	public string avatarurl;
	public int avatarId;
	public int gems;
	public long might;
	public int title;

	[NonSerialized]
	const int MinLevelToBuyInstantBuildOrResearch = 2;

	public PlayerVO()
	{
	}

	/// <summary>
	/// The base merge must run first, because the getString and getInt reads depend on it.
	/// </summary>
	public override void mergeDataFrom(object src)
	{
		base.mergeDataFrom(src);
		name = getString("name");
		sex = getInt("sex");
		prefix = getString("prefix");
		title = getInt("title");
	}

	override public int level {
		get {
			return title;	
		}
	}

	override public bool CanBuyInstantBuildOrResearch {
    	get {
        	return title >= MinLevelToBuyInstantBuildOrResearch;
    	}
	}
}
