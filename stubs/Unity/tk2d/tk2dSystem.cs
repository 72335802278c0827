// Stand-in for tk2dSystem (2D Toolkit plug-in, global namespace): the platform (texture
// resolution, "1x" / "2x") whose sprite collections the toolkit loads; it keeps what is set.
public class tk2dSystem
{
	static string currentPlatform = "";

	public static string CurrentPlatform
	{
		get { return currentPlatform; }
		set { currentPlatform = value == null ? "" : value; }
	}
}
