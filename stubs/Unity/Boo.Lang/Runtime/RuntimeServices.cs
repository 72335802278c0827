// Stand-in for Boo.Lang.Runtime.RuntimeServices (Boo runtime, used by UnityScript): the late-bound helpers the
// UnityScript compiler emits for untyped values: conversions (Coerce, Unbox*), truth (ToBool), equality and '+'.
using System;
using System.Collections;
using System.Globalization;
using System.Reflection;

namespace Boo.Lang.Runtime
{
	public class RuntimeServices
	{
		// Converts a value to the given type the way an assignment to a typed variable does in UnityScript:
		// the value itself when it already is one, else a numeric, string, callable, array or operator conversion.
		public static object Coerce(object value, Type toType)
		{
			if (value == null || toType == null)
			{
				return value;
			}
			if (toType.IsInstanceOfType(value))
			{
				return value;
			}
			if (toType == typeof(string))
			{
				IConvertible convertible = value as IConvertible;
				if (convertible != null)
				{
					return convertible.ToString(CultureInfo.InvariantCulture);
				}
			}
			if (toType == typeof(ICallable))
			{
				Delegate del = value as Delegate;
				if (del != null)
				{
					return new DelegateCallable(del);
				}
			}
			if (toType.IsArray && value is IEnumerable && !(value is string))
			{
				Type elementType = toType.GetElementType();
				ArrayList items = new ArrayList();
				foreach (object item in (IEnumerable)value)
				{
					items.Add(Coerce(item, elementType));
				}
				System.Array result = System.Array.CreateInstance(elementType, items.Count);
				items.CopyTo(result);
				return result;
			}
			MethodInfo conversion = FindConversionOperator(value.GetType(), toType);
			if (conversion != null)
			{
				return conversion.Invoke(null, new object[] { value });
			}
			if (IsNumeric(toType))
			{
				value = Convertible(value);
				Type target = toType.IsEnum ? Enum.GetUnderlyingType(toType) : toType;
				object number = Convert.ChangeType(value, target, CultureInfo.InvariantCulture);
				return toType.IsEnum ? Enum.ToObject(toType, number) : number;
			}
			if (toType == typeof(bool))
			{
				return ToBool(value);
			}
			return value;
		}

		// UnityScript equality on untyped values: numbers by value whatever their types, arrays element by
		// element, a destroyed engine object equal to null (through its Equals), values whose types declare
		// an == operator for them by that operator, else Equals.
		public static bool EqualityOperator(object lhs, object rhs)
		{
			if (lhs == rhs)
			{
				return true;
			}
			if (lhs == null)
			{
				return rhs.Equals(lhs);
			}
			if (rhs == null)
			{
				return lhs.Equals(rhs);
			}
			TypeCode lhsCode = NumericCode(lhs);
			TypeCode rhsCode = NumericCode(rhs);
			if (lhsCode != TypeCode.Empty && rhsCode != TypeCode.Empty)
			{
				if (IsFloating(lhsCode) || IsFloating(rhsCode))
				{
					return Convert.ToDouble(lhs, CultureInfo.InvariantCulture) == Convert.ToDouble(rhs, CultureInfo.InvariantCulture);
				}
				if (lhsCode == TypeCode.UInt64 || rhsCode == TypeCode.UInt64)
				{
					return Convert.ToDecimal(lhs, CultureInfo.InvariantCulture) == Convert.ToDecimal(rhs, CultureInfo.InvariantCulture);
				}
				return Convert.ToInt64(lhs, CultureInfo.InvariantCulture) == Convert.ToInt64(rhs, CultureInfo.InvariantCulture);
			}
			System.Array lhsArray = lhs as System.Array;
			System.Array rhsArray = rhs as System.Array;
			if (lhsArray != null && rhsArray != null)
			{
				return ArrayEquality(lhsArray, rhsArray);
			}
			MethodInfo equality = FindEqualityOperator(lhs, rhs);
			if (equality != null)
			{
				return (bool)equality.Invoke(null, new object[] { lhs, rhs });
			}
			return lhs.Equals(rhs);
		}

		public static bool op_Equality(System.Array lhs, System.Array rhs)
		{
			if (lhs == rhs)
			{
				return true;
			}
			if (lhs == null || rhs == null)
			{
				return false;
			}
			return ArrayEquality(lhs, rhs);
		}

		// UnityScript truth: null, false, 0, "" and a destroyed engine object are false.
		public static bool ToBool(object value)
		{
			if (value == null)
			{
				return false;
			}
			if (value is bool)
			{
				return (bool)value;
			}
			string text = value as string;
			if (text != null)
			{
				return text.Length > 0;
			}
			TypeCode code = NumericCode(value);
			if (code != TypeCode.Empty)
			{
				if (IsFloating(code))
				{
					return Convert.ToDouble(value, CultureInfo.InvariantCulture) != 0.0;
				}
				return Convert.ToDecimal(value, CultureInfo.InvariantCulture) != 0m;
			}
			MethodInfo conversion = FindConversionOperator(value.GetType(), typeof(bool));
			if (conversion != null)
			{
				return (bool)conversion.Invoke(null, new object[] { value });
			}
			return true;
		}

		public static bool UnboxBoolean(object value)
		{
			if (value is bool)
			{
				return (bool)value;
			}
			if (value == null)
			{
				return false;
			}
			return Convert.ToBoolean(Convertible(value), CultureInfo.InvariantCulture);
		}

		public static int UnboxInt32(object value)
		{
			if (value is int)
			{
				return (int)value;
			}
			return Convert.ToInt32(Convertible(value), CultureInfo.InvariantCulture);
		}

