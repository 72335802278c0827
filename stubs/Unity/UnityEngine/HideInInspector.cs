// Stand-in for UnityEngine.HideInInspector (Unity engine): editor-only marker; the field is
// still serialized.
using System;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute
	{
	}
}
