using System;
using UnityEngine;

namespace KBN
{
	// The first page of the alliance menu for a player without an alliance: the join and create
	// choices that the alliance info tab (AllianceInfo1) adds to it, drawn in its rect.
	[Serializable]
	public class Info1_Main : ComposedUIObj
	{
		public override void Init()
		{
			base.Init();
			clearUIObject();
		}
	}
}
