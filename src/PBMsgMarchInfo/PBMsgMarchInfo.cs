/*
 * One world-map march, decoded by protobuf-net through fields 1 to 11: id, type, status, from and
 * to coordinates, start and end timestamps, the rally id, and a win flag held as an int.
 */
using ProtoBuf;

namespace PBMsgMarchInfo
{
	// Protocol message (socket): a march on the world map.
	[ProtoContract]
	public class PBMsgMarchInfo
	{
		[ProtoMember(1)]
		public int marchId;
		[ProtoMember(2)]
		public int marchType;
		[ProtoMember(3)]
		public int marchStatus;
		[ProtoMember(4)]
		public int fromX;
		[ProtoMember(5)]
		public int fromY;
		[ProtoMember(6)]
		public int toX;
		[ProtoMember(7)]
		public int toY;
		[ProtoMember(8)]
		public long startTimeStamp;
		[ProtoMember(9)]
		public long endTimeStamp;
		[ProtoMember(10)]
		public int rallyId;
		[ProtoMember(11)]
		public int isWin;
	}
}
