using JasonReflection;

namespace KBN
{
	// The player's alliance emblem and the emblem parts the alliance has unlocked, as the seed and
	// seed updates send them.
	public class AllianceEmblemMgr
	{
		public static AllianceEmblemMgr instance;

		public AllianceEmblemData playerAllianceEmblem;

		public AllianceEmblemMgr()
		{
			instance = this;
		}

		// The player's alliance emblem: seed["allianceEmblem"] (seed updates send "allianceEmblems").
		public void UpdateBySeed(HashObject seed)
		{
			if (object.ReferenceEquals(seed, null))
			{
				return;
			}
			HashObject mine = seed["allianceEmblem"] != null ? seed["allianceEmblem"] : seed["allianceEmblems"];
			if (mine != null)
			{
				if (playerAllianceEmblem == null)
				{
					playerAllianceEmblem = new AllianceEmblemData();
				}
				JasonConvertHelper.ParseToObjectOnce(playerAllianceEmblem, mine);
			}
		}
	}
}
