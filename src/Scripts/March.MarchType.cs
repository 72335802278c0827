// The kind of an AvA march (AvaBaseMarch.Type), numbered as KBN.MarchType numbers march types.
public partial class March
{
	public enum MarchType
	{
		Scout = 3
	}
}
