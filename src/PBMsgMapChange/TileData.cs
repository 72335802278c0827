/*
 * The tile part of a map-change message for protobuf-net, with fields 1 to 19: position, type and
 * levels, the owning user, city, alliance, province and block, the image and city name, plus mist
 * and freeze state.
 */
using ProtoBuf;

namespace PBMsgMapChange
{
	// Protocol message (socket): the tile part of a map change.
	[ProtoContract]
	public class TileData
	{
		[ProtoMember(1)]
		public int tileId;
		[ProtoMember(2)]
		public int xCoord;
		[ProtoMember(3)]
		public int yCoord;
		[ProtoMember(4)]
		public int tileType;
		[ProtoMember(5)]
		public int tileLevel;
		[ProtoMember(6)]
		public int tileLv;
		[ProtoMember(7)]
		public int orgTileLevel;
		[ProtoMember(8)]
		public int tileUserId;
		[ProtoMember(9)]
		public int tileCityId;
		[ProtoMember(10)]
		public int tileAllianceId;
		[ProtoMember(11)]
		public int tileProvinceId;
		[ProtoMember(12)]
		public int tileBlockId;
		/// <summary>
		/// Strings absent from a message stay null after decoding, so text fields need a null check
		/// before use.
		/// </summary>
		[ProtoMember(13)]
		public string tileImgName;
		[ProtoMember(14)]
		public string cityName;
		[ProtoMember(15)]
		public int cityType;
		[ProtoMember(16)]
		public int misted;
		[ProtoMember(17)]
		public long freezeEndTime;
		[ProtoMember(18)]
		public int carmot;
		[ProtoMember(19)]
		public int res_carmot;
	}
}
