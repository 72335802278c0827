/*
 * The alliance part of a map-change message, decoded by protobuf-net through field numbers 1 to 8:
 * name, might, leagues, and the banner, style, symbol and color numbers.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace PBMsgMapChange
{
	// Protocol message (socket): the alliance of a changed tile.
	[ProtoContract]
	public class AllianceInfo
	{
		[ProtoMember(1)]
		public string name;
		[ProtoMember(2)]
		public long might;
		[ProtoMember(3)]
		public int leagues;
		[ProtoMember(4)]
		public int curBanner;
		[ProtoMember(5)]
		public int curStyle;
		[ProtoMember(6)]
		public int curStyleColor;
		[ProtoMember(7)]
		public int curSymbol;
		[ProtoMember(8)]
		public int curSymbolColor;
	}
}
