// Stand-in for Holoville.HOTween.Core.TweenDelegate (HOTween plug-in): the callback types of a tween.
namespace Holoville.HOTween.Core
{
	public class TweenDelegate
	{
		/// <summary>
		/// Declares TweenCallback only; HOTween also declares TweenCallbackWParms.
		/// </summary>
		public delegate void TweenCallback();
	}
}
