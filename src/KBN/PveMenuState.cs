namespace KBN
{
	// A widget that plays its part in a menu's step-by-step show (the PvE result): Begin starts
	// it, End finishes it and calls OverFuncton, DefaultShow shows its end state at once.
	public interface PveMenuState
	{
		void Begin();
		void End();
		void DefaultShow();
		/// <summary>
		/// Held as object, so the menu and the widget must agree on what it holds.
		/// </summary>
		object OverFuncton { get; set; }
	}
}
