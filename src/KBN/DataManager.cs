namespace KBN
{
	// The older name of the client's local data (Datas), kept where the payment code names its
	// device information.
	public class DataManager
	{
		public class DeviceInfo : Datas.DeviceInfo
		{
		}
	}
}
