using System.Collections.Generic;

namespace KBN
{
	// A rally with the players who joined it (by user id), and the player it marches on.
	public class RallyDetailedData
	{
		public PBMsgRallySocket.PBMsgRallySocket pBMsgRallySocket;
		public string toUserName = string.Empty;
		public string toUserPhoto = string.Empty;
		public string toAllianceName = string.Empty;
		public Dictionary<int, RallyPartnerInfo> partnerInfos = new Dictionary<int, RallyPartnerInfo>();
	}
}
