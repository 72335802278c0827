/*
 * Keeps over-the-air asset bundles in step with the server's list. Init fixes the folder, and
 * every file path is built from it. LoadResourceListFromLocal reads the saved list into
 * localVersions. onResourceList then compares each listed version with it, deletes files that no
 * longer match, saves the new list and starts a coroutine download for each bundle that is not
 * current. downloadRoutine checks each download and writes it to disk. If the local list is not
 * loaded before the server answers, localVersions is empty and every bundle is downloaded again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace KBN
{
	// The asset bundles the client downloads over the air (textures, sounds, scenes): the list the
	// server gives (resourceList.php: { ok, bundles: [ { name, url, version, md5 } ] }), the local
	// copies under <data path>/ota/<theme>/, and their downloads. The start waits until every
	// listed bundle is on disk.
	public class AssetBundleManager
	{
		/// <summary>
		/// One entry of the server's list; downloaded is true once the file on disk matches the
		/// listed version.
		/// </summary>
		private class BundleInfo
		{
			public string name;
			public string url;
			public string version;
			public string md5;
			public bool downloaded;
		}

		private static AssetBundleManager singleton;

		private string savePath = string.Empty;
		private Dictionary<string, BundleInfo> bundles = new Dictionary<string, BundleInfo>();
		/// <summary>
		/// Bundle name to the version on disk; only names whose file exists get in, and each
		/// successful download updates it.
		/// </summary>
		private Dictionary<string, string> localVersions = new Dictionary<string, string>();
		private List<string> loaded = new List<string>();
		private bool bundleListReady;
		/// <summary>
		/// These counters start again from zero with each list; downloadTotal counts only the
		/// bundles that list sends to download.
		/// </summary>
		private int downloadTotal;
		private int downloadComplete;
		private int downloadFailed;

		public static AssetBundleManager Instance()
		{
			if (singleton == null)
			{
				singleton = new AssetBundleManager();
			}
			return singleton;
		}

		public bool BundleListReady
		{
			get
			{
				return bundleListReady;
			}
		}

		public int DownloadTotalCount
		{
			get
			{
				return downloadTotal;
			}
		}

		public int DownloadCompleteCount
		{
			get
			{
				return downloadComplete;
			}
		}

		/// <summary>
		/// Call this before anything else, since every path is built from savePath.
		/// </summary>
		public void Init(string path)
		{
			savePath = path;
			Directory.CreateDirectory(savePath);
		}

		private string listPath()
		{
			return savePath + "/resourceList.txt";
		}

		private string bundlePath(string name)
		{
			return savePath + "/" + name;
		}

		// The versions of the bundles on disk (the last list the server gave).
		public void LoadResourceListFromLocal()
		{
			localVersions.Clear();
			if (!File.Exists(listPath()))
			{
				return;
			}
			HashObject list = new JSONParse().Parse(File.ReadAllText(listPath()));
			object[] entries = _Global.GetObjectValues(list == null ? null : list["bundles"]);
			for (int i = 0; i < entries.Length; i++)
			{
				HashObject b = entries[i] as HashObject;
				string name = _Global.GetString(b["name"]);
				// A listed bundle whose file is gone gets no version, so the next list treats it
				// as missing and fetches it again.
				if (File.Exists(bundlePath(name)))
				{
					localVersions[name] = _Global.GetString(b["version"]);
				}
			}
		}

		// Marks a bundle as in use when its file is on disk.
		public bool LoadAssetBundle(string name)
		{
			if (!File.Exists(bundlePath(name)))
			{
				return false;
			}
			if (!loaded.Contains(name))
			{
				loaded.Add(name);
			}
			return true;
		}

		// Asks the server for the list of bundles and downloads the ones missing or outdated.
		public void ReqResourceList()
		{
			bundleListReady = false;
			WWWForm form = new WWWForm();
			form.AddField("theme", Datas.singleton == null ? 1 : Datas.singleton.getGameTheme());
			UnityNet.shortRequest("resourceList.php", form, new Action<HashObject>(onResourceList), new Action<string, string>(onResourceListError));
		}

		private void onResourceList(HashObject result)
		{
			bundles.Clear();
			downloadTotal = 0;
			downloadComplete = 0;
			downloadFailed = 0;
			object[] entries = _Global.GetObjectValues(result["bundles"]);
			for (int i = 0; i < entries.Length; i++)
			{
				HashObject b = entries[i] as HashObject;
				BundleInfo info = new BundleInfo();
				info.name = _Global.GetString(b["name"]);
				info.url = _Global.GetString(b["url"]);
				info.version = _Global.GetString(b["version"]);
				info.md5 = _Global.GetString(b["md5"]);
				string local;
				// Example: on disk "3", listed "4" gives false, so the old file is deleted and
				// downloaded again; a name absent from localVersions also gives false.
				info.downloaded = localVersions.TryGetValue(info.name, out local) && local == info.version;
				bundles[info.name] = info;
			}
			Directory.CreateDirectory(savePath);
			// Old files go before the new list is saved. Otherwise the next start would find the
			// old file under the new list and take it as current.
			foreach (BundleInfo stale in bundles.Values)
			{
				if (!stale.downloaded)
				{
					File.Delete(bundlePath(stale.name));
				}
			}
			File.WriteAllText(listPath(), result.ToString());
			// The flag is set before the downloads start, so it means the list arrived, not that
			// the files did.
			bundleListReady = true;
			foreach (BundleInfo info in bundles.Values)
			{
				if (!info.downloaded)
				{
					downloadTotal++;
					download(bundlePath(info.name), info.url, info.name);
				}
			}
		}

		private void onResourceListError(string msg, string errorCode)
		{
			_Global.LogWarning("resourceList: " + errorCode + " " + msg);
			// Retry asks for the whole list again.
			ErrorMgr.instance().PushError(string.Empty, Datas.getArString("Error.Network_error"), false, Datas.getArString("FTE.Retry"), delegate()
			{
				ReqResourceList();
			});
		}

		public bool CheckAllAssetBundlesDownloadSuccess()
		{
			foreach (BundleInfo info in bundles.Values)
			{
				if (!info.downloaded)
				{
					return false;
				}
			}
			return true;
		}

		private void download(string path, string uri, string name)
		{
			GameMain.singleton.StartCoroutine(downloadRoutine(path, uri, name));
		}

		private IEnumerator downloadRoutine(string path, string uri, string name)
		{
			WWW www = new WWW(uri);
			yield return www;
			BundleInfo info;
			// info is null when the list was replaced or cleared during the download; the file is
			// then written but no entry is marked.
			bundles.TryGetValue(name, out info);
			if (!string.IsNullOrEmpty(www.error))
			{
				downloadFailed++;
				Game.Event.Fire(this, new DownloadFailureEventArgs(path, uri, name, www.error));
				yield break;
			}
			byte[] bytes = www.bytes;
			// An empty md5 in the list skips the check; otherwise the lowercase hex from md5Of
			// must match exactly.
			if (info != null && !string.IsNullOrEmpty(info.md5) && md5Of(bytes) != info.md5)
			{
				downloadFailed++;
				Game.Event.Fire(this, new DownloadCheckFailureEventArgs(path, uri, name));
				yield break;
			}
			File.WriteAllBytes(path, bytes);
			if (info != null)
			{
				info.downloaded = true;
				localVersions[name] = info.version;
			}
			downloadComplete++;
			AssetBundleOTADownloader.instance().notifyDownloaded(name);
		}

		private static string md5Of(byte[] bytes)
		{
			using (System.Security.Cryptography.MD5 md5 = System.Security.Cryptography.MD5.Create())
			{
				byte[] hash = md5.ComputeHash(bytes);
				System.Text.StringBuilder sb = new System.Text.StringBuilder();
				for (int i = 0; i < hash.Length; i++)
				{
					// "x2" writes two lowercase hex digits per byte, so the 16-byte hash gives 32
					// characters.
					sb.Append(hash[i].ToString("x2"));
				}
				return sb.ToString();
			}
		}

		public void RetryDownload(string path, string uri, string name)
		{
			// The failure this retry repeats is taken off the count; downloadTotal stays as it
			// was.
			downloadFailed--;
			download(path, uri, name);
		}

		// Deletes the downloaded bundles.
		public void ClearAll()
		{
			loaded.Clear();
			bundles.Clear();
			localVersions.Clear();
			bundleListReady = false;
			downloadTotal = 0;
			downloadComplete = 0;
			if (!string.IsNullOrEmpty(savePath) && Directory.Exists(savePath))
			{
				// This removes the saved resourceList.txt too, so the next
				// LoadResourceListFromLocal finds nothing and every bundle downloads again.
				Directory.Delete(savePath, true);
			}
		}
	}
}
