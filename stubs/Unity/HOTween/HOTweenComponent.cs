// Stand-in for Holoville.HOTween.HOTweenComponent (HOTween plug-in): the hidden behaviour that steps all tweens each frame.
using UnityEngine;

namespace Holoville.HOTween
{
	public class HOTweenComponent : MonoBehaviour
	{
		void Update()
		{
			HOTween.Update(Time.deltaTime);
		}
	}
}
