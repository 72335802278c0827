namespace KBN
{
	// The hooks that the offer widgets override: an offer item hands out its chest detail view
	// (an offer item's subclass returns its own view type), a detail view is given the offer.
	// A plain widget has no chest detail view and shows no offer.
	public partial class UIObject
	{
		/// <summary>
		/// A plain widget returns null here; only an offer item hands out a chest detail view.
		/// </summary>
		public virtual UIObject GetChestDetailView()
		{
			return null;
		}

		public virtual void Init(PaymentOfferData data)
		{
		}

		// The payment menu's offer notice is given the offer it shows.
		public virtual void Init(Payment.Notice notice)
		{
		}
	}
}
