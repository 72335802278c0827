// Stand-in for UnityScript.Lang.UnityBuiltins (UnityScript runtime): parseInt/parseFloat with JavaScript semantics.
using System;
using System.Globalization;

namespace UnityScript.Lang
{
	public class UnityBuiltins
	{
		public static int parseInt(float value)
		{
			return (int)value;
		}

		public static int parseInt(double value)
		{
			return (int)value;
		}

		public static int parseInt(int value)
		{
			return value;
		}

		// The leading integer of the text (after white space and a sign); 0 when there is none.
		public static int parseInt(string value)
		{
			// UnityScript's parseInt throws a FormatException on text that is not wholly a number,
			// where this stub returns its leading part or 0.
			if (value == null)
			{
				return 0;
			}
			string s = value.Trim();
			int end = 0;
			if (end < s.Length && (s[end] == '-' || s[end] == '+'))
			{
				end++;
			}
			while (end < s.Length && char.IsDigit(s[end]))
			{
				end++;
			}
			int result;
			if (int.TryParse(s.Substring(0, end), NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out result))
			{
				return result;
			}
			return 0;
		}

		public static float parseFloat(float value)
		{
			return value;
		}

		public static float parseFloat(double value)
		{
			return (float)value;
		}

		public static float parseFloat(int value)
		{
			return value;
		}

		// The leading number of the text (sign, digits, fraction, exponent); NaN when there is none.
		public static float parseFloat(string value)
		{
			// UnityScript's parseFloat also throws on such text, where this stub gives NaN.
			if (value == null)
			{
				return float.NaN;
			}
			string s = value.Trim();
			int end = 0;
			if (end < s.Length && (s[end] == '-' || s[end] == '+'))
			{
				end++;
			}
			while (end < s.Length && char.IsDigit(s[end]))
			{
				end++;
			}
			if (end < s.Length && s[end] == '.')
			{
				end++;
				while (end < s.Length && char.IsDigit(s[end]))
				{
					end++;
				}
			}
			if (end < s.Length && (s[end] == 'e' || s[end] == 'E'))
			{
				int exp = end + 1;
				if (exp < s.Length && (s[exp] == '-' || s[exp] == '+'))
				{
					exp++;
				}
				if (exp < s.Length && char.IsDigit(s[exp]))
				{
					end = exp;
					while (end < s.Length && char.IsDigit(s[end]))
					{
						end++;
					}
				}
			}
			float result;
			if (float.TryParse(s.Substring(0, end), NumberStyles.Float, CultureInfo.InvariantCulture, out result))
			{
				return result;
			}
			return float.NaN;
		}
	}
}
