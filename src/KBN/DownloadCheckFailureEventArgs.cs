namespace KBN
{
	// A downloaded asset bundle did not match its size or checksum (EventId.AssetCheckFailure).
	public class DownloadCheckFailureEventArgs : GameFramework.GameEventArgs
	{
		public string DownloadPath;
		public string DownloadUri;
		public object UserData;

		public DownloadCheckFailureEventArgs(string downloadPath, string downloadUri, object userData)
		{
			DownloadPath = downloadPath;
			DownloadUri = downloadUri;
			UserData = userData;
		}

		public override int Id
		{
			get
			{
				return EventId.AssetCheckFailure;
			}
		}
	}
}
