// Stand-in for Holoville.HOTween.Plugins.Core.ABSTweenPlugin (HOTween plug-in): how one property of the target
// moves from its start value to its end value as the tween's eased time goes from 0 to 1.
using System;
using System.Reflection;

namespace Holoville.HOTween.Plugins.Core
{
	public abstract class ABSTweenPlugin
	{
		protected object endValue;
		protected bool isRelative;
		internal string propertyName;
		internal object target;
		PropertyInfo property;
		FieldInfo fieldInfo;

		protected ABSTweenPlugin(object endValue, bool isRelative)
		{
			this.endValue = endValue;
			this.isRelative = isRelative;
		}

		// Binds the plug-in to the target's property or field (any access level) and takes its start value.
		internal void Init(object target, string propertyName)
		{
			this.target = target;
			this.propertyName = propertyName;
			BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
			for (Type t = target.GetType(); t != null && property == null && fieldInfo == null; t = t.BaseType)
			{
				property = t.GetProperty(propertyName, flags | BindingFlags.DeclaredOnly);
				if (property == null)
				{
					fieldInfo = t.GetField(propertyName, flags | BindingFlags.DeclaredOnly);
				}
			}
			if (property == null && fieldInfo == null)
			{
				throw new ArgumentException("HOTween: " + target.GetType().Name + " has no property or field " + propertyName);
			}
			Startup(GetValue());
		}

		protected Type ValueType
		{
			get { return property != null ? property.PropertyType : fieldInfo.FieldType; }
		}

		protected object GetValue()
		{
			return property != null ? property.GetValue(target, null) : fieldInfo.GetValue(target);
		}

		protected void SetValue(object value)
		{
			if (property != null)
			{
				property.SetValue(target, value, null);
			}
			else
			{
				fieldInfo.SetValue(target, value);
			}
		}

		protected abstract void Startup(object startValue);

		// Sets the property for eased time t (0 = start, 1 = end) given by the tween's ease.
		internal abstract void Apply(float easedTime, float linearTime);
	}
}
