namespace KBN
{
	// A group of named images (a sprite atlas): whether a tile of that name is in it.
	public abstract class AtlasGroup
	{
		public abstract bool IsTileExist(string tileName);
	}
}
