// Stand-in for UnityEngine.iPhoneSettings (Unity engine, old iOS API): answers as
// Application/SystemInfo do.
namespace UnityEngine
{
	public sealed class iPhoneSettings
	{
		public static iPhoneNetworkReachability internetReachability
		{
			get
			{
				if (Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork)
					return iPhoneNetworkReachability.ReachableViaWiFiNetwork;
				return (iPhoneNetworkReachability)(int)Application.internetReachability;
			}
		}

		public static string uniqueIdentifier
		{
			get { return SystemInfo.deviceUniqueIdentifier; }
		}
	}
}
