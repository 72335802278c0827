// Stand-in for Holoville.HOTween.EaseType (HOTween plug-in): the easing curves a tween can follow.
namespace Holoville.HOTween
{
	/// <summary>
	/// Holds three curves only; HOTween's own EaseType has many more.
	/// </summary>
	public enum EaseType
	{
		Linear,
		EaseOutQuad,
		EaseOutElastic
	}
}
