using UnityEngine;

namespace KBN
{
	// One turn of a circle as a relative curve that starts and ends at 0: Sine is sin(2 pi t),
	// Cosine 1 - cos(2 pi t); a point moved by both (times a radius) goes round once.
	public class WaveCurveGenerator : IAnimationCurveGenerator
	{
		public enum Shape
		{
			Sine,
			Cosine
		}

		private const int STEPS = 16;
		private Shape shape;
		private float duration;

		public WaveCurveGenerator(Shape shape, float duration)
		{
			this.shape = shape;
			this.duration = duration;
		}

		public AnimationCurveInfo Generate()
		{
			Keyframe[] keys = new Keyframe[STEPS + 1];
			for (int i = 0; i <= STEPS; i++)
			{
				float t = (float)i / STEPS;
				float a = 2f * Mathf.PI * t;
				float value = shape == Shape.Sine ? Mathf.Sin(a) : 1f - Mathf.Cos(a);
				float slope = 2f * Mathf.PI * (shape == Shape.Sine ? Mathf.Cos(a) : Mathf.Sin(a));
				keys[i] = new Keyframe(t, value, slope, slope);
			}
			AnimationCurveInfo info = new AnimationCurveInfo();
			info.curve = new AnimationCurve(keys);
			info.duration = duration;
			return info;
		}
	}
}
