namespace KBN
{
	// An alliance's emblem: banner, symbol and their colours (ids into the emblem textures).
	public class AllianceEmblemData
	{
		public int banner;
		public int bannerColor;
		public int symbol;
		public int symbolColor;

		public bool IsEmpty
		{
			get { return banner == 0 && symbol == 0; }
		}

		public static AllianceEmblemData FromHash(HashObject h)
		{
			AllianceEmblemData d = new AllianceEmblemData();
			if (h == null)
				return d;
			d.banner = _Global.INT32(h["banner"]);
			d.bannerColor = _Global.INT32(h["bannerColor"]);
			d.symbol = _Global.INT32(h["symbol"]);
			d.symbolColor = _Global.INT32(h["symbolColor"]);
			return d;
		}
	}
}
