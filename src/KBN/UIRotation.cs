/*
 * Update advances angle by elapsed time each frame, and Draw rotates the GUI matrix about the
 * rect's centre, draws the image, then restores the matrix.
 */
using System;
using UnityEngine;

namespace KBN
{
	// A picture that keeps turning around its centre (the busy / building-in-progress wheel).
	public class UIRotation : UIObject
	{
		public Texture2D image;
		public float degreesPerSecond = 180;

		[NonSerialized]
		public float angle;

		public override void Update()
		{
			base.Update();
			// The % 360 keeps angle below 360: at 180 degrees a second and 0.5 s, 350 becomes 440
			// % 360 = 80.
			angle = (angle + degreesPerSecond * Time.deltaTime) % 360;
		}

		public override int Draw()
		{
			if (!visible || image == null)
			{
				return 0;
			}
			Matrix4x4 saved = GUI.matrix;
			GUIUtility.RotateAroundPivot(angle, new Vector2(rect.x + rect.width / 2, rect.y + rect.height / 2));
			GUI.DrawTexture(rect, image);
			GUI.matrix = saved;
			return 0;
		}
	}
}
