using System.Collections.Generic;
using ProtoBuf;

namespace PBData
{
	// Protocol message: the mystery chests' configuration.
	[ProtoContract]
	public class PBMsgResMystryChest
	{
		// A chest: its id and the gear it may drop.
		[ProtoContract]
		public class ChestData
		{
			[ProtoMember(1)]
			public int id;
			[ProtoMember(2)]
			public List<int> gearDrop = new List<int>();
		}

		[ProtoMember(1)]
		public List<ChestData> chests = new List<ChestData>();
	}
}
