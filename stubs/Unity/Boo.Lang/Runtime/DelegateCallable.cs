// Stand-in for the Boo runtime's adaptor that lets a delegate be called as a Boo.Lang.ICallable (RuntimeServices.Coerce).
using System;
using System.Reflection;

namespace Boo.Lang.Runtime
{
	public class DelegateCallable : ICallable
	{
		Delegate target;

		public DelegateCallable(Delegate target)
		{
			this.target = target;
		}

		public object Call(object[] args)
		{
			ParameterInfo[] ps = target.Method.GetParameters();
			object[] callArgs = new object[ps.Length];
			for (int i = 0; i < ps.Length; i++)
			{
				object arg = (args != null && i < args.Length) ? args[i] : null;
				callArgs[i] = RuntimeServices.Coerce(arg, ps[i].ParameterType);
			}
			return target.DynamicInvoke(callArgs);
		}
	}
}
