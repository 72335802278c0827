using System.Collections.Generic;
using ProtoBuf;

namespace PBMsgLeaderboard
{
	// Protocol message: a page of a leaderboard and the player's own place.
	[ProtoContract]
	public class PBMsgLeaderboard
	{
		[ProtoMember(1)]
		public int status;
		[ProtoMember(2)]
		public int total;
		[ProtoMember(3)]
		public int position;
		[ProtoMember(4)]
		public long score;
		[ProtoMember(5)]
		public List<LeaderboardData> data = new List<LeaderboardData>();
	}
}
