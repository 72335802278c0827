namespace KBN
{
	// The stage of a drag of a hammer on the strengthen tab (DragDropedObject.evt).
	public enum DragDropEvent
	{
		Begin,
		Update,
		Canceled,
		Done
	}
}
