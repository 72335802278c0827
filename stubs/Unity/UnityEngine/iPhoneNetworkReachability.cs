// Stand-in for UnityEngine.iPhoneNetworkReachability (Unity engine).
namespace UnityEngine
{
	public enum iPhoneNetworkReachability
	{
		NotReachable = 0,
		ReachableViaCarrierDataNetwork = 1,
		ReachableViaWiFiNetwork = 2
	}
}
