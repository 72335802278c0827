namespace KBN
{
	// Gear types (section "gear"): "<gearTypeId>" -> { type, rare, pic { t<tier>: name },
	// attack/life { s<star>: { t<tier>: value } }, troop { s<star>: value }, exp { s<star> },
	// toExp { t<tier> }, reqLevel { t<tier> }, might { s<star>: might the star level adds },
	// setid (the gear set it belongs to, "0" for none), threesetattribute / fivesetattribute (the set's
	// bonus of 3 and of 5 pieces worn, "attr:value" strings) }.
	public class GDS_Gear
	{
		private HashObject data = new HashObject();

		public virtual void Load(HashObject section)
		{
			data = object.ReferenceEquals(section, null) ? new HashObject() : section;
		}

		private HashObject gear(int gearTypeId)
		{
			return data[gearTypeId.ToString()];
		}

		private HashObject field(int gearTypeId, string name)
		{
			HashObject g = gear(gearTypeId);
			return g == null ? null : g[name];
		}

		private int starTier(int gearTypeId, string name, int star, int tier)
		{
			HashObject f = field(gearTypeId, name);
			HashObject s = f == null ? null : f["s" + star];
			return s == null ? 0 : _Global.INT32(s["t" + tier]);
		}

		public new int GetType(int gearTypeId)
		{
			return _Global.INT32(field(gearTypeId, "type"));
		}

		public int GetRare(int gearTypeId)
		{
			return _Global.INT32(field(gearTypeId, "rare"));
		}

		public string GetPic(int gearTypeId, int tier)
		{
			HashObject pic = field(gearTypeId, "pic");
			return pic == null ? string.Empty : _Global.GetString(pic["t" + tier]);
		}

		public int GetAttack(int gearTypeId, int star, int tier)
		{
			return starTier(gearTypeId, "attack", star, tier);
		}

		public int GetLife(int gearTypeId, int star, int tier)
		{
			return starTier(gearTypeId, "life", star, tier);
		}

		public int GetTroop(int gearTypeId, int star)
		{
			HashObject troop = field(gearTypeId, "troop");
			return troop == null ? 0 : _Global.INT32(troop["s" + star]);
		}

		public int GetExperence(int gearTypeId, int star)
		{
			HashObject exp = field(gearTypeId, "exp");
			return exp == null ? 0 : _Global.INT32(exp["s" + star]);
		}

		// The knight level a piece of the tier needs (row field reqLevel { t<tier>: level }).
		public int GetReqLevel(int gearTypeId, int tier)
		{
			HashObject req = field(gearTypeId, "reqLevel");
			return req == null ? 0 : _Global.INT32(req["t" + tier]);
		}

		public string GetSetId(int gearTypeId)
		{
			HashObject id = field(gearTypeId, "setid");
			return id == null ? "0" : _Global.GetString(id);
		}

		public string GetSetAttribute(int gearTypeId, string name)
		{
			HashObject attr = field(gearTypeId, name);
			return attr == null ? string.Empty : _Global.GetString(attr);
		}

		// The might a piece of the type gains on reaching the star level.
		public int GetMight(int gearTypeId, int star)
		{
			HashObject might = field(gearTypeId, "might");
			return might == null ? 0 : _Global.INT32(might["s" + star]);
		}

		public int GetToExperence(int gearTypeId, int tier)
		{
			HashObject exp = field(gearTypeId, "toExp");
			return exp == null ? 0 : _Global.INT32(exp["t" + tier]);
		}
	}
}
