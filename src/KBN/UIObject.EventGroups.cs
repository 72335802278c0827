using System;
using UnityEngine;

namespace KBN
{
	// The hook of UIObject that names the event groups view's own type. A part of its own so that
	// UIObject joins the build before it: this file joins with
	// src/Scripts/EventPlayerGroups/EventPlayerGroupView.cs.
	public partial class UIObject
	{
		// An event group's view is given its layout, the group and whether the player is in it.
		public virtual void Init(global::EventPlayerGroupView.GroupViewLayoutConfig layoutConfig, EventCenterGroupBasicInfo data, int groupIndex, bool userInGroup)
		{
		}
	}
}
