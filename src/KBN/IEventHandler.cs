namespace KBN
{
	// Receiver of the actions that a menu item or tutorial element reports ("next", "end", a click param, ...).
	public interface IEventHandler
	{
		void handleItemAction(string action, object param);
	}
}
