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
		}
	}
}
