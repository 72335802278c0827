// Stand-in for Boo.Lang.ICallable (Boo runtime, used by UnityScript): a late-bound function object.
namespace Boo.Lang
{
	public interface ICallable
	{
		object Call(object[] args);
	}
}
