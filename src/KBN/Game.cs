namespace KBN
{
	// The game-wide services that are not tied to one scene: the event pool.
	public static class Game
	{
		public static readonly GameFramework.EventPool Event = new GameFramework.EventPool();

		// Stops the game-wide services before the game restarts: the event handlers go.
		public static void Shutdown()
		{
			Event.Clear();
		}
	}
}
