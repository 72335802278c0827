namespace KBN
{
	// A general (knight) as the march and general lists show it: seed knights entry
	// { knightId, knightName, knightLevel, cityId, knightStarLevel }.
	public class GeneralInfoVO
	{
		public int knightId;
		public string knightName = string.Empty;
		public int knightLevel;
		public int cityId;
		public int cityOrder;
		public int starLevel;
		public bool isStar;
		public HashObject rawData;
		// What the knight's gear adds, a row per troop type (the knight info popup's table).
		public System.Collections.Generic.Dictionary<int, GearTroopItem.GearTroopItemData> gearTroopItemDatas = new System.Collections.Generic.Dictionary<int, GearTroopItem.GearTroopItemData>();

		public void mergeDataFrom(object data)
		{
			HashObject h = data as HashObject;
			if (h == null && data is System.Collections.Hashtable)
				h = new HashObject(data);
			if (h == null)
				return;
			rawData = h;
			knightId = _Global.INT32(h["knightId"]);
			if (h["knightName"] != null)
				knightName = _Global.GetString(h["knightName"]);
			knightLevel = _Global.INT32(h["knightLevel"]);
			cityId = _Global.INT32(h["cityId"]);
			if (cityId != 0)
				cityOrder = GameMain.instance().getCityOrderWithCityId(cityId);
			starLevel = _Global.INT32(h["knightStarLevel"]);
			isStar = starLevel > 0;
			gearTroopItemDatas = GearReport.Instance().Format(GearReport.Instance().Calculate(readArms(h)));
		}

		// The gear the knight wears: the entry's own gear records ("arms": { a<i>: gear record }) when
		// it has them (another player's knight), else what the player's knight of that id wears.
		private Arm[] readArms(HashObject h)
		{
			System.Collections.Generic.List<Arm> arms = new System.Collections.Generic.List<Arm>();
			HashObject list = h["arms"];
			if (list != null)
			{
				for (int i = 0; list["a" + i] != null; i++)
				{
					Arm arm = new Arm();
					arm.Parse(list["a" + i]);
					if (arm.IsParseValid())
						arms.Add(arm);
				}
				return arms.ToArray();
			}
			Knight knight = GearManager.Instance().GetKnight(knightId);
			if (knight == null)
				return arms.ToArray();
			for (int i = 0; i < knight.Arms.Length; i++)
			{
				if (knight.Arms[i] != null)
					arms.Add(knight.Arms[i]);
			}
			return arms.ToArray();
		}
	}
}
