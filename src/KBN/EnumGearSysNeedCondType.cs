namespace KBN
{
	// The kinds of condition that open the gear system (SystemCfgCondition.type).
	public enum EnumGearSysNeedCondType
	{
		BUILDING_LEVEL = 1
	}
}
