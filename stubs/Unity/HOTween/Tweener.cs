// Stand-in for Holoville.HOTween.Tweener (HOTween plug-in): one running tween. HOTween steps it each frame;
// when its time is up it sets the end values and calls its completion callback.
using System;
using System.Collections.Generic;
using Holoville.HOTween.Core;
using Holoville.HOTween.Plugins.Core;

namespace Holoville.HOTween
{
	public class Tweener
	{
		object target;
		float duration;
		TweenParms parms;
		float elapsed;
		int completedLoops;
		bool complete;
		bool destroyed;

		internal Tweener(object target, float duration, TweenParms parms)
		{
			this.target = target;
			this.duration = duration;
			this.parms = parms;
			for (int i = 0; i < parms.plugins.Count; i++)
			{
				parms.plugins[i].Init(target, parms.propertyNames[i]);
			}
		}

		// Stops the tween where it is; it is no longer stepped.
		public void Kill()
		{
			destroyed = true;
			HOTween.Remove(this);
		}

		// Advances the tween; returns true when it is done and should leave HOTween's list.
		internal bool Update(float deltaTime)
		{
			if (destroyed)
			{
				return true;
			}
			if (complete)
			{
				return parms.autoKill;
			}
			elapsed += deltaTime;
			while (duration > 0f && elapsed >= duration && (parms.loops < 0 || completedLoops < parms.loops - 1))
			{
				elapsed -= duration;
				completedLoops++;
			}
			bool finished = parms.loops >= 0 && (duration <= 0f || (completedLoops >= parms.loops - 1 && elapsed >= duration));
			float linear = finished ? 1f : elapsed / duration;
			int loopIndex = completedLoops;
			if (parms.loopType == LoopType.Yoyo && loopIndex % 2 == 1)
			{
				linear = 1f - linear;
			}
			float eased = Ease(linear);
			for (int i = 0; i < parms.plugins.Count; i++)
			{
				parms.plugins[i].Apply(eased, linear);
			}
			if (finished)
			{
				complete = true;
				if (parms.onComplete != null)
				{
					parms.onComplete();
				}
				if (parms.autoKill)
				{
					destroyed = true;
				}
				return parms.autoKill;
			}
			return false;
		}

		float Ease(float t)
		{
			switch (parms.easeType)
			{
				case EaseType.Linear:
					return t;
				case EaseType.EaseOutElastic:
					return EaseOutElastic(t, parms.easeAmplitude, parms.easePeriod);
				// Any ease but Linear and EaseOutElastic falls back to EaseOutQuad in this stub,
				// unlike HOTween, which gives each ease type its own curve.
				default:
					return -t * (t - 2f);
			}
		}

		// Robert Penner's elastic ease-out on 0..1, with the given overshoot amplitude and period (0: defaults).
		static float EaseOutElastic(float t, float amplitude, float period)
		{
			if (t <= 0f)
			{
				return 0f;
			}
			if (t >= 1f)
			{
				return 1f;
			}
			if (period == 0f)
			{
				period = 0.3f;
			}
			float s;
			if (amplitude == 0f || amplitude < 1f)
			{
				amplitude = 1f;
				s = period / 4f;
			}
			else
			{
				s = period / (2f * (float)Math.PI) * (float)Math.Asin(1f / amplitude);
			}
			return amplitude * (float)Math.Pow(2, -10 * t) * (float)Math.Sin((t - s) * (2 * Math.PI) / period) + 1f;
		}
	}
}
