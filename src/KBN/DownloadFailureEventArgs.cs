namespace KBN
{
	// An asset bundle download failed (EventId.AssetDownloadFailure): where it was to go and from where.
	public class DownloadFailureEventArgs : GameFramework.GameEventArgs
	{
		public string DownloadPath;
		public string DownloadUri;
		public object UserData;
		public string ErrorMessage;

		public DownloadFailureEventArgs(string downloadPath, string downloadUri, object userData, string errorMessage)
		{
			DownloadPath = downloadPath;
			DownloadUri = downloadUri;
			UserData = userData;
			ErrorMessage = errorMessage;
		}

		public override int Id
		{
			get
			{
				return EventId.AssetDownloadFailure;
			}
		}
	}
}
