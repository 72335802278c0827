using ProtoBuf;

namespace PBData
{
	// Protocol message: opens or closes the city gate (sanctuary).
	[ProtoContract]
	public class PBMsgReqGate
	{
		[ProtoMember(1)]
		public int cid;
		[ProtoMember(2)]
		public int state;
	}
}
