namespace KBN
{
	// The gear menu's reset (gacha) tab. While it runs a draw it keeps the player in the menu: the
	// arm menu asks it before going back.
	public abstract class GearGacha : TabContentUIObject
	{
		/// <summary>
		/// True while a draw runs, so the arm menu stays open.
		/// </summary>
		public abstract bool RefuseBackButton();
	}
}
