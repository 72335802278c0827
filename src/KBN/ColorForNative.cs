namespace KBN
{
	// The text colours of the native-styled result screens (the campaign result's title: green for
	// a win, red for a loss).
	public static class ColorForNative
	{
		public const FontColor Green = FontColor.Green;
		public const FontColor Red = FontColor.Red;
	}
}
