// Stand-in for Holoville.HOTween.TweenParms (HOTween plug-in): the chained settings of a tween
// (properties to tween, loops, ease, auto-kill, completion callback).
using System.Collections.Generic;
using Holoville.HOTween.Core;
using Holoville.HOTween.Plugins;
using Holoville.HOTween.Plugins.Core;

namespace Holoville.HOTween
{
	public class TweenParms
	{
		internal List<ABSTweenPlugin> plugins = new List<ABSTweenPlugin>();
		internal List<string> propertyNames = new List<string>();
		internal int loops = 1;
		internal LoopType loopType = LoopType.Restart;
		internal EaseType easeType = EaseType.EaseOutQuad;
		internal float easeAmplitude;
		internal float easePeriod;
		internal bool autoKill = true;
		internal TweenDelegate.TweenCallback onComplete;

		public TweenParms Prop(string propertyName, ABSTweenPlugin plugin)
		{
			propertyNames.Add(propertyName);
			plugins.Add(plugin);
			return this;
		}

		// A plain end value: the property moves from its value at the start to this one.
		public TweenParms Prop(string propertyName, object endValue)
		{
			return Prop(propertyName, new PlugNumber(endValue, false));
		}

		// Loops: how many times the tween plays (-1: for ever).
		public TweenParms Loops(int loops)
		{
			this.loops = loops;
			return this;
		}

		public TweenParms Loops(int loops, LoopType loopType)
		{
			this.loops = loops;
			this.loopType = loopType;
			return this;
		}

		public TweenParms Ease(EaseType easeType)
		{
			this.easeType = easeType;
			easeAmplitude = 0f;
			easePeriod = 0f;
			return this;
		}

		public TweenParms Ease(EaseType easeType, float amplitude, float period)
		{
			this.easeType = easeType;
			easeAmplitude = amplitude;
			easePeriod = period;
			return this;
		}

		public TweenParms AutoKill(bool active)
		{
			autoKill = active;
			return this;
		}

		public TweenParms OnComplete(TweenDelegate.TweenCallback function)
		{
			onComplete = function;
			return this;
		}
	}
}
