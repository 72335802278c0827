/*
 * Protocol-buffer contract for the server's error packet. code is required, while popup and
 * restart each pair a value with a flag that the setter raises, so the flag tells whether the
 * field was set or received.
 */
using System;
using ProtoBuf;

namespace egs_nerror
{
	// The error packet (opcode 8004) of the socket server.
	[Serializable]
	[ProtoContract(Name = "nerror")]
	public class nerror
	{
		[ProtoMember(1, Name = "code", IsRequired = true)]
		public int code;

		private int _popup;
		private bool _popupSpecified;

		[ProtoMember(2, Name = "popup")]
		public int popup
		{
			get { return _popup; }
			// Setting 0 still marks the field as present.
			set { _popup = value; _popupSpecified = true; }
		}

		[System.Xml.Serialization.XmlIgnore]
		public bool popupSpecified
		{
			get { return _popupSpecified; }
			set { _popupSpecified = value; }
		}

		private int _restart;
		private bool _restartSpecified;

		[ProtoMember(3, Name = "restart")]
		public int restart
		{
			get { return _restart; }
			set { _restart = value; _restartSpecified = true; }
		}

		[System.Xml.Serialization.XmlIgnore]
		public bool restartSpecified
		{
			get { return _restartSpecified; }
			set { _restartSpecified = value; }
		}
	}
}
