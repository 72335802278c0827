namespace KBN
{
	// The callback of a server settings check: the settings (conditions) that the server sent.
	public delegate void P2St_ServerSettingFunc(UnityScript.Lang.Array resultDatas);
}
