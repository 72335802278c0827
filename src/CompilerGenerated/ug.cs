namespace CompilerGenerated
{
	// The UnityScript compiler's callable type of a function without arguments and result: a
	// delegate, so it goes where a delegate is expected (Button.OnClick, a MulticastDelegate).
	public delegate void ug();
}
