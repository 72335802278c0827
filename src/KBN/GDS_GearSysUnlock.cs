/*
 * Parses each key of the sysConfig section into a GearSysUnlock object with
 * JasonConvertHelper.ParseAllFields and keeps it by key; GetItemByKey looks one up and returns
 * null for a key not loaded.
 */
using System.Collections.Generic;
using JasonReflection;

namespace KBN
{
	// When the gear functions unlock (section "sysConfig", key: the function, e.g. "dressRequire"):
	//   { type, value: "key-val/key-val" }
	public class GDS_GearSysUnlock
	{
		private Dictionary<string, GearSysUnlock> items = new Dictionary<string, GearSysUnlock>();

		public virtual void Load(HashObject section)
		{
			// Load replaces the whole dictionary, so keys from an earlier load don't survive a
			// reload.
			items = new Dictionary<string, GearSysUnlock>();
			string[] keys = _Global.GetObjectKeys(section);
			for (int i = 0; i < keys.Length; i++)
			{
				string key = keys[i].ToString();
				GearSysUnlock item = new GearSysUnlock();
				JasonConvertHelper.ParseAllFields(item, section[key]);
				items[key] = item;
			}
		}

		public GearSysUnlock GetItemByKey(string key)
		{
			GearSysUnlock item;
			return items.TryGetValue(key, out item) ? item : null;
		}
	}
}
