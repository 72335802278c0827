/*
 * The owner part of a map-change message, decoded by protobuf-net through field numbers 1 to 10:
 * id, name, alliance, avatar and portrait, badge, might, sex, title and war status.
 */
using ProtoBuf;

namespace PBMsgMapChange
{
	// Protocol message (socket): the owner of a changed tile.
	[ProtoContract]
	public class UserInfo
	{
		[ProtoMember(1)]
		public int userId;
		[ProtoMember(2)]
		public string name;
		[ProtoMember(3)]
		public int allianceId;
		[ProtoMember(4)]
		public int avatarId;
		[ProtoMember(5)]
		public string portraitName;
		[ProtoMember(6)]
		public int badge;
		[ProtoMember(7)]
		public long might;
		[ProtoMember(8)]
		public int sex;
		[ProtoMember(9)]
		public int title;
		[ProtoMember(10)]
		public int warStatus;
	}
}
