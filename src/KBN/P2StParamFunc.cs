namespace KBN
{
	// The answer callback of a server request: the parsed answer.
	public delegate void P2StParamFunc(HashObject result);
}
