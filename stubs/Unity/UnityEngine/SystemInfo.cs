// Stand-in for UnityEngine.SystemInfo (Unity engine): facts about the machine the Player runs on.
// deviceUniqueIdentifier is made once and kept in the data folder, as a device keeps its id.
using System;
using System.IO;

namespace UnityEngine
{
	public sealed class SystemInfo
	{
		static string uniqueId;

		public static string deviceUniqueIdentifier
		{
			get
			{
				if (uniqueId == null)
				{
					string file = Path.Combine(EngineHost.DataRoot, "device-id.txt");
					if (File.Exists(file))
						uniqueId = File.ReadAllText(file).Trim();
					if (string.IsNullOrEmpty(uniqueId))
					{
						uniqueId = Guid.NewGuid().ToString("N");
						Directory.CreateDirectory(EngineHost.DataRoot);
						File.WriteAllText(file, uniqueId);
					}
				}
				return uniqueId;
			}
		}

		public static string deviceModel
		{
			get { return "UnityPlayer stand-in"; }
		}

		public static string deviceName
		{
			get { return Environment.MachineName; }
		}

		public static string operatingSystem
		{
			get { return Environment.OSVersion.ToString(); }
		}

		public static int processorCount
		{
			get { return Environment.ProcessorCount; }
		}

		public static int systemMemorySize
		{
			get { return (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024)); }
		}

		public static int graphicsMemorySize
		{
			get { return 0; }
		}
	}
}
