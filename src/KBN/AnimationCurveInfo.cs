using UnityEngine;

namespace KBN
{
	// A curve for a tween (0..1 over the tween's time) and how long the tween takes.
	public class AnimationCurveInfo
	{
		public AnimationCurve curve;
		public float duration;
	}
}
