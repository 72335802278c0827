using ProtoBuf;

namespace PBMsgWorldBossSocket
{
	// Protocol message (socket): a world boss appeared or changed.
	[ProtoContract]
	public class PBMsgWorldBossSocket
	{
		[ProtoMember(1)]
		public int bossId;
		[ProtoMember(2)]
		public int bossTypeId;
		[ProtoMember(3)]
		public int status;
		[ProtoMember(4)]
		public long blood;
		[ProtoMember(5)]
		public int xCoord;
		[ProtoMember(6)]
		public int yCoord;
	}
}
