// Stand-in for Boo.Lang.DuckTypedAttribute (Boo runtime, used by UnityScript): marks a member whose value is late-bound.
using System;

namespace Boo.Lang
{
	[AttributeUsage(AttributeTargets.All)]
	public class DuckTypedAttribute : Attribute
	{
	}
}
