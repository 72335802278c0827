using System;

namespace KBN
{
	// A row of the gear unlock table (GDS_GearSysUnlock, section "sysConfig"): the kind of condition
	// and its "key-val/key-val" list (kind 1: building type - level).
	[Serializable]
	public class GearSysUnlock
	{
		public int type;
		public string value = "";
	}
}
