namespace KBN
{
	// The wheel game: how a spin is paid for.
	public class WheelGameMgr
	{
		public enum START_TYPE
		{
			TOKEN = 0,
			GEMS = 1,
			NINE_GEMS = 2
		}
	}
}
