namespace KBN
{
	// Called with the bytes of a protocol-buffer answer (UnityNet.RequestForGPB).
	public delegate void OKHandler(byte[] data);
}
