// Stand-in for the HOTween plug-ins (PlugFloat, PlugInt, ...) that TweenParms.Prop(name, endValue) picks for a number property.
using System;
using Holoville.HOTween.Plugins.Core;

namespace Holoville.HOTween.Plugins
{
	internal class PlugNumber : ABSTweenPlugin
	{
		double startValue;
		double changeValue;

		public PlugNumber(object endValue, bool isRelative) : base(endValue, isRelative)
		{
		}

		protected override void Startup(object start)
		{
			startValue = Convert.ToDouble(start);
			double end = Convert.ToDouble(endValue);
			changeValue = isRelative ? end : end - startValue;
		}

		internal override void Apply(float easedTime, float linearTime)
		{
			double value = startValue + changeValue * easedTime;
			Type type = ValueType;
			if (type == typeof(int) || type == typeof(long) || type == typeof(short))
			{
				value = Math.Round(value);
			}
			SetValue(Convert.ChangeType(value, type));
		}
	}
}