		public static long UnboxInt64(object value)
		{
			if (value is long)
			{
				return (long)value;
			}
			return Convert.ToInt64(Convertible(value), CultureInfo.InvariantCulture);
		}

		public static float UnboxSingle(object value)
		{
			if (value is float)
			{
				return (float)value;
			}
			return Convert.ToSingle(Convertible(value), CultureInfo.InvariantCulture);
		}

		public static string op_Addition(string lhs, string rhs)
		{
			return string.Concat(lhs, rhs);
		}

		public static string op_Addition(string lhs, object rhs)
		{
			return string.Concat(lhs, rhs);
		}

		public static string op_Addition(object lhs, string rhs)
		{
			return string.Concat(lhs, rhs);
		}

		// The value itself when it is a primitive or string; else its conversion to a number or string where its
		// type declares one (e.g. a JSON node that converts to its text).
		static object Convertible(object value)
		{
			if (value == null || value is IConvertible)
			{
				return value;
			}
			Type[] targets = new Type[] { typeof(long), typeof(double), typeof(string) };
			for (int i = 0; i < targets.Length; i++)
			{
				MethodInfo conversion = FindConversionOperator(value.GetType(), targets[i]);
				if (conversion != null)
				{
					return conversion.Invoke(null, new object[] { value });
				}
			}
			return value;
		}

		static bool ArrayEquality(System.Array lhs, System.Array rhs)
		{
			if (lhs.Length != rhs.Length)
			{
				return false;
			}
			for (int i = 0; i < lhs.Length; i++)
			{
				if (!EqualityOperator(lhs.GetValue(i), rhs.GetValue(i)))
				{
					return false;
				}
			}
			return true;
		}

		static TypeCode NumericCode(object value)
		{
			if (value is Enum)
			{
				return TypeCode.Empty;
			}
			TypeCode code = Type.GetTypeCode(value.GetType());
			switch (code)
			{
				case TypeCode.Byte:
				case TypeCode.SByte:
				case TypeCode.Int16:
				case TypeCode.UInt16:
				case TypeCode.Int32:
				case TypeCode.UInt32:
				case TypeCode.Int64:
				case TypeCode.UInt64:
				case TypeCode.Single:
				case TypeCode.Double:
				case TypeCode.Decimal:
					return code;
			}
			return TypeCode.Empty;
		}

		static bool IsFloating(TypeCode code)
		{
			return code == TypeCode.Single || code == TypeCode.Double || code == TypeCode.Decimal;
		}

		static bool IsNumeric(Type type)
		{
			if (type.IsEnum)
			{
				return true;
			}
			switch (Type.GetTypeCode(type))
			{
				case TypeCode.Byte:
				case TypeCode.SByte:
				case TypeCode.Int16:
				case TypeCode.UInt16:
				case TypeCode.Int32:
				case TypeCode.UInt32:
				case TypeCode.Int64:
				case TypeCode.UInt64:
				case TypeCode.Single:
				case TypeCode.Double:
				case TypeCode.Decimal:
				case TypeCode.Char:
					return true;
			}
			return false;
		}

		// The == operator declared on either operand's type (or their bases) that takes both operands; one
		// declared for exactly their types first.
		static MethodInfo FindEqualityOperator(object lhs, object rhs)
		{
			MethodInfo found = null;
			Type[] holders = new Type[] { lhs.GetType(), rhs.GetType() };
			for (int h = 0; h < holders.Length; h++)
			{
				for (Type t = holders[h]; t != null && t != typeof(object); t = t.BaseType)
				{
					MethodInfo[] methods = t.GetMethods(BindingFlags.Public | BindingFlags.Static | BindingFlags.DeclaredOnly);
					for (int i = 0; i < methods.Length; i++)
					{
						MethodInfo m = methods[i];
						if (m.Name != "op_Equality" || m.ReturnType != typeof(bool))
						{
							continue;
						}
						ParameterInfo[] ps = m.GetParameters();
						if (ps.Length != 2 || !ps[0].ParameterType.IsInstanceOfType(lhs) || !ps[1].ParameterType.IsInstanceOfType(rhs))
						{
							continue;
						}
						if (ps[0].ParameterType == lhs.GetType() && ps[1].ParameterType == rhs.GetType())
						{
							return m;
						}
						if (found == null)
						{
							found = m;
						}
					}
				}
			}
			return found;
		}

		// An op_Implicit or op_Explicit declared on either type (or their bases) from the value's type to the target.
		static MethodInfo FindConversionOperator(Type from, Type to)
		{
			MethodInfo found = FindConversionOperatorOn(from, from, to);
			if (found == null)
			{
				found = FindConversionOperatorOn(to, from, to);
			}
			return found;
		}

		static MethodInfo FindConversionOperatorOn(Type holder, Type from, Type to)
		{
			for (Type t = holder; t != null; t = t.BaseType)
			{
				MethodInfo[] methods = t.GetMethods(BindingFlags.Public | BindingFlags.Static | BindingFlags.DeclaredOnly);
				for (int i = 0; i < methods.Length; i++)
				{
					MethodInfo m = methods[i];
					if (m.Name != "op_Implicit" && m.Name != "op_Explicit")
					{
						continue;
					}
					ParameterInfo[] ps = m.GetParameters();
					if (ps.Length == 1 && ps[0].ParameterType.IsAssignableFrom(from) && to.IsAssignableFrom(m.ReturnType))
					{
						return m;
					}
				}
			}
			return null;
		}
	}
}
