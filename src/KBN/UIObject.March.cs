using System;
using UnityEngine;

namespace KBN
{
	// The hook of UIObject that names the march boost widget's own type. A part of its own so that
	// UIObject joins the build before it: this file joins with src/US/MarchBoostComplex.cs.
	public partial class UIObject
	{
		// A march boost widget is told which boost it offers.
		public virtual void SetBoostType(global::MarchBoostComplex.BOOST_TYPE _boostType)
		{
		}
	}
}
