using System;
using UnityEngine;

namespace KBN
{
	// The hooks of Menu that name types of other parts of the game (its screens' own types, or
	// types other parts still write). They are a part of their own so that Menu.cs joins the
	// build before those: this file joins with the screens that override these hooks.
	public partial class Menu
	{
		public virtual void SetMenuState(global::PveResultMenu.MENU_STATE _state)
		{
		}
	}
}
