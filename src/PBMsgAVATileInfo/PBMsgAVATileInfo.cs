/*
 * Carries one alliance-versus-alliance map tile as a protobuf-net contract: the tile, the user and
 * alliance holding it, its occupation and protection times, and a scoring rate. Members are
 * matched by their ProtoMember numbers 1 to 25, so renaming a field leaves decoding intact, but
 * renumbering one breaks decoding of server data.
 */
using ProtoBuf;

namespace PBMsgAVATileInfo
{
	// Protocol message: a tile of the alliance-versus-alliance map; its score a second is a number, the power figures come as text.
	[ProtoContract]
	public class PBMsgAVATileInfo
	{
		[ProtoMember(1)]
		public int tileId;
		[ProtoMember(2)]
		public int tileType;
		[ProtoMember(3)]
		public int serverId;
		[ProtoMember(4)]
		public int userId;
		[ProtoMember(5)]
		public string userName;
		[ProtoMember(6)]
		public long might;
		[ProtoMember(7)]
		public int allianceId;
		[ProtoMember(8)]
		public string allianceName;
		[ProtoMember(9)]
		public int shared;
		[ProtoMember(10)]
		public long occupationTime;
		[ProtoMember(11)]
		public long matchEndTime;
		[ProtoMember(12)]
		public long protectTime;
		[ProtoMember(13)]
		public long scorePerSecond;
		/// <summary>
		/// _Global.INT64 or DOULBE64 can parse these text figures, and they give 0 for anything
		/// unparsable.
		/// </summary>
		[ProtoMember(14)]
		public string avaPower;
		[ProtoMember(15)]
		public string alliancePower;
		[ProtoMember(16)]
		public string avaPow;
		[ProtoMember(17)]
		public string avaPP;
		[ProtoMember(18)]
		public string m;
		[ProtoMember(19)]
		public string c;
		[ProtoMember(20)]
		public string s;
		[ProtoMember(21)]
		public string n;
		[ProtoMember(22)]
		public string T;
		[ProtoMember(23)]
		public string para1;
		[ProtoMember(24)]
		public string para2;
		[ProtoMember(25)]
		public string para3;
	}
}
