namespace KBN
{
	// Makes the curve and duration of an animation that a screen describes with a text parameter.
	public interface IAnimationCurveGenerator
	{
		AnimationCurveInfo Generate();
	}
}
