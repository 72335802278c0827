using System;
using UnityEngine;

namespace KBN
{
	// The hooks of UIObject that name types of other parts of the game (its screens' own types).
	// They are a part of their own so that UIObject.cs joins the build before those: this file
	// joins with the screens that override these hooks (the daily login reward's claim bubble).
	public partial class UIObject
	{
		// A bubble widget is told the menu it shows over.
		public virtual void Init(global::DailyLoginRewardMenu parent)
		{
		}

		// A bubble widget opens at a point of its menu, pointing at it from above or below.
		public virtual void Show(int index, Vector2 arrowPos, global::ClaimBubble.ArrowDir arrowDir, global::ClaimBubble.ArrowAlign arrowAlign)
		{
		}
	}
}
