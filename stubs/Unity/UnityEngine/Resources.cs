// Stand-in for UnityEngine.Resources (Unity engine). The type of the asset is the type argument,
// or else the type the caller casts the result to (read from the caller's IL), else a Texture2D
// for paths under "Textures", else a GameObject. A TextAsset or texture whose file exists under
// EngineHost.ResourcesRoot (path + .txt/.bytes/.json/.xml/.csv, or .png/.jpg) is read from it, as
// from a Resources folder; a TextAsset with no file is null, as a missing asset is in Unity;
// anything else is a blank placeholder named after the path's last part
// (see EngineHost.CreateAsset). The same path and type give the same asset until
// UnloadUnusedAssets; Destroy leaves them and what a prefab holds (see Object.Destroy).
using System;
using System.Collections.Generic;
using System.IO;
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
			asset = FromFile(path, systemTypeInstance, name);
			if (asset == null && systemTypeInstance != typeof(TextAsset))
				asset = EngineHost.CreateAsset(systemTypeInstance, name);
			if (asset == null)
				return null;
			Component component = asset as Component;
			if (component != null)
				component.gameObject.loadedAsset = true;
			else
				asset.loadedAsset = true;
			loaded[key] = asset;
			return asset;
		}

		static Object FromFile(string path, Type type, string name)
		{
			string root = EngineHost.ResourcesRoot;
			if (string.IsNullOrEmpty(root))
				return null;
			string[] extensions;
			if (type == typeof(TextAsset))
				extensions = new string[] { ".txt", ".bytes", ".json", ".xml", ".csv" };
			else if (type == typeof(Texture2D) || type == typeof(Texture))
				extensions = new string[] { ".png", ".jpg" };
			else
				return null;
			foreach (string ext in extensions)
			{
				string file = Path.Combine(root, path + ext);
				if (!File.Exists(file))
					continue;
				byte[] data = File.ReadAllBytes(file);
				if (type == typeof(TextAsset))
				{
					TextAsset text = new TextAsset();
					text.data = data;
					text.name = name;
					return text;
				}
				Texture2D tex = new Texture2D(64, 64);
				tex.LoadImage(data);
				tex.name = name;
				return tex;
			}
			return null;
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
