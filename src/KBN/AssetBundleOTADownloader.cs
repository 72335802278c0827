using System.Collections.Generic;

namespace KBN
{
	// Downloads of single asset bundles on demand (campaign chapter maps): the state of a bundle and
	// progress reports to subscribers. It uses the AssetBundleManager's list and files.
	public class AssetBundleOTADownloader
	{
		public enum AssetBundleState
		{
			INIT,
			NOT_READY,
			EXPIRED,
			READY,
			INVALID,
			ERROR
		}

		public enum DownloadState
		{
			Begin,
			Progress,
			Finish
		}

		public delegate void OnDownloadProgressDelegate(string assetBundleName, DownloadState downloadState, float progress);
		public delegate void OnQueryProgressDelegate(string assetBundleName, AssetBundleState assetBundleState);

		private static AssetBundleOTADownloader singleton;

		private Dictionary<string, List<OnDownloadProgressDelegate>> subscribers = new Dictionary<string, List<OnDownloadProgressDelegate>>();

		public static AssetBundleOTADownloader instance()
		{
			if (singleton == null)
			{
				singleton = new AssetBundleOTADownloader();
			}
			return singleton;
		}

		// READY when the bundle is on disk, NOT_READY when it is to be downloaded.
		public void queryAssetBundleState(string assetBundleName, OnQueryProgressDelegate callback)
		{
			AssetBundleManager mgr = AssetBundleManager.Instance();
			AssetBundleState state = mgr.LoadAssetBundle(assetBundleName) ? AssetBundleState.READY : AssetBundleState.NOT_READY;
			callback(assetBundleName, state);
		}

		// Reports the download of a bundle to the callback (Begin, Progress, Finish); the first
		// subscription starts the download.
		public void subscribeDownloadProgress(string assetBundleName, OnDownloadProgressDelegate callback, bool subscribe)
		{
			List<OnDownloadProgressDelegate> list;
			if (!subscribers.TryGetValue(assetBundleName, out list))
			{
				list = new List<OnDownloadProgressDelegate>();
				subscribers[assetBundleName] = list;
			}
			if (!subscribe)
			{
				list.Remove(callback);
				return;
			}
			if (list.Contains(callback))
			{
				return;
			}
			list.Add(callback);
			if (AssetBundleManager.Instance().LoadAssetBundle(assetBundleName))
			{
				callback(assetBundleName, DownloadState.Finish, 1f);
				return;
			}
			callback(assetBundleName, DownloadState.Progress, 0f);
			AssetBundleManager.Instance().ReqResourceList();
		}

		// A bundle arrived: its subscribers hear Finish.
		public void notifyDownloaded(string assetBundleName)
		{
			List<OnDownloadProgressDelegate> list;
			if (!subscribers.TryGetValue(assetBundleName, out list))
			{
				return;
			}
			OnDownloadProgressDelegate[] copy = list.ToArray();
			for (int i = 0; i < copy.Length; i++)
			{
				copy[i](assetBundleName, DownloadState.Finish, 1f);
			}
		}

		public void releaseAssetBundle(string assetBundleName)
		{
			subscribers.Remove(assetBundleName);
		}
	}
}
