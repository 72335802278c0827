/*
 * Rebuilds the home buffs from the seed's playerBuffs table, turning each entry into a
 * RunningBuffs.Buff with its scene, target, subtarget and value.
 */
using System.Collections;

namespace KBN
{
	// The player's buffs from the seed: seed["playerBuffs"] is a list of
	// { scene, target, subtargetType, subtargetId, number, percentage, endTime }.
	public class PlayerBuff
	{
		private RunningBuffs homeRunningBuffs = new RunningBuffs();

		public RunningBuffs HomeRunningBuffs
		{
			get { return homeRunningBuffs; }
		}

		public void InitHomeBuffs(HashObject seed)
		{
			if (seed == null || seed["playerBuffs"] == null)
				return;
			// A missing seed or key keeps the old buffs, but once the key is present they are
			// cleared even if it holds no table; entries that are not a HashObject are skipped.
			homeRunningBuffs.Clear();
			HashObject list = seed["playerBuffs"];
			if (list.Table == null)
				return;
			foreach (DictionaryEntry e in list.Table)
			{
				HashObject h = e.Value as HashObject;
				if (h == null)
					continue;
				RunningBuffs.Buff b = new RunningBuffs.Buff();
				b.scene = (BuffScene)_Global.INT32(h["scene"]);
				b.target = (BuffTarget)_Global.INT32(h["target"]);
				b.subtarget = new BuffSubtarget((BuffSubtargetType)_Global.INT32(h["subtargetType"]), _Global.INT32(h["subtargetId"]));
				b.value.Number = _Global.INT64(h["number"]);
				b.value.Percentage = _Global.FLOAT(h["percentage"]);
				b.value.Eta = _Global.INT64(h["endTime"]);
				homeRunningBuffs.Add(b);
			}
		}
	}
}
