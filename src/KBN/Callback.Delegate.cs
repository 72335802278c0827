namespace KBN
{
	// A server reply handler: called with the reply of a request (UnityNet's okFunc).
	// (File not named Callback.cs: MSBuild takes file names case-blind, and CallBack.cs is KBN.CallBack.)
	public delegate void Callback(HashObject result);
}
