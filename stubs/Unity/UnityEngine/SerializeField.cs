// Stand-in for UnityEngine.SerializeField (Unity engine): a non-public field Unity serializes
// (EngineHost fills and copies such fields like public ones).
using System;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute
	{
	}
}
