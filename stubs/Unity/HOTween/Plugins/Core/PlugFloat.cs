// Stand-in for Holoville.HOTween.Plugins.Core.PlugFloat (HOTween plug-in): tweens a float property, eased by the
// tween's ease or by an AnimationCurve evaluated over the tween's time.
using System;
using UnityEngine;

namespace Holoville.HOTween.Plugins.Core
{
	public class PlugFloat : ABSTweenPlugin
	{
		AnimationCurve easeCurve;
		float startValue;
		float changeValue;

		public PlugFloat(float endValue, AnimationCurve easeCurve, bool isRelative) : base(endValue, isRelative)
		{
			this.easeCurve = easeCurve;
		}

		protected override void Startup(object start)
		{
			startValue = Convert.ToSingle(start);
			float end = Convert.ToSingle(endValue);
			changeValue = isRelative ? end : end - startValue;
		}

		internal override void Apply(float easedTime, float linearTime)
		{
			float t = easeCurve != null ? easeCurve.Evaluate(linearTime) : easedTime;
			float value = startValue + changeValue * t;
			if (ValueType == typeof(float))
			{
				SetValue(value);
			}
			else
			{
				SetValue(Convert.ChangeType(value, ValueType));
			}
		}
	}
}
