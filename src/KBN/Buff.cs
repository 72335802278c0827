namespace KBN
{
	// Kinds of buff as the buff menus number them (BuffAndAlert types are BUFF_TYPE + 1).
	public class Buff
	{
		public enum BUFF_TYPE
		{
			BUFF_TYPE_ATTACK = 0,
			BUFF_TYPE_DEFENSE = 1,
			BUFF_TYPE_POVERTY = 2
		}

		// The buffs of the "poverty" kind, by their seed bonus id (seed bonus bC3500.bT3501).
		public enum POV_TYPE
		{
			POV_TYPE_LUCKSTAR = 3501
		}
	}
}
