using ProtoBuf;

namespace PBMsgMapChange
{
	// Protocol message (socket): a world-map tile changed (its data, owner and alliance).
	[ProtoContract]
	public class PBMsgMapChange
	{
		[ProtoMember(1)]
		public TileData tileData;
		[ProtoMember(2)]
		public UserInfo userInfo;
		[ProtoMember(3)]
		public AllianceInfo allianceInfo;
	}
}
