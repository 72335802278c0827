using System;
using System.Collections.Generic;

namespace KBN
{
	// The player's city slots, in city order: the built cities from seed "cities", the slots the
	// server has opened (seed "cityReleaseTime") and the dependencies between them.
	public class CityQueue
	{
		/// <summary>
		/// Upper bound on city slots: init always builds this many, and MaxReleasedCityCnt never
		/// goes above it.
		/// </summary>
		public const int MAX_CITY_CNT = 4;

		private static CityQueue singleton;

		private List<City> cities = new List<City>();
		private HashObject seed;
		private bool notifyAttack;

		/// <summary>
		/// A game restart drops the queue, so the next call builds an empty one that needs init
		/// again.
		/// </summary>
		public static CityQueue instance()
		{
			if (singleton == null)
			{
				singleton = new CityQueue();
				GameMain.instance().resgisterRestartFunc(new Func<object>(delegate()
				{
					singleton = null;
					return null;
				}));
			}
			return singleton;
		}

		public List<City> Cities
		{
			get { return cities; }
		}

		public bool NotifyAttack
		{
			get { return notifyAttack; }
			set { notifyAttack = value; }
		}

		// How many city slots the game has (the seed's released cities count, else all).
		public int MaxReleasedCityCnt
		{
			get
			{
				// The seed count is clamped to MAX_CITY_CNT (6 gives 4, 2 gives 2); with no count,
				// all slots count.
				if (seed != null && seed["maxReleasedCityCnt"] != null)
					return Math.Min(_Global.INT32(seed["maxReleasedCityCnt"]), MAX_CITY_CNT);
				return MAX_CITY_CNT;
			}
		}

		public void init(HashObject seed)
		{
			this.seed = seed;
			// Cleared first so a second init still leaves exactly MAX_CITY_CNT slots. citySequence
			// is 1-based, matching the seed's "cityN" keys.
			cities.Clear();
			for (int i = 0; i < MAX_CITY_CNT; i++)
			{
				City c = new City();
				c.citySequence = i + 1;
				cities.Add(c);
			}
			SyncWithSeed();
		}

		// Reads the built cities from the seed: seed["cities"]["aN"] = [cityId, name, x, y, provinceId].
		public void SyncWithSeed()
		{
			if (seed == null)
				return;
			HashObject list = seed["cities"];
			HashObject release = seed["cityReleaseTime"];
			for (int i = 0; i < cities.Count; i++)
			{
				City c = cities[i];
				HashObject city = list == null ? null : list[_Global.ap + i];
				if (city != null && city[_Global.ap + 0] != null)
				{
					c.cityId = _Global.INT32(city[_Global.ap + 0]);
					c.cityName = _Global.GetString(city[_Global.ap + 1]);
					c.x = _Global.INT32(city[_Global.ap + 2]);
					c.y = _Global.INT32(city[_Global.ap + 3]);
					c.provinceId = _Global.INT32(city[_Global.ap + 4]);
					c.bCreat = false;
					c.state = City.STATE_VALID;
				}
				else
				{
					// cityId 0 marks the slot as unbuilt. A missing release time gives 0, which is
					// never later than now.
					c.cityId = 0;
					HashObject rt = release == null ? null : release["city" + (i + 1)];
					c.UnblockedTime = rt != null ? _Global.INT64(rt) : 0;
				}
			}
			UpdateCityDependency(seed);
			// Runs last so the states follow the cityIds just read.
			updateQueue();
		}

		// A slot whose city is not built is buildable once the server has opened it; bCreat: its
		// requirements, as CheckNewCtiyRequirement last found them, are met (the city may be created).
		public void updateQueue()
		{
			long now = GameMain.unixtime();
			for (int i = 0; i < cities.Count; i++)
			{
				City c = cities[i];
				c.bCreat = false;
				if (c.cityId != 0)
					c.state = City.STATE_VALID;
				else if (i < MaxReleasedCityCnt && (i == 0 || c.UnblockedTime <= now))
				{
					c.state = City.STATE_BUILDABLE;
					// Uses the requirements from the last CheckNewCtiyRequirement.
					c.bCreat = c.RequirementsMet();
				}
				else
					c.state = City.STATE_LOCKED;
			}
		}

