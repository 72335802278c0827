namespace KBN
{
	// The blue light gauge of the chat (seed "blueLight": cur, max).
	public class BlueLightData
	{
		public long cur;
		public long max;

		public void init(HashObject seed)
		{
			if (seed == null || seed["blueLight"] == null)
				return;
			cur = _Global.INT64(seed["blueLight"]["cur"]);
			max = _Global.INT64(seed["blueLight"]["max"]);
		}
	}
}
