// The march type and status numbers of a MarchVO as enums (the outpost deployment panel
// compares marchType and the seed's marchStatus with them); values as KBN.MarchType/MarchStatus.
public partial class MarchVO
{
	public enum MarchType
	{
		MARCH_TYPE_TRANSPORT = KBN.MarchType.MARCH_TYPE_TRANSPORT,
		MARCH_TYPE_REINFORCE = KBN.MarchType.MARCH_TYPE_REINFORCE,
		MARCH_TYPE_SCOUT = KBN.MarchType.MARCH_TYPE_SCOUT,
		MARCH_TYPE_ATTACK = KBN.MarchType.MARCH_TYPE_ATTACK,
		MARCH_TYPE_REASSIGN = KBN.MarchType.MARCH_TYPE_REASSIGN,
		MARCH_OUTPOST_RETURN = KBN.MarchType.MARCH_OUTPOST_RETURN
	}

	public enum MarchStatus
	{
		INACTIVE = KBN.MarchStatus.Inactive,
		MARCHING = KBN.MarchStatus.Marching,
		STATION = KBN.MarchStatus.STATION,
		RETURNING = KBN.MarchStatus.Retreated
	}
}
