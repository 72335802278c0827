namespace CompilerGenerated
{
	// Callable type from the UnityScript compiler: a function without arguments that returns a value.
	public delegate object ux();
}
