using UnityEngine;

namespace KBN
{
	// The frame rate (and, for the loading profile, the memory) drawn at the top left when switched on
	// from the loading screen.
	public class ShowFps
	{
		public static bool isNeedShowProfileInfo;

		private static float accumulated;
		private static int frames;
		private static float fps;

		public static void Update()
		{
			accumulated += Time.deltaTime;
			frames++;
			if (accumulated >= 0.5f)
			{
				fps = frames / accumulated;
				accumulated = 0f;
				frames = 0;
			}
		}

		public static void Draw()
		{
			if (!isNeedShowProfileInfo)
			{
				return;
			}
			string text = "FPS " + fps.ToString("0.0") + "  MEM " + (System.GC.GetTotalMemory(false) / (1024 * 1024)) + "MB";
			GUI.Label(new Rect(10, 10, 300, 30), text);
		}
	}
}
