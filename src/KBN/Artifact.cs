using System.Collections.Generic;

namespace KBN
{
	// An artifact of the museum: the item (category) it makes and the pieces it takes. It can be
	// claimed once the player owns every piece in the number needed.
	public class Artifact
	{
		public int artifactId;
		public int category;
		public List<Piece> pieces = new List<Piece>();

		public bool CanClaim()
		{
			if (pieces.Count == 0)
				return false;
			for (int i = 0; i < pieces.Count; i++)
			{
				if (pieces[i].own < pieces[i].need)
					return false;
			}
			return true;
		}

		// Counts again the pieces the player owns (after a claim took some).
		public void resetPieces()
		{
			for (int i = 0; i < pieces.Count; i++)
				pieces[i].own = MyItems.instance().countForItem(pieces[i].id);
		}
	}
}
