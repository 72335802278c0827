using System;

namespace KBN
{
	// The combat boosts an AVA march can take along (MarchBoostComplex in its AVA mode): the
	// same boost items, offered for the AVA march types.
	[Serializable]
	public class AvaMarchBoost : MarchBoostCon
	{
		protected override bool Fights(int type)
		{
			return type == MarchType.MARCH_TYPE_AVA || type == MarchType.MARCH_TYPE_ATTACK || type == MarchType.MARCH_TYPE_RALLY_ATTACK;
		}
	}
}
