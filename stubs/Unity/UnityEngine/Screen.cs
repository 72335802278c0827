// Stand-in for UnityEngine.Screen (Unity engine): a 640x960 portrait phone screen.
namespace UnityEngine
{
	public sealed class Screen
	{
		internal static int screenWidth = 640;
		internal static int screenHeight = 960;

		public static int width
		{
			get { return screenWidth; }
		}

		public static int height
		{
			get { return screenHeight; }
		}

		public static float dpi
		{
			// The dpi is fixed at 326 here, where Unity reports the device's own dpi.
			get { return 326f; }
		}

		public static ScreenOrientation orientation = ScreenOrientation.Portrait;
		public static bool autorotateToPortrait = true;
		public static bool autorotateToPortraitUpsideDown = true;
		public static bool autorotateToLandscapeLeft = true;
		public static bool autorotateToLandscapeRight = true;
		public static int sleepTimeout = -1;
	}
}
