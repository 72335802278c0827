namespace KBN
{
	// A handler of one kind of packet from the socket server: NewSocketNet hands it the body of
	// each packet whose opcode it names.
	public interface IPacketHandler
	{
		int Opcode { get; }

		void Handle(byte[] bytes);
	}
}
