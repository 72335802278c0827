namespace KBN
{
	// One step of a menu's per-frame logic: a menu keeps the step it is in (a field of this type)
	// and calls it from Update, switching to the next step when one is done.
	public delegate void MenuLogicDelegate();
}
