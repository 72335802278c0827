namespace KBN
{
	// The hook on server answers that shows their toast messages; a restart drops it.
	public class ToastNetHook
	{
		private static ToastNetHook instance;

		public static ToastNetHook Instance
		{
			get
			{
				if (instance == null)
				{
					instance = new ToastNetHook();
				}
				return instance;
			}
		}

		public static void ClearInstance()
		{
			instance = null;
		}
	}
}
