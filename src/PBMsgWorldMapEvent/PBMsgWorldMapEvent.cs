using System.Collections.Generic;
using ProtoBuf;

namespace PBMsgWorldMapEvent
{
	// Protocol message (socket): a world-map event and its rewards.
	[ProtoContract]
	public class PBMsgWorldMapEvent
	{
		// A reward: num of an item, for the places min..max of the ranking.
		[ProtoContract]
		public class Reward
		{
			[ProtoMember(1)]
			public int itemId;
			[ProtoMember(2)]
			public int num;
			[ProtoMember(3)]
			public int min;
			[ProtoMember(4)]
			public int max;
		}

		[ProtoMember(1)]
		public string name;
		[ProtoMember(2)]
		public List<Reward> rewards = new List<Reward>();
		[ProtoMember(3)]
		public List<Reward> playerRewards = new List<Reward>();
	}
}
