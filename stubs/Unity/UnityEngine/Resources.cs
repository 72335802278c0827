// Stand-in for UnityEngine.Resources (Unity engine). No assets are shipped: Load gives a blank
// placeholder asset of the type asked for (the type argument, or else the type the caller casts
// the result to, read from the caller's IL; else a Texture2D for paths under "Textures", else a
// GameObject), named after the path's last part; see EngineHost.CreateAsset. The same path and
// type give the same asset until UnloadUnusedAssets.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public sealed class Resources
	{
		static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static Object Load(string path)
		{
			Type wanted = CallerCast.TypeAfterCall(MethodBase.GetCurrentMethod());
			if (wanted == null || !typeof(Object).IsAssignableFrom(wanted) || wanted == typeof(Object))
				wanted = path.IndexOf("Texture", StringComparison.OrdinalIgnoreCase) >= 0 ? typeof(Texture2D) : typeof(GameObject);
			return Load(path, wanted);
		}

		public static Object Load(string path, Type systemTypeInstance)
		{
			if (path == null)
				return null;
			if (systemTypeInstance == typeof(Object))
				systemTypeInstance = typeof(GameObject);
			string key = systemTypeInstance.FullName + "|" + path;
			Object asset;
			if (loaded.TryGetValue(key, out asset) && asset != null)
				return asset;
			string name = path;
			int slash = name.LastIndexOf('/');
			if (slash >= 0)
				name = name.Substring(slash + 1);
			asset = EngineHost.CreateAsset(systemTypeInstance, name);
			if (asset != null)
				loaded[key] = asset;
			return asset;
		}

		public static T Load<T>(string path) where T : Object
		{
			return (T)Load(path, typeof(T));
		}

		public static void UnloadAsset(Object assetToUnload)
		{
			if (assetToUnload == null)
				return;
			List<string> keys = new List<string>();
			foreach (KeyValuePair<string, Object> kv in loaded)
			{
				if (ReferenceEquals(kv.Value, assetToUnload))
					keys.Add(kv.Key);
			}
			foreach (string k in keys)
				loaded.Remove(k);
		}

		public static AsyncOperation UnloadUnusedAssets()
		{
			loaded.Clear();
			AsyncOperation op = new AsyncOperation();
			op.done = true;
			return op;
		}
	}
}
