using System;
using ProtoBuf;

namespace egs_event_resp
{
	// The event answer packet (opcode 8006) of the socket server.
	[Serializable]
	[ProtoContract(Name = "eventresp")]
	public class eventresp
	{
		[ProtoMember(1, Name = "code")]
		public int code;
	}
}
