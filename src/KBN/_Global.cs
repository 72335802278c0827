/*
 * Converts loosely typed server values (HashObject leaves, boxed numbers and strings) into ints,
 * doubles, strings and booleans, returning 0, empty or false for null or unparsable input. The
 * collection helpers build on these conversions. GetObjectKeys orders a table's keys, and
 * GetObjectValues and GetItems read the values in that order. The number, time and date formatters
 * turn counts and second values into display text using the invariant culture. The screen helpers
 * scale OnGUI drawing from the 640x960 logic screen to the device, and the Multiply methods
 * compose further matrices onto whatever GUI.matrix already holds.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;

namespace KBN
{
	// Helpers the whole client shares: value conversion of server data, number and time formats,
	// the logic-screen (640x960) GUI matrix, logging.
	public class _Global
	{
		public const string ap = "a";
		public static string RELEASE_SERVER_ID = "release";
		/// <summary>
		/// A mutable flag read by IsLowEndProduct; it stays false unless other code sets it.
		/// </summary>
		public static bool LOWENDPRODUCT = false;
		public static int OpenWorldBossEventType = 0;

		/// <summary>
		/// Every logic-coordinate helper divides by these two values, and their ratio of 960/640 =
		/// 1.5 is the aspect that the IsTaller/IsShorter tests compare against.
		/// </summary>
		public const float LogicScreenWidth = 640f;
		public const float LogicScreenHeight = 960f;

		/// <summary>
		/// One generator for the whole process, shared by every GetRandNumber call.
		/// </summary>
		private static System.Random random = new System.Random();

		public static string getGameVersion()
		{
			return "20.5.4";
		}

		public static string getGameResourceVersion()
		{
			return "1";
		}

		// ---- logging ----

		public static void Log(object msg)
		{
			Debug.Log(msg);
		}

		public static void LogWarning(object msg)
		{
			Debug.LogWarning(msg);
		}

		// ---- value conversion of server data (HashObject leaves, strings, boxed numbers) ----

		private static object Raw(object v)
		{
			// Every converter starts here: a HashObject wrapper is replaced by its Value so that
			// the checks below see the boxed leaf, and anything else passes through unchanged.
			HashObject h = v as HashObject;
			if (h != null)
			{
				return h.Value;
			}
			return v;
		}

		/// <summary>
		/// Goes through INT64, so strings and doubles parse the same way; in C#'s default unchecked
		/// context the (int) cast keeps only the low 32 bits, so 4294967297 becomes 1.
		/// </summary>
		public static int INT32(object v)
		{
			return (int)INT64(v);
		}

		public static long INT64(object v)
		{
			v = Raw(v);
			// Null, including a HashObject whose Value is null, counts as 0.
			if (v == null)
			{
				return 0;
			}
			// Exact integer boxes are taken first so that no precision is lost by going through
			// double.
			if (v is long)
			{
				return (long)v;
			}
			if (v is int)
			{
				return (int)v;
			}
			if (v is bool)
			{
				return (bool)v ? 1 : 0;
			}
			// The cast cuts fractions toward zero: 3.9 gives 3 and -3.9 gives -3.
			if (v is double || v is float || v is decimal)
			{
				return (long)Convert.ToDouble(v, CultureInfo.InvariantCulture);
			}
			// Remaining convertible non-string types, such as short, byte or uint, go through
			// Convert; strings are kept out so they reach the trimmed, culture-independent parsing
			// below.
			if (v is IConvertible && !(v is string))
			{
				return Convert.ToInt64(v, CultureInfo.InvariantCulture);
			}
			// Text is tried first as a whole integer and then as an invariant float: "42" gives 42
			// and " 3.7 " gives 3, while "1,000" and "abc" fail both and give 0.
			string s = v.ToString().Trim();
			long l;
			if (long.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out l))
			{
				return l;
			}
			double d;
			if (double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out d))
			{
				return (long)d;
			}
			return 0;
		}

		/// <summary>
		/// Uses the same unwrapping and fallbacks as INT64 but keeps fractions; text that is not an
		/// invariant float, such as "1,5" or the empty string, gives 0.
		/// </summary>
		public static double DOULBE64(object v)
		{
			v = Raw(v);
			if (v == null)
			{
				return 0;
			}
			if (v is bool)
			{
				return (bool)v ? 1 : 0;
			}
			if (v is IConvertible && !(v is string))
			{
				return Convert.ToDouble(v, CultureInfo.InvariantCulture);
			}
			double d;
			if (double.TryParse(v.ToString().Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out d))
			{
				return d;
			}
			return 0;
		}

		public static float FLOAT(object v)
		{
			return (float)DOULBE64(v);
		}

		public static string GetString(object v)
		{
			v = Raw(v);
			// Null becomes the empty string, never null.
			if (v == null)
			{
				return string.Empty;
			}
			// bool.ToString would give "True"; this returns "true" or "false", the spelling that
			// GetBoolean accepts.
			if (v is bool)
			{
				return (bool)v ? "true" : "false";
			}
			// Numbers are written with the invariant culture, so 1.5 becomes "1.5" under every
			// device locale rather than "1,5".
			if (v is IFormattable)
			{
				return ((IFormattable)v).ToString(null, CultureInfo.InvariantCulture);
			}
			return v.ToString();
		}

		public static string ToString(object v)
		{
			return GetString(v);
		}

		public static string String(object v)
		{
			return GetString(v);
		}

		public static bool GetBoolean(object v)
		{
			v = Raw(v);
			if (v == null)
			{
				return false;
			}
			if (v is bool)
			{
				return (bool)v;
			}
			// Text is compared trimmed and lower-cased, so " TRUE " is true.
			string s = v.ToString().Trim().ToLower();
			if (s == "true")
			{
				return true;
			}
			if (s == "false" || s == string.Empty)
			{
				return false;
			}
			// Any other text falls back to its numeric value: "0" is false, "2" or "0.5" is true,
			// and words like "yes" parse to 0 and so are false.
			return DOULBE64(v) != 0;
		}

		public static bool ToBool(object v)
		{
			return GetBoolean(v);
		}

		public static int Bool2INT(bool b)
		{
			return b ? 1 : 0;
		}

		/// <summary>
		/// Passes exactly what an invariant float parse accepts: "1.5e3" and "-2" pass, while
		/// "1,000" and null do not.
		/// </summary>
		public static bool IsNumber(string s)
		{
			if (string.IsNullOrEmpty(s))
			{
				return false;
			}
			double d;
			return double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out d);
		}

		/// <summary>
		/// Keeps ASCII digits only and drops the sign, separators and decimal point: "-1,234.5"
		/// becomes "12345".
		/// </summary>
		public static string FilterStringToNumberStr(string s)
		{
			if (s == null)
			{
				return string.Empty;
			}
			StringBuilder sb = new StringBuilder();
			foreach (char c in s)
			{
				if (c >= '0' && c <= '9')
				{
					sb.Append(c);
				}
			}
			return sb.ToString();
		}

		/// <summary>
		/// Rounds toward positive infinity: 2.1 gives 3 and -2.9 gives -2.
		/// </summary>
		public static int CeilToInt(double v)
		{
			return (int)Math.Ceiling(v);
		}

		/// <summary>
		/// The upper bound is exclusive, as in System.Random.Next, so (1, 4) yields 1, 2 or 3; when
		/// max is not above min the result is min itself.
		/// </summary>
		public static int GetRandNumber(int min, int max)
		{
			if (max <= min)
			{
				return min;
			}
			return random.Next(min, max);
		}

		// A time (seconds) from the server.
		public static long parseTime(object v)
		{
			// Fractional seconds are truncated; text and HashObject leaves parse as in DOULBE64.
			return (long)DOULBE64(v);
		}

		// ---- collections ----

		// Keys of a HashObject table, in the order "a0".."aN" when the table is an array; of a plain
		// Hashtable of string keys, in the order the game's engine enumerated it.
		public static string[] GetObjectKeys(object obj)
		{
			// Input that is not a table (null, a HashObject leaf, or anything that is not a
			// Hashtable) yields an empty array rather than null.
			Hashtable table = TableOf(obj);
			if (table == null)
			{
				return new string[0];
			}
			List<string> keys = new List<string>();
			// Only a plain Hashtable can use the hash-slot order, and only if every key is a
			// string; otherwise the keys' text is sorted with CompareKeys, as for a HashObject.
			bool strings = !(obj is HashObject);
			foreach (object k in table.Keys)
			{
				keys.Add(k.ToString());
				strings = strings && k is string;
			}
			if (strings)
			{
				return MonoOrder(keys);
			}
			keys.Sort(CompareKeys);
			return keys.ToArray();
		}

		/// <summary>
		/// Table sizes in ascending order; MonoOrder takes the first size whose three-quarter load
		/// covers the key count, so 3 keys fit in 11 slots (load 8) and 9 keys need 19 (load 14).
		/// </summary>
		private static readonly int[] MonoPrimes = { 11, 19, 37, 73, 109, 163, 251, 367, 557, 823, 1237, 1861, 2777, 4177, 6247, 9371, 14057, 21089, 31627, 47431, 71143, 106721, 160073, 240101, 360163, 540217, 810343, 1215497 };

		// The order the game's engine (Unity's Mono) enumerated a Hashtable in, which the game's rows read
		// (a Cities stats row {name, des, index}: index, des, name): Mono's string hash, a table of the
		// first prime of its list with room for the keys at 3/4 full, its probing, its slots walked
		// upward. Where keys collide the insertion order (lost in .NET's table) decides: the keys go in
		// in descending ordinal order, as the game's rows put "name" (slot 7) before "index".
		private static string[] MonoOrder(List<string> keys)
		{
			// As a result, "name", "index" and "des" are placed in that order.
			keys.Sort(string.CompareOrdinal);
			keys.Reverse();
			int p = 0;
			while (keys.Count > (int)(MonoPrimes[p] * 0.75f))
			{
				p++;
			}
			string[] slots = new string[MonoPrimes[p]];
			for (int i = 0; i < keys.Count; i++)
			{
				MonoPlace(slots, keys[i]);
			}
			keys.Clear();
			foreach (string s in slots)
			{
				if (s != null)
				{
					keys.Add(s);
				}
			}
			return keys.ToArray();
		}

		private static void MonoPlace(string[] slots, string key)
		{
			// The string hash h = h*31 + char runs over the key and is left to wrap on overflow;
			// "a" hashes to 97.
			int h = 0;
			foreach (char c in key)
			{
				h = unchecked(h * 31 + c);
			}
			uint size = (uint)slots.Length;
			// The sign bit is cleared before the hash becomes the first slot; with 11 slots, "a"
			// starts at 97 % 11 = 9.
			uint spot = (uint)(h & 0x7fffffff);
			// The step lies in 1..size-1 and the size is prime, so stepping cycles through every
			// slot; for "a" in 11 slots the step is ((97 >> 5) + 1) % 10 + 1 = 5.
			uint step = ((spot >> 5) + 1) % (size - 1) + 1;
			// The loop ends because MonoOrder keeps the table at most three-quarters full, so a
			// free slot always exists.
			while (slots[spot % size] != null)
			{
				spot = unchecked(spot + step);
			}
			slots[spot % size] = key;
		}

		// Values of a HashObject table, in key order.
		public static object[] GetObjectValues(object obj)
		{
			Hashtable table = TableOf(obj);
			if (table == null)
			{
				return new object[0];
			}
			// Values follow GetObjectKeys' order and are fetched by each key's text from the same
			// table.
			string[] keys = GetObjectKeys(obj);
			object[] values = new object[keys.Length];
			for (int i = 0; i < keys.Length; i++)
			{
				values[i] = table[keys[i]];
			}
			return values;
		}

		private static Hashtable TableOf(object obj)
		{
			// A HashObject counts as a table only when IsTable is set, and its Table is then read
			// directly; any other object must itself be a Hashtable.
			HashObject h = obj as HashObject;
			if (h != null)
			{
				return h.IsTable ? h.Table : null;
			}
			return obj as Hashtable;
		}

		/// <summary>
		/// Gives natural order for keys that share a text prefix: "a2" sorts before "a10" because 2
		/// &lt; 10, where ordinal order would put "a10" first. Keys without trailing digits, or
		/// with different prefixes, fall back to ordinal order.
		/// </summary>
		private static int CompareKeys(string a, string b)
		{
			long na;
			long nb;
			string pa = SplitKey(a, out na);
			string pb = SplitKey(b, out nb);
			if (pa == pb && na >= 0 && nb >= 0)
			{
				return na.CompareTo(nb);
			}
			return string.CompareOrdinal(a, b);
		}

		private static string SplitKey(string k, out long n)
		{
			// Walks back over the trailing digit run: "a10" splits into prefix "a" and n = 10,
			// while "abc" leaves n = -1, which CompareKeys treats as having no number.
			int i = k.Length;
			while (i > 0 && char.IsDigit(k[i - 1]))
			{
				i--;
			}
			n = -1;
			if (i < k.Length)
			{
				long.TryParse(k.Substring(i), out n);
			}
			return k.Substring(0, i);
		}

		public static bool IsValueInArray(IEnumerable array, object value)
		{
			if (array == null)
			{
				return false;
			}
			foreach (object o in array)
			{
				if (object.Equals(o, value))
				{
					return true;
				}
				// This second test matches numbers of different boxed types by value, such as int
				// 5 and long 5, or true and 1; strings are excluded, so "5" never matches 5.
				if (o != null && value != null && (o is IConvertible) && (value is IConvertible) && !(o is string) && !(value is string) && DOULBE64(o) == DOULBE64(value))
				{
					return true;
				}
			}
			return false;
		}

		public static int IndexOf(IEnumerable array, object value)
		{
			int i = 0;
			// Uses object.Equals only, so unlike IsValueInArray an int 5 does not find a long 5; a
			// null array throws when enumerated.
			foreach (object o in array)
			{
				if (object.Equals(o, value))
				{
					return i;
				}
				i++;
			}
			return -1;
		}

		public static List<object> ArrayToList(IEnumerable array)
		{
			List<object> list = new List<object>();
			if (array != null)
			{
				foreach (object o in array)
				{
					list.Add(o);
				}
			}
			return list;
		}

		public static int[] CollectArray(HashObject[] items, Func<HashObject, int> select)
		{
			int[] result = new int[items.Length];
			for (int i = 0; i < items.Length; i++)
			{
				result[i] = select(items[i]);
			}
			return result;
		}

		public static List<string> GetStringListByString(string s)
		{
			List<string> list = new List<string>();
			if (string.IsNullOrEmpty(s))
			{
				return list;
			}
			// Commas, bars and semicolons all split; empty pieces are dropped before trimming, so
			// "a, ,b" still yields a blank middle entry while "a,,b" does not.
			string[] parts = s.Split(new char[] { ',', '|', ';' }, StringSplitOptions.RemoveEmptyEntries);
			foreach (string p in parts)
			{
				list.Add(p.Trim());
			}
			return list;
		}

		public static List<InventoryInfo> GetItems(HashObject items)
		{
			List<InventoryInfo> list = new List<InventoryInfo>();
			if (items == null)
			{
				return list;
			}
			// Items come in GetObjectValues' key order, and entries that are not HashObjects are
			// skipped.
			object[] values = GetObjectValues(items);
			for (int i = 0; i < values.Length; i++)
			{
				HashObject item = values[i] as HashObject;
				if (item == null)
				{
					continue;
				}
				InventoryInfo info = new InventoryInfo();
				// "itemId" wins over "id" and "count" wins over "num"; when neither key of a pair
				// holds a value, INT32 reads null as 0.
				info.id = INT32(item["itemId"] != null ? item["itemId"] : item["id"]);
				info.quant = INT32(item["count"] != null ? item["count"] : item["num"]);
				list.Add(info);
			}
			return list;
		}

		public static T DeserializePBMsgFromBytes<T>(byte[] data)
		{
			// The stream is disposed once protobuf-net has read the message; a null array throws
			// from the MemoryStream constructor.
			using (System.IO.MemoryStream stream = new System.IO.MemoryStream(data))
			{
				return ProtoBuf.Serializer.Deserialize<T>(stream);
			}
		}

		public static void GetPositionFromString(string msg, ref string outMsg, ref bool isMatch, ref int x, ref int y)
		{
			// isMatch is reset first, but outMsg, x and y are written only on a match, so callers
			// otherwise see their old values.
			isMatch = false;
			if (string.IsNullOrEmpty(msg))
			{
				return;
			}
			// Takes the first pair of 1- to 3-digit numbers separated by a comma, with optional
			// parentheses and spaces: "go to (123, 45)" gives x = 123 and y = 45.
			System.Text.RegularExpressions.Match m = System.Text.RegularExpressions.Regex.Match(msg, @"\(?\s*(\d{1,3})\s*,\s*(\d{1,3})\s*\)?");
			if (m.Success)
			{
				isMatch = true;
				x = int.Parse(m.Groups[1].Value);
				y = int.Parse(m.Groups[2].Value);
				outMsg = msg;
			}
		}

		// ---- number formats ----

		public static string NumFormat(double n)
		{
			// Cuts toward zero before grouping: 1234567.9 gives "1,234,567" and -0.5 gives "0".
			return ((long)n).ToString("#,0", CultureInfo.InvariantCulture);
		}

		public static string NumFinancial(string n)
		{
			// Text that is not a number formats as "0".
			return NumFormat(DOULBE64(n));
		}

		public static string NumSimlify(double n)
		{
			return NumSimlify(n, 3, false);
		}

		public static string NumSimlify(double n, int digits)
		{
			return NumSimlify(n, digits, false);
		}

		// Short form with K/M/B: keeps `digits` significant digits when `simple`.
		public static string NumSimlify(double n, int digits, bool simple)
		{
			double a = Math.Abs(n);
			string suffix = string.Empty;
			double v = n;
			// Worked case: 1,234,567 with 3 digits picks M and v = 1.234567; one integer digit
			// leaves 2 decimals, flooring gives 1.23, and the output is "1.23M". 12,345 gives
			// "12.3K", and 123,456,789 gives "123M".
			if (a >= 1000000000d)
			{
				v = n / 1000000000d;
				suffix = "B";
			}
			else if (a >= 1000000d)
			{
				v = n / 1000000d;
				suffix = "M";
			}
			else if (a >= 10000d || (simple && a >= 1000d))
			{
				v = n / 1000d;
				suffix = "K";
			}
			else
			{
				return NumFormat(n);
			}
			// digits is a total budget in either mode: the integer part's digit count is taken
			// from it, and whatever remains, never below 0, becomes decimals.
			int intDigits = ((long)Math.Abs(v)).ToString().Length;
			int decimals = Math.Max(0, digits - intDigits);
			double scale = Math.Pow(10, decimals);
			// Floor truncates positive values but moves negative ones away from zero: -1,234,567
			// gives "-1.24M".
			v = Math.Floor(v * scale) / scale;
			// The # places hide trailing zeros, so 2,000,000 prints "2M".
			return v.ToString("0." + new string('#', Math.Max(1, decimals)), CultureInfo.InvariantCulture) + suffix;
		}

		public static string NumSimlify2(double n)
		{
			return NumSimlify(n, 3, true);
		}

		public static string NumOnlyToMillion(double n)
		{
			// Below a million the full grouped digits are shown, while 2,500,000 gives "2.5M".
			if (Math.Abs(n) >= 1000000d)
			{
				return NumSimlify(n, 3, false);
			}
			return NumFormat(n);
		}

		// ---- time formats (seconds) ----

		public static string timeFormatStr(long seconds)
		{
			if (seconds < 0)
			{
				seconds = 0;
			}
			// Negative input shows as zero; 90061 seconds splits into 1 day, 1 h, 1 m and 1 s and
			// prints "1d 01:01:01", and under a day only "HH:mm:ss" is shown.
			long d = seconds / 86400;
			long h = (seconds % 86400) / 3600;
			long m = (seconds % 3600) / 60;
			long s = seconds % 60;
			string hms = string.Format("{0:00}:{1:00}:{2:00}", h, m, s);
			return d > 0 ? d + "d " + hms : hms;
		}

		public static string timeFormatStrPlus(long seconds)
		{
			return timeFormatStr(seconds);
		}

		public static string timeTotalFormatStr(long seconds, bool withSeconds)
		{
			if (seconds < 0)
			{
				seconds = 0;
			}
			long d = seconds / 86400;
			long h = (seconds % 86400) / 3600;
			long m = (seconds % 3600) / 60;
			long s = seconds % 60;
			StringBuilder sb = new StringBuilder();
			if (d > 0)
			{
				sb.Append(d).Append("d ");
			}
			// Hours appear whenever days do, even when zero, and minutes always appear: 86400
			// gives "1d 0h 0m", and 59 without seconds gives "0m".
			if (d > 0 || h > 0)
			{
				sb.Append(h).Append("h ");
			}
			sb.Append(m).Append("m");
			if (withSeconds)
			{
				sb.Append(' ').Append(s).Append('s');
			}
			return sb.ToString();
		}

		public static string timeFormatShortStr(long seconds, bool showSeconds)
		{
			// Zero or negative input shows nothing rather than "0s".
			if (seconds <= 0)
			{
				return string.Empty;
			}
			return timeFormatShortStrNotNull(seconds, showSeconds);
		}

		public static string timeFormatShortStrNotNull(long seconds)
		{
			return timeFormatShortStrNotNull(seconds, true);
		}

		public static string timeFormatShortStrNotNull(long seconds, bool showSeconds)
		{
			if (seconds < 0)
			{
				seconds = 0;
			}
			long d = seconds / 86400;
			long h = (seconds % 86400) / 3600;
			long m = (seconds % 3600) / 60;
			long s = seconds % 60;
			// Only the two largest units print: 3725 gives "1h 2m", 45 gives "45s" and 0 gives
			// "0s"; whether seconds follow minutes depends on showSeconds.
			if (d > 0)
			{
				return d + "d " + h + "h";
			}
			if (h > 0)
			{
				return h + "h " + m + "m";
			}
			if (m > 0)
			{
				return showSeconds ? m + "m " + s + "s" : m + "m";
			}
			return s + "s";
		}

		public static string timeFormatShortStrEx(long seconds)
		{
			return timeFormatShortStrNotNull(seconds, true);
		}

		public static string timeFormatShortStrEx(long seconds, bool showSeconds)
		{
			return timeFormatShortStrNotNull(seconds, showSeconds);
		}

		public static string timeFormatExceptDate(long seconds)
		{
			if (seconds < 0)
			{
				seconds = 0;
			}
			// Hours are not folded into days: 90061 prints "25:01:01", and past 99 hours the field
			// simply grows.
			return string.Format("{0:00}:{1:00}:{2:00}", seconds / 3600, (seconds % 3600) / 60, seconds % 60);
		}

		public static string timeFormatStrAbout(long seconds)
		{
			// Everything under a minute, including zero and negatives, reads "1m"; larger values
			// are floored to a single unit, so 7199 gives "1h".
			if (seconds < 60)
			{
				return "1m";
			}
			if (seconds < 3600)
			{
				return (seconds / 60) + "m";
			}
			if (seconds < 86400)
			{
				return (seconds / 3600) + "h";
			}
			return (seconds / 86400) + "d";
		}

		private static DateTime FromUnix(long unixTime)
		{
			// Unix seconds are read as UTC and shifted into the device's local time zone, so every
			// text built from them depends on that zone.
			return new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds(unixTime).ToLocalTime();
		}

		public static string DateTime(long unixTime)
		{
			return FromUnix(unixTime).ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
		}

		public static string DateTimeChatFormat(long unixTime)
		{
			return FromUnix(unixTime).ToString("MM-dd HH:mm", CultureInfo.InvariantCulture);
		}

		public static string DateTimeChatFormat2(long unixTime)
		{
			return FromUnix(unixTime).ToString("yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture);
		}

		public static long DateTimeChatToTicks(string chatTime)
		{
			System.DateTime t;
			// System.DateTime is spelled out because, inside this class, the simple name DateTime
			// in an expression means the DateTime method above. The text has no year, so parsing
			// fills in the current year; the result is local wall-clock ticks, and unparsable text
			// gives 0.
			if (System.DateTime.TryParseExact(chatTime, "MM-dd HH:mm", CultureInfo.InvariantCulture, DateTimeStyles.None, out t))
			{
				return t.Ticks;
			}
			return 0;
		}

		public static long DateTimeTicksToUnixTimestamp(long ticks)
		{
			// The ticks are taken as local time and shifted to UTC before the epoch is subtracted,
			// undoing DateTimeChatToTicks; seconds dropped by the chat format stay lost.
			System.DateTime local = new System.DateTime(ticks, DateTimeKind.Local);
			return (long)(local.ToUniversalTime() - new System.DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
		}

		public static string HourTime24WithoutSecond(long unixTime)
		{
			return FromUnix(unixTime).ToString("HH:mm", CultureInfo.InvariantCulture);
		}

		// ---- colors ----

		public static Color RGB(int r, int g, int b)
		{
			// Channels are divided by 255 and alpha is fixed at 1: RGB(255, 128, 0) is (1, 0.502,
			// 0, 1).
			return new Color(r / 255f, g / 255f, b / 255f, 1f);
		}

		// "0xAARRGGBB" or "#RRGGBB"/"AARRGGBB" text.
		public static Color ARGB(string text)
		{
			if (string.IsNullOrEmpty(text))
			{
				return Color.white;
			}
			string s = text.Trim();
			if (s.StartsWith("0x") || s.StartsWith("0X"))
			{
				s = s.Substring(2);
			}
			if (s.StartsWith("#"))
			{
				s = s.Substring(1);
			}
			uint v;
			if (!uint.TryParse(s, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out v))
			{
				return Color.white;
			}
			// More than six hex digits means a leading alpha byte: "0x80FF0000" is red at alpha
			// 128/255, while "#FF8000" has six digits, so alpha is 1. A short form like "#F80" is
			// read as the number 0xF80, not expanded, and unparsable text yields white.
			float a = s.Length > 6 ? ((v >> 24) & 0xff) / 255f : 1f;
			return new Color(((v >> 16) & 0xff) / 255f, ((v >> 8) & 0xff) / 255f, (v & 0xff) / 255f, a);
		}

		public static string ColorToString(Color c)
		{
			// Writes "#RRGGBBAA" with alpha last, unlike the AARRGGBB order that ARGB reads;
			// channels are truncated, so 0.5 becomes 7f.
			return string.Format("#{0:x2}{1:x2}{2:x2}{3:x2}", (int)(c.r * 255), (int)(c.g * 255), (int)(c.b * 255), (int)(c.a * 255));
		}

		// ---- screen and GUI matrix (menus are laid out on a 640x960 logic screen) ----

		public static float ScaleX
		{
			get
			{
				// Device pixels per logic unit across the screen; a 1080-pixel-wide screen gives
				// 1080 / 640 = 1.6875.
				return Screen.width / LogicScreenWidth;
			}
		}

		public static float ScaleY
		{
			get
			{
				return Screen.height / LogicScreenHeight;
			}
		}

		public static void setGUIMatrix()
		{
			setGUIMatrix(LogicScreenWidth, LogicScreenHeight);
		}

		public static void setGUIMatrix(float logicWidth, float logicHeight)
		{
			// Scales each axis separately so that the 640x960 layout fills the whole screen,
			// stretching when the aspect differs; on 1080x1920 the factors are 1.6875 and 2.
			GUI.matrix = Matrix4x4.TRS(Vector3.zero, Quaternion.identity, new Vector3(Screen.width / logicWidth, Screen.height / logicHeight, 1f));
		}

		public static void MultiplyAspectAdjustMatrix(Rect rect, bool lockWidth, bool lockHeight)
		{
			float sx = ScaleX;
			float sy = ScaleY;
			float fx = 1f;
			float fy = 1f;
			// A locked axis is scaled back to the smaller factor: on 1080x1920, lockHeight gives
			// fy = 1.6875 / 2 = 0.84375, so content drawn in rect keeps its shape.
			if (lockWidth && sx != 0)
			{
				fx = Mathf.Min(sx, sy) / sx;
			}
			if (lockHeight && sy != 0)
			{
				fy = Mathf.Min(sx, sy) / sy;
			}
			Vector3 pivot = new Vector3(rect.x + rect.width * 0.5f, rect.y + rect.height * 0.5f, 0f);
			// The matrices translate to the rect's centre, scale, then translate back, so the
			// correction pivots on that centre; the result is multiplied onto the current
			// GUI.matrix, so any caller that needs the previous matrix must keep a copy.
			GUI.matrix = GUI.matrix * Matrix4x4.TRS(pivot, Quaternion.identity, Vector3.one) * Matrix4x4.TRS(Vector3.zero, Quaternion.identity, new Vector3(fx, fy, 1f)) * Matrix4x4.TRS(-pivot, Quaternion.identity, Vector3.one);
		}

		public static void MultiplyRotateScaleMatrix(Rect rect, float angle, Vector3 scale)
		{
			Vector3 pivot = new Vector3(rect.x + rect.width * 0.5f, rect.y + rect.height * 0.5f, 0f);
			// Uses the same pivot pattern, with angle in degrees about the z axis and scale also
			// applied around the centre.
			GUI.matrix = GUI.matrix * Matrix4x4.TRS(pivot, Quaternion.Euler(0f, 0f, angle), scale) * Matrix4x4.TRS(-pivot, Quaternion.identity, Vector3.one);
		}

		// Rect in logic coordinates (after the current GUI groups) to screen pixels.
		public static Rect CalcScreenRect(Rect rect)
		{
			// GUIToScreenPoint applies the current GUI.matrix and group offsets, so this must run
			// inside OnGUI with the matrix already in place.
			Vector2 min = GUIUtility.GUIToScreenPoint(new Vector2(rect.xMin, rect.yMin));
			Vector2 max = GUIUtility.GUIToScreenPoint(new Vector2(rect.xMax, rect.yMax));
			return Rect.MinMaxRect(min.x, min.y, max.x, max.y);
		}

		public static Rect UnitySizeToReal(Rect rect)
		{
			// Uses only ScaleX and ScaleY and ignores the current GUI.matrix and any groups.
			return new Rect(rect.x * ScaleX, rect.y * ScaleY, rect.width * ScaleX, rect.height * ScaleY);
		}

		// A screen point (origin bottom left, pixels) to logic GUI coordinates.
		public static Vector2 TransCoordFromScrren(Vector2 pt)
		{
			// The y axis flips: on a 1080x1920 screen the bottom-left point (0, 0) maps to (0,
			// 960) and the centre (540, 960) maps to (320, 480).
			return new Vector2(pt.x / ScaleX, (Screen.height - pt.y) / ScaleY);
		}

		public static Vector3 TransCoordFromScrren(Vector3 pt)
		{
			Vector2 v = TransCoordFromScrren(new Vector2(pt.x, pt.y));
			return new Vector3(v.x, v.y, pt.z);
		}

		public static Rect CalculateLeftTopFromCenter(Rect centered)
		{
			// Treats x and y as the centre: (100, 100, 40, 20) becomes (80, 90, 40, 20).
			return new Rect(centered.x - centered.width / 2f, centered.y - centered.height / 2f, centered.width, centered.height);
		}

		// Steps a held arrow key moves this frame (at least 1, at most maxStep).
		public static int CalculateKeyboardSpeed(int maxStep)
		{
			// Steps scale with frame time: maxStep 20 at 30 fps (deltaTime about 0.033) gives
			// ceil(6.67) = 7, and a maxStep below 1 still yields 1.
			return Mathf.Clamp(Mathf.CeilToInt(maxStep * Time.deltaTime * 10f), 1, Mathf.Max(1, maxStep));
		}

		public static float GUICalcWidth(GUIStyle style, string text)
		{
			return style.CalcSize(new GUIContent(text)).x;
		}

		public static float CalcTextHeight(GUIStyle style, string text, float width)
		{
			return style.CalcHeight(new GUIContent(text), width);
		}

		public static string GUIClipToWidth(GUIStyle style, string text, float width)
		{
			return GUIClipToWidth(style, text, width, "...");
		}

		// Cuts text so that it fits in width, ending with `more` (and `suffix` kept whole).
		public static string GUIClipToWidth(GUIStyle style, string text, float width, string more, string suffix = null)
		{
			if (text == null)
			{
				text = string.Empty;
			}
			// The suffix is measured together with the text and kept whole; only the text itself
			// is shortened.
			string tail = suffix == null ? string.Empty : suffix;
			if (GUICalcWidth(style, text + tail) <= width)
			{
				return text + tail;
			}
			string dots = more == null ? string.Empty : more;
			int len = text.Length;
			// Drops one character per pass and measures again, so the cost grows with text length;
			// if not even an empty prefix fits, the result is just more plus the suffix.
			while (len > 0 && GUICalcWidth(style, text.Substring(0, len) + dots + tail) > width)
			{
				len--;
			}
			return text.Substring(0, len) + dots + tail;
		}

		public static bool IsLargeResolution()
		{
			// Either dimension is enough: 1080x1920 and 720x1920 both count.
			return Screen.width >= 1080 || Screen.height >= 1920;
		}

		public static bool IsLowEndProduct()
		{
			return LOWENDPRODUCT;
		}

		public static float ScreenAspect
		{
			get
			{
				// Height over width, so portrait screens exceed 1; a zero width returns 0 instead
				// of dividing.
				return Screen.width == 0 ? 0f : (float)Screen.height / Screen.width;
			}
		}

		public static bool IsTallerThanLogicScreen()
		{
			// Compares with the logic ratio of 1.5 using a 0.01 tolerance: 1080x1920 (1.78) is
			// taller, 1536x2048 (1.33) is shorter, and 640x960 fits.
			return ScreenAspect > LogicScreenHeight / LogicScreenWidth + 0.01f;
		}

		public static bool IsShorterThanLogicScreen()
		{
			return ScreenAspect < LogicScreenHeight / LogicScreenWidth - 0.01f;
		}

		public static bool IsFitLogicScreen()
		{
			return !IsTallerThanLogicScreen() && !IsShorterThanLogicScreen();
		}

		public static bool isIphoneX()
		{
			// An iPhone player whose aspect exceeds 2, such as 1125x2436 at about 2.17.
			return Application.platform == RuntimePlatform.IPhonePlayer && ScreenAspect > 2f;
		}

		public static float GetIphoneXScaleY2()
		{
			// Equals 1.5 divided by the aspect, about 0.69 at 1125x2436, and 1 on any other
			// device.
			return isIphoneX() ? LogicScreenHeight / (LogicScreenWidth * ScreenAspect) : 1f;
		}

		public static int GetAndroidFrame()
		{
			// Unity's targetFrameRate is -1 when unset, so that case reports 30.
			return Application.targetFrameRate > 0 ? Application.targetFrameRate : 30;
		}
	}
}