		// seed["cityDependency"]["cityN"] = { dependency, startTime, endTime }.
		public void UpdateCityDependency(HashObject seed)
		{
			if (seed == null)
				return;
			HashObject dep = seed["cityDependency"];
			for (int i = 0; i < cities.Count; i++)
			{
				City c = cities[i];
				HashObject d = dep == null ? null : dep["city" + (i + 1)];
				if (d == null)
				{
					c.dependencyCityId = 0;
					// -1 means the slot has no close window.
					c.closeDependTimeStart = -1;
					c.closeDependTimeEnd = -1;
					continue;
				}
				c.dependencyCityId = _Global.INT32(d["dependency"]);
				c.closeDependTimeStart = d["startTime"] != null ? _Global.INT64(d["startTime"]) : -1;
				c.closeDependTimeEnd = d["endTime"] != null ? _Global.INT64(d["endTime"]) : -1;
			}
		}

		public City GetCity(int cityId)
		{
			for (int i = 0; i < cities.Count; i++)
			{
				// Only built slots match, so asking for cityId 0 never returns an empty slot.
				if (cities[i].cityId == cityId && cities[i].state == City.STATE_VALID)
					return cities[i];
			}
			return null;
		}

		// The built city in slot idx (0-based), or null.
		public City GetCreatedCityByIdx(int idx)
		{
			if (idx < 0 || idx >= cities.Count || cities[idx].state != City.STATE_VALID)
				return null;
			return cities[idx];
		}

		// The player has answered the "new city" note: no slot flashes any more.
		public void StopNote()
		{
			for (int i = 0; i < cities.Count; i++)
				cities[i].flash = false;
		}

		public void ClearAttackInfo()
		{
			for (int i = 0; i < cities.Count; i++)
				cities[i].bAttacked = false;
			notifyAttack = false;
		}

		// Works out, for each open slot without a city, what building a city there needs
		// (seed["newCityRequirement"]["cityN"] = { itemId, level, plain }) and whether the player
		// has it: such a slot may be created (bCreat) when all is met; the first such one flashes.
		public void CheckNewCtiyRequirement()
		{
			// States are refreshed first, so only slots buildable now get requirements.
			updateQueue();
			HashObject reqs = seed == null ? null : seed["newCityRequirement"];
			bool flashed = false;
			for (int i = 0; i < cities.Count; i++)
			{
				City c = cities[i];
				c.flash = false;
				if (c.state != City.STATE_BUILDABLE)
					continue;
				HashObject r = reqs == null ? null : reqs["city" + (i + 1)];
				// Cleared so no requirement carries over from an earlier seed.
				c.reqItem = null;
				c.reqLevel = null;
				c.reqPlain = null;
				if (r != null && _Global.INT32(r["itemId"]) > 0)
				{
					c.reqItem = new City.BuildRequirement();
					c.reqItem.needItem = true;
					c.reqItem.need = _Global.INT32(r["itemId"]);
					c.reqItem.title = Datas.getArString("itemName.i" + c.reqItem.need);
					c.reqItem.isMet = MyItems.instance().countForItem(c.reqItem.need) > 0;
				}
				if (r != null && _Global.INT32(r["level"]) > 0)
				{
					c.reqLevel = new City.BuildRequirement();
					c.reqLevel.need = _Global.INT32(r["level"]);
					c.reqLevel.title = Datas.getArString("Common.Level") + " " + c.reqLevel.need;
					c.reqLevel.isMet = GameMain.instance().getPlayerLevel() >= c.reqLevel.need;
				}
				if (r != null && _Global.INT32(r["plain"]) > 0)
				{
					c.reqPlain = new City.BuildRequirement();
					// Any one plain meets this requirement.
					c.reqPlain.need = 1;
					c.reqPlain.title = Datas.getArString("Common.Plain");
					c.reqPlain.isMet = hasPlain();
				}
				c.bCreat = c.RequirementsMet();
				// Only the first creatable slot in city order flashes.
				if (!flashed && c.bCreat)
				{
					c.flash = true;
					flashed = true;
				}
			}
		}

		// The player holds a plain (tile type 50) among the wildernesses of the seed.
		private bool hasPlain()
		{
			HashObject wild = seed == null ? null : seed["wilderness"];
			object[] cityLists = _Global.GetObjectValues(wild);
			for (int i = 0; i < cityLists.Length; i++)
			{
				object[] tiles = _Global.GetObjectValues(cityLists[i]);
				for (int j = 0; j < tiles.Length; j++)
				{
					HashObject t = tiles[j] as HashObject;
					if (t != null && _Global.INT32(t["tileType"]) == 50)
						return true;
				}
			}
			return false;
		}
	}
}
