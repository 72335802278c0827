/*
 * An alliance rally decoded by protobuf-net through fields 1 to 16: its id and status, the
 * starting player and the target with their coordinates, current against maximum count and size,
 * and start and end timestamps.
 */
using ProtoBuf;

namespace PBMsgRallySocket
{
	// Protocol message (socket): an alliance rally.
	[ProtoContract]
	public class PBMsgRallySocket
	{
		[ProtoMember(1)]
		public int rallyId;
		[ProtoMember(2)]
		public int rallyStatus;
		[ProtoMember(3)]
		public int fromUserId;
		[ProtoMember(4)]
		public string fromName;
		[ProtoMember(5)]
		public string fromUserPhoto;
		[ProtoMember(6)]
		public int fromX;
		[ProtoMember(7)]
		public int fromY;
		[ProtoMember(8)]
		public string toName;
		[ProtoMember(9)]
		public int toX;
		[ProtoMember(10)]
		public int toY;
		[ProtoMember(11)]
		public int curCount;
		[ProtoMember(12)]
		public int maxCount;
		[ProtoMember(13)]
		public long curSize;
		[ProtoMember(14)]
		public long maxSize;
		[ProtoMember(15)]
		public long startTimeStamp;
		[ProtoMember(16)]
		public long endTimeStamp;
	}
}
