using UnityEngine;

namespace KBN
{
	// Where a tile lies in its sprite: the source image, its pixel rect there and its logic size on screen.
	public class TileProp
	{
		public string name;
		public int imageIndex;
		public Rect SourceRect;
		public Rect LogicRect;
		// Texture coordinates of the tile in its image (0..1, origin bottom-left).
		public Rect uvRect = new Rect(0, 0, 1, 1);
	}
}
