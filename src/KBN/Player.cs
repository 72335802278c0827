namespace KBN
{
	// The player as the seed describes it (seed["player"]: name, sex, prefix, title, ...).
	public class Player
	{
		private static Player instance;

		private PlayerVO vo = new PlayerVO();

		public static Player getInstance()
		{
			if (instance == null)
			{
				instance = new Player();
			}
			return instance;
		}

		public void init(HashObject seed)
		{
			if (seed != null && seed["player"] != null)
			{
				vo.mergeDataFrom(seed["player"]);
			}
		}

		// Reads the player again from the current seed.
		public void syncPlayerVO()
		{
			init(GameMain.instance().getSeed());
		}

		public bool CanBuyInstantBuildOrResearch
		{
			get
			{
				return vo.CanBuyInstantBuildOrResearch;
			}
		}
	}
}
