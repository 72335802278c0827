namespace KBN
{
	// A march in the alliance-vs-alliance war, as the "AvaMarchOK" notification carries it when
	// the server has accepted it (ScoutMenu closes itself when the accepted march is its scout).
	public class AvaBaseMarch
	{
		public March.MarchType Type;
	}
}
