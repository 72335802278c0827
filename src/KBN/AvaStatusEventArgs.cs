/*
 * Carries the new AVA status to Game.Event listeners under EventId.AvaStatusChanged;
 * AvaEvent.SetStatus fires it only when the status changes.
 */
namespace KBN
{
	// Fired when the AVA event changes status.
	public class AvaStatusEventArgs : GameFramework.GameEventArgs
	{
		private AvaEvent.AvaStatus status;

		public AvaStatusEventArgs(AvaEvent.AvaStatus status)
		{
			this.status = status;
		}

		public override int Id
		{
			get { return EventId.AvaStatusChanged; }
		}

		public AvaEvent.AvaStatus Status
		{
			get { return status; }
		}
	}
}
