/*
 * A spinning label. While the label is visible, Update adds degreesPerSecond times the frame time
 * to the angle, and Draw rotates the GUI matrix around the rect's centre, draws, then restores the
 * matrix.
 */
using System;
using UnityEngine;

namespace KBN
{
	// The waiting sign: the loading image turning in its rect while visible.
	[Serializable]
	public class LoadingLabel : Label
	{
		public float degreesPerSecond = 360.0f;

		protected float angle;

		public override void Init()
		{
			base.Init();
			if (mystyle.normal.background == null)
			{
				setBackground("loading", TextureType.DECORATION);
			}
		}

		public override void Update()
		{
			if (!visible)
			{
				return;
			}
			angle = (angle + degreesPerSecond * Time.deltaTime) % 360.0f;
		}

		public override int Draw()
		{
			if (!visible)
			{
				return -1;
			}
			Matrix4x4 old = GUI.matrix;
			GUIUtility.RotateAroundPivot(angle, rect.center);
			int ret = base.Draw();
			// Restoring the matrix keeps the rotation from affecting anything drawn later.
			GUI.matrix = old;
			return ret;
		}
	}
}
