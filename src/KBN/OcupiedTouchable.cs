using System;
using UnityEngine;

namespace KBN
{
	// An invisible touch area: while drawn it holds its rect for GestureManager, so touches there
	// reach it (and not what lies below it).
	[Serializable]
	public class OcupiedTouchable : UIObject, ITouchable
	{
		// What the area stands for, for the receiver of its touches.
		public new object tag;

		public void SetName(string name)
		{
			m_touchName = name;
		}

		public void SetZOrder(int z)
		{
			m_zOrder = z;
		}

		public override int Draw()
		{
			if (!visible)
			{
				return -1;
			}
			NeedScreenRect = true;
			prot_calcScreenRect();
			prot_activateTouch();
			return 0;
		}
	}
}
