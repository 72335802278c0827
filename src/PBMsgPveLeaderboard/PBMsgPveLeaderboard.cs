using System.Collections.Generic;
using ProtoBuf;

namespace PBMsgPveLeaderboard
{
	// Protocol message: a page of the campaign leaderboard and the player's own place.
	[ProtoContract]
	public class PBMsgPveLeaderboard
	{
		// A row of the campaign leaderboard.
		[ProtoContract]
		public class PBMsgPveLeaderboardList
		{
			[ProtoMember(1)]
			public int userId;
			[ProtoMember(2)]
			public string displayName;
			[ProtoMember(3)]
			public long score;
			[ProtoMember(4)]
			public int allianceId;
			[ProtoMember(5)]
			public string allianceName;

			public bool allianceIdSpecified
			{
				get
				{
					return allianceId != 0;
				}
			}

			public bool allianceNameSpecified
			{
				get
				{
					return !string.IsNullOrEmpty(allianceName);
				}
			}
		}

		[ProtoMember(1)]
		public int total;
		[ProtoMember(2)]
		public int position;
		[ProtoMember(3)]
		public long score;
		[ProtoMember(4)]
		public List<PBMsgPveLeaderboardList> data = new List<PBMsgPveLeaderboardList>();
	}
}
