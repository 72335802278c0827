using System;

namespace GameFramework
{
	// The arguments of a game event: each kind of event names its id (KBN.EventId).
	public abstract class GameEventArgs : EventArgs
	{
		public abstract int Id { get; }
	}
}
