namespace CompilerGenerated
{
	// Callable type from the UnityScript compiler: the answer of an instant-finish purchase.
	public delegate void uf(int directBuyFlag, int curPrice, KBN.Payment.PaymentElement paymentData);
}
