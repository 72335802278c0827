using System;
using UnityEngine;

namespace KBN
{
	// The hooks of PopMenu that name types of other parts of the game (its screens' own types, or
	// types other parts still write). They are a part of their own so that PopMenu.cs joins the
	// build before those: this file joins with the screens that override these hooks.
	public partial class PopMenu
	{
		public virtual void handleItemClick(LeaderBoardItemInfo itemData)
		{
		}

		public virtual void handleReceiveClick(LeaderBoardItemInfo itemData)
		{
		}
	}
}
