namespace KBN
{
	// The first asset bundle scheme, kept for its bundle names and the states of a retrieval.
	public class AssetBundleManager_Deprecate
	{
		public enum RetrieveResult
		{
			AssetObject,
			AssetDownloadStart,
			AssetDownloading,
			AssetDownloadFailed
		}

		// the campaign chapter maps
		public const string ASSET_BUNDLE_CHAPTERMAP_100 = "chaptermap_100";
		public const string ASSET_BUNDLE_CHAPTERMAP_101 = "chaptermap_101";
		public const string ASSET_BUNDLE_CHAPTERMAP_102 = "chaptermap_102";
		public const string ASSET_BUNDLE_CHAPTERMAP_103 = "chaptermap_103";
		public const string ASSET_BUNDLE_CHAPTERMAP_104 = "chaptermap_104";
		public const string ASSET_BUNDLE_CHAPTERMAP_105 = "chaptermap_105";
	}
}
