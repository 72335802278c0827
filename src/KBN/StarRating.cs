using System;

namespace KBN
{
	// The "rate the game" label of the settings menu (PlayerSetting.raterLabel): a widget of the
	// prefab drawn as its base draws it.
	[Serializable]
	public class StarRating : UIObject
	{
	}
}
