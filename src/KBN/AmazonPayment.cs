using System;

namespace KBN
{
	// Purchases through the Amazon store: the base of the global AmazonPayment, which does the
	// store's steps; the one instance is the one getInstance() creates.
	[Serializable]
	public abstract class AmazonPayment
	{
		public static AmazonPayment instance;

		public static AmazonPayment getInstance()
		{
			return instance;
		}

		// The packages the game server sells (payments.php answer, as JSON).
		public abstract void SetProductPackages(string JSONPackages);

		// Asks the store which of those packages it offers.
		public abstract void ItunesCheckPackages();

		public abstract void BuyAppProduct(string pid);

		public abstract void VerifyPayment(string userId, AmazonReceipt receipt);

		// Verifies again the purchases that were not verified when the game stopped.
		public abstract void recoverPayment();
	}
}
