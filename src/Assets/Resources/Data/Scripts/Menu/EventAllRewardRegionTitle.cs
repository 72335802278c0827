/*
 * Draws the heading of a reward region: a set of background labels, two decoration labels, and the
 * title text. InitAward shows only the first background and sets the given text. Init chooses the
 * background by rank index and builds the text from localized format strings.
 */
#pragma warning disable 109
[System.Serializable]
public class EventAllRewardRegionTitle : UIObject 
{
	[UnityEngine.SerializeField]
	private Label[] bgs;

	[UnityEngine.SerializeField]
	private string bgImageName;

	[UnityEngine.SerializeField]
	private Label titleLabel;
	
	[UnityEngine.SerializeField]
	private Label titleBack;
	
	[UnityEngine.SerializeField]
	private Label titleFllow;

	public override void InitAward(string titleText)
	{
		for (int i = 0; i < bgs.Length; i++)
			bgs[i].SetVisible(i == 0);
		titleLabel.txt = titleText;
	}

	public override void Init(EventCenterGroupRewardsPerRank data, int index, string prizeType)
	{
		for (int i = 0; i < bgs.Length; i++)
			bgs[i].SetVisible(i == index);
		// Every index of 3 or more also shows bgs[2], so ranks past the third share the third
		// background; bgs needs at least three entries then.
		if (index >= 3)
			bgs[2].SetVisible(true);
		if (prizeType == EventCenterUtils.RankType.ScoreType) {
			titleLabel.txt = string.Format (KBN.Datas.getArString("Tournament.ScoreReward_Format"), data.FromRank);
		} else {
			// The key is Topreward_ for index 0 and Rankreward_ otherwise, ending in 2 for a rank
			// range and 1 for a single rank. For example, index 1 with ranks 2 to 5 gives
			// "Tournament.Rankreward_2".
			string rankTxtKey = index != 0 ? "Tournament.Rankreward_" : "Tournament.Topreward_";
			string rankTxtKeyEnd = data.FromRank != data.ToRank ? "2" : "1";
			string titleKey = string.Format ("{0}{1}", rankTxtKey, rankTxtKeyEnd);
			titleLabel.txt = string.Format (KBN.Datas.getArString (titleKey), data.FromRank, data.ToRank);
		}
	}

	public override int Draw()
	{
		titleBack.Draw();
		titleFllow.Draw();
		foreach (Label ui in bgs)
			ui.Draw();
		titleLabel.Draw();
		return 0;
	}
}
