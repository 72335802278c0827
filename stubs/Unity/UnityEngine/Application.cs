// Stand-in for UnityEngine.Application (Unity engine). Levels come from the table the Player
// registers (EngineHost.SetLevels); LoadLevel destroys the scene's objects except those kept with
// DontDestroyOnLoad, LoadLevelAdditive keeps them; the Async forms load in the next frame.
// persistentDataPath / temporaryCachePath are folders under EngineHost.DataRoot (created on use).
// The platform is EngineHost.Platform (default Android, so isEditor is false).
using System;
using System.IO;

namespace UnityEngine
{
	public sealed class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);

		internal static LogCallback logHandler;

		public static int targetFrameRate = -1;
		public static bool runInBackground;
		public static ThreadPriority backgroundLoadingPriority = ThreadPriority.BelowNormal;
		public static string version = "1.0";
		public static string bundleIdentifier = "com.kbn.client";
		public static SystemLanguage systemLanguage = SystemLanguage.English;
		public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;

		public static RuntimePlatform platform
		{
			get { return EngineHost.Platform; }
		}

		public static bool isEditor
		{
			get { return EngineHost.Platform == RuntimePlatform.OSXEditor || EngineHost.Platform == RuntimePlatform.WindowsEditor; }
		}

		public static bool isMobilePlatform
		{
			get { return EngineHost.Platform == RuntimePlatform.Android || EngineHost.Platform == RuntimePlatform.IPhonePlayer; }
		}

		/// <summary>
		/// Always true in this stub; Unity gives false in the editor outside play mode.
		/// </summary>
		public static bool isPlaying
		{
			get { return true; }
		}

		public static bool isLoadingLevel
		{
			get { return EngineHost.LevelLoadPending; }
		}

		public static int loadedLevel
		{
			get { return EngineHost.loadedLevel; }
		}

		public static string loadedLevelName
		{
			get { return EngineHost.loadedLevelName; }
		}

		public static int levelCount
		{
			get { return EngineHost.LevelCount; }
		}

		static string Folder(string name)
		{
			string path = Path.Combine(EngineHost.DataRoot, name);
			Directory.CreateDirectory(path);
			return path;
		}

		public static string persistentDataPath
		{
			get { return Folder("persistent"); }
		}

		public static string temporaryCachePath
		{
			get { return Folder("cache"); }
		}

		public static string dataPath
		{
			get { return Folder("data"); }
		}

		public static string streamingAssetsPath
		{
			get { return Folder("data/StreamingAssets"); }
		}

		public static void LoadLevel(int index)
		{
			EngineHost.LoadLevel(index, null, false);
		}

		public static void LoadLevel(string name)
		{
			EngineHost.LoadLevel(-1, name, false);
		}

		public static void LoadLevelAdditive(int index)
		{
			EngineHost.LoadLevel(index, null, true);
		}

		public static void LoadLevelAdditive(string name)
		{
			EngineHost.LoadLevel(-1, name, true);
		}

		public static AsyncOperation LoadLevelAsync(int index)
		{
			return EngineHost.LoadLevelLater(index, null, false);
		}

		public static AsyncOperation LoadLevelAsync(string name)
		{
			return EngineHost.LoadLevelLater(-1, name, false);
		}

		public static AsyncOperation LoadLevelAdditiveAsync(int index)
		{
			return EngineHost.LoadLevelLater(index, null, true);
		}

		public static AsyncOperation LoadLevelAdditiveAsync(string name)
		{
			return EngineHost.LoadLevelLater(-1, name, true);
		}

		/// <summary>
		/// Only logs and records the address in this stub; Unity opens it in the system's browser
		/// or handler.
		/// </summary>
		public static void OpenURL(string url)
		{
			Console.WriteLine("[Application.OpenURL] " + url);
			EngineHost.OpenedUrls.Add(url);
		}

		/// <summary>
		/// Only sets a flag in this stub; Unity closes the player.
		/// </summary>
		public static void Quit()
		{
			Console.WriteLine("[Application.Quit]");
			EngineHost.QuitRequested = true;
		}

		public static void RegisterLogCallback(LogCallback handler)
		{
			logHandler = handler;
		}

		public static void RegisterLogCallbackThreaded(LogCallback handler)
		{
			logHandler = handler;
		}
	}
}
