// Stand-in for UnityEngine.Time (Unity engine). Game time advances by EngineHost.FrameStep per
// EngineHost.Frame (1/30 s, or the real time the frame took when the Player runs in real time),
// scaled by timeScale; realtimeSinceStartup is the real clock since the program started.
using System.Diagnostics;

namespace UnityEngine
{
	public sealed class Time
	{
		/// <summary>
		/// Counts from this class's initialization, which may come after startup, unlike Unity.
		/// </summary>
		static readonly Stopwatch clock = Stopwatch.StartNew();
		internal static float gameTime;
		internal static float unscaledGameTime;
		internal static float frameDelta;
		internal static int frames;
		internal static float fixedGameTime;

		public static float timeScale = 1f;
		public static float fixedDeltaTime = 0.02f;
		public static float maximumDeltaTime = 0.333333343f;

		public static float time
		{
			get { return gameTime; }
		}

		public static float deltaTime
		{
			get { return frameDelta; }
		}

		public static float unscaledTime
		{
			get { return unscaledGameTime; }
		}

		public static float unscaledDeltaTime
		{
			get { return EngineHost.FrameStep; }
		}

		public static float fixedTime
		{
			get { return fixedGameTime; }
		}

		public static int frameCount
		{
			get { return frames; }
		}

		public static float realtimeSinceStartup
		{
			get { return (float)clock.Elapsed.TotalSeconds; }
		}

		public static float timeSinceLevelLoad
		{
			get { return gameTime - EngineHost.levelLoadTime; }
		}
	}
}
