/*
 * Rebuilds a static list of the player's cities from the seed's city entries and hands that same
 * list out.
 */
using System.Collections.Generic;

namespace KBN
{
	// The player's cities from the seed (seed["cities"]["aN"] = [cityId, name, x, y, ...]).
	public static class MyCitiesController
	{
		private static List<CityInfo> cities = new List<CityInfo>();

		public static void Init(HashObject seed)
		{
			cities.Clear();
			if (seed == null || seed["cities"] == null)
				return;
			object[] list = _Global.GetObjectValues(seed["cities"]);
			for (int i = 0; i < list.Length; i++)
			{
				HashObject c = list[i] as HashObject;
				if (c == null)
					continue;
				CityInfo info = new CityInfo();
				info.Id = _Global.INT32(c[_Global.ap + 0]);
				info.Name = _Global.GetString(c[_Global.ap + 1]);
				info.X = _Global.INT32(c[_Global.ap + 2]);
				info.Y = _Global.INT32(c[_Global.ap + 3]);
				// Selected only for the seed's first entry; if that one isn't a hash, no city is.
				info.Selected = i == 0;
				cities.Add(info);
			}
		}

		public static List<CityInfo> MyCities()
		{
			// The live list: Init clears it in place.
			return cities;
		}
	}
}
