// Stand-in for Holoville.HOTween.LoopType (HOTween plug-in): how a looping tween starts its next loop.
namespace Holoville.HOTween
{
	public enum LoopType
	{
		Restart,
		Yoyo
	}
}
