/*
 * One leaderboard row decoded by protobuf-net through field numbers 1 to 6; rank and score arrive
 * from the server rather than being computed here.
 */
using ProtoBuf;

namespace PBMsgLeaderboard
{
	// Protocol message: a row of a leaderboard.
	[ProtoContract]
	public class LeaderboardData
	{
		[ProtoMember(1)]
		public int userId;
		[ProtoMember(2)]
		public string displayName;
		[ProtoMember(3)]
		public int allianceId;
		[ProtoMember(4)]
		public string allianceName;
		[ProtoMember(5)]
		public long score;
		[ProtoMember(6)]
		public int rank;
	}
}
