using System;
using UnityEngine;

namespace KBN
{
	// The hooks of FullClickItem that name types of other parts of the game (its screens' own types, or
	// types other parts still write). They are a part of their own so that FullClickItem.cs joins the
	// build before those: this file joins with the screens that override these hooks.
	public partial class FullClickItem
	{
		public virtual void setUpdateState(global::DialogItem.UpdateState param)
		{
		}

		public virtual global::DialogItem.UpdateState getUpdateState()
		{
			return default(global::DialogItem.UpdateState);
		}
	}
}
