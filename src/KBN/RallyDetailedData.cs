using System.Collections.Generic;

namespace KBN
{
	// A rally with the players who joined it (by user id).
	public class RallyDetailedData
	{
		public PBMsgRallySocket.PBMsgRallySocket pBMsgRallySocket;
		public Dictionary<int, RallyPartnerInfo> partnerInfos = new Dictionary<int, RallyPartnerInfo>();
	}
}
