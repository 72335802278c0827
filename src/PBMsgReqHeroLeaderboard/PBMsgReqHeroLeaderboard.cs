using ProtoBuf;

namespace PBMsgReqHeroLeaderboard
{
	// Protocol message: asks for a page of the hero leaderboard.
	[ProtoContract]
	public class PBMsgReqHeroLeaderboard
	{
		[ProtoMember(1)]
		public int leaderboardType;
		[ProtoMember(2)]
		public int page;
		[ProtoMember(3)]
		public int pageSize;
	}
}
