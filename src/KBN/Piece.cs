namespace KBN
{
	// A piece an artifact of the museum takes: the item id, how many the artifact needs, how many the
	// player owns and the item's name (PieceItemDetail shows "own/need", red while short).
	public class Piece
	{
		public int id;
		public long need;
		public long own;
		public string name = string.Empty;
	}
}
