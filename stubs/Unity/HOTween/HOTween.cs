// Stand-in for Holoville.HOTween.HOTween (HOTween plug-in): creates tweens and steps them every frame through a
// hidden engine object, as the plug-in does, by the engine's Time.deltaTime.
using System.Collections.Generic;
using UnityEngine;

namespace Holoville.HOTween
{
	public class HOTween
	{
		static List<Tweener> tweens = new List<Tweener>();
		static HOTweenComponent updater;

		public static Tweener To(object target, float duration, TweenParms parms)
		{
			Tweener tweener = new Tweener(target, duration, parms);
			tweens.Add(tweener);
			EnsureUpdater();
			return tweener;
		}

		internal static void Remove(Tweener tweener)
		{
			tweens.Remove(tweener);
		}

		internal static void Update(float deltaTime)
		{
			Tweener[] running = tweens.ToArray();
			for (int i = 0; i < running.Length; i++)
			{
				if (running[i].Update(deltaTime))
				{
					tweens.Remove(running[i]);
				}
			}
		}

		static void EnsureUpdater()
		{
			if (updater != null)
			{
				return;
			}
			GameObject go = new GameObject("HOTween");
			Object.DontDestroyOnLoad(go);
			updater = go.AddComponent<HOTweenComponent>();
		}
	}
}
