// Stand-in for UnityScript.Lang.Array (UnityScript runtime): the JavaScript-style growable array, a CollectionBase
// over an ArrayList.
using System;
using System.Collections;
using System.Text;
using Boo.Lang;
using Boo.Lang.Runtime;

namespace UnityScript.Lang
{
	[Serializable]
	public class Array : CollectionBase
	{

		public Array()
		{
		}

		// new Array(n): n empty (null) slots, as in JavaScript.
		public Array(int length)
		{
			InnerList.Capacity = length;
			for (int i = 0; i < length; i++)
			{
				InnerList.Add(null);
			}
		}

		public Array(params object[] items)
		{
			if (items != null)
			{
				InnerList.AddRange(items);
			}
		}

		public Array(IEnumerable items)
		{
			if (items != null)
			{
				foreach (object item in items)
				{
					InnerList.Add(item);
				}
			}
		}

		public static implicit operator Array(System.Array items)
		{
			if (items == null)
			{
				return null;
			}
			return new Array((IEnumerable)items);
		}

		public object this[int index]
		{
			// as in JavaScript, reading past the end gives nothing (null) and writing past it grows
			// the array (AllianceMenu reads its tab list before it is filled)
			get
			{
				if (index >= InnerList.Count)
				{
					return null;
				}
				return InnerList[index];
			}
			set
			{
				while (index >= InnerList.Count)
				{
					InnerList.Add(null);
				}
				InnerList[index] = value;
			}
		}

		public int length
		{
			get
			{
				return InnerList.Count;
			}
			set
			{
				if (value < InnerList.Count)
				{
					InnerList.RemoveRange(value, InnerList.Count - value);
				}
				while (InnerList.Count < value)
				{
					InnerList.Add(null);
				}
			}
		}

		public void Add(object value)
		{
			InnerList.Add(value);
		}

		public int Push(object value)
		{
			InnerList.Add(value);
			return InnerList.Count;
		}

		public int push(object value)
		{
			return Push(value);
		}

		public object Pop()
		{
			if (InnerList.Count == 0)
			{
				return null;
			}
			object last = InnerList[InnerList.Count - 1];
			InnerList.RemoveAt(InnerList.Count - 1);
			return last;
		}

		public object pop()
		{
			return Pop();
		}

		public object Shift()
		{
			if (InnerList.Count == 0)
			{
				return null;
			}
			object first = InnerList[0];
			InnerList.RemoveAt(0);
			return first;
		}

		public object shift()
		{
			return Shift();
		}

		public int Unshift(params object[] items)
		{
			InnerList.InsertRange(0, items);
			return InnerList.Count;
		}

		public int unshift(params object[] items)
		{
			return Unshift(items);
		}

		// Removes deleteCount items from start (negative counts from the end), puts items there, returns the removed ones.
		public Array Splice(int start, int deleteCount, params object[] items)
		{
			if (start < 0)
			{
				start = Math.Max(0, InnerList.Count + start);
			}
			if (start > InnerList.Count)
			{
				start = InnerList.Count;
			}
			if (deleteCount < 0)
			{
				deleteCount = 0;
			}
			if (start + deleteCount > InnerList.Count)
			{
				deleteCount = InnerList.Count - start;
			}
			Array removed = new Array((IEnumerable)InnerList.GetRange(start, deleteCount));
			InnerList.RemoveRange(start, deleteCount);
			if (items != null && items.Length > 0)
			{
				InnerList.InsertRange(start, items);
			}
			return removed;
		}

		public Array splice(int start, int deleteCount, params object[] items)
		{
			return Splice(start, deleteCount, items);
		}

		// The items from start up to (not including) end; negative indexes count from the end.
		public Array slice(int start, int end)
		{
			int count = InnerList.Count;
			if (start < 0)
			{
				start = Math.Max(0, count + start);
			}
			if (end < 0)
			{
				end = Math.Max(0, count + end);
			}
			if (start > count)
			{
				start = count;
			}
			if (end > count)
			{
				end = count;
			}
			if (end < start)
			{
				end = start;
			}
			return new Array((IEnumerable)InnerList.GetRange(start, end - start));
		}

		public Array slice(int start)
		{
			return slice(start, InnerList.Count);
		}

		// A new array of these items followed by those of each argument (an array or collection adds its items).
		public Array concat(ICollection items, params object[] more)
		{
			Array result = new Array((IEnumerable)InnerList);
			result.AddItems(items);
			if (more != null)
			{
				for (int i = 0; i < more.Length; i++)
				{
					result.AddItems(more[i]);
				}
			}
			return result;
		}

		void AddItems(object items)
		{
			ICollection collection = items as ICollection;
			if (collection != null && !(items is string))
			{
				foreach (object item in collection)
				{
					InnerList.Add(item);
				}
			}
			else
			{
				InnerList.Add(items);
			}
		}

		public string Join(string separator)
		{
			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < InnerList.Count; i++)
			{
				if (i > 0)
				{
					sb.Append(separator);
				}
				if (InnerList[i] != null)
				{
					sb.Append(InnerList[i]);
				}
			}
			return sb.ToString();
		}

		public string join(string separator)
		{
			return Join(separator);
		}

		public void Remove(object value)
		{
			int index = IndexOf(value);
			if (index >= 0)
			{
				InnerList.RemoveAt(index);
			}
		}

		public void remove(object value)
		{
			Remove(value);
		}

		public void clear()
		{
			Clear();
		}

		public bool Contains(object value)
		{
			return IndexOf(value) >= 0;
		}

		public int IndexOf(object value)
		{
			for (int i = 0; i < InnerList.Count; i++)
			{
				if (RuntimeServices.EqualityOperator(InnerList[i], value))
				{
					return i;
				}
			}
			return -1;
		}

		public void Insert(int index, object value)
		{
			InnerList.Insert(index, value);
		}

		public void Sort()
		{
			InnerList.Sort();
		}

		public void sort()
		{
			InnerList.Sort();
		}

		// Sorts with a JavaScript compare function: negative puts a before b, positive after.
		public void Sort(ICallable comparer)
		{
			InnerList.Sort(new CallableComparer(comparer));
		}

		public void sort(ICallable comparer)
		{
			Sort(comparer);
		}

		public void Sort(Comparison<object> comparison)
		{
			InnerList.Sort(new ComparisonComparer(comparison));
		}

		public void sort(Comparison<object> comparison)
		{
			Sort(comparison);
		}

		// A built-in array of the given element type holding these items, each converted to it.
		public System.Array ToBuiltin(Type type)
		{
			System.Array result = System.Array.CreateInstance(type, InnerList.Count);
			for (int i = 0; i < InnerList.Count; i++)
			{
				result.SetValue(RuntimeServices.Coerce(InnerList[i], type), i);
			}
			return result;
		}

		public override string ToString()
		{
			return Join(",");
		}

		class CallableComparer : IComparer
		{
			ICallable comparer;

			public CallableComparer(ICallable comparer)
			{
				this.comparer = comparer;
			}

			public int Compare(object x, object y)
			{
				return RuntimeServices.UnboxInt32(comparer.Call(new object[] { x, y }));
			}
		}

		class ComparisonComparer : IComparer
		{
			Comparison<object> comparison;

			public ComparisonComparer(Comparison<object> comparison)
			{
				this.comparison = comparison;
			}

			public int Compare(object x, object y)
			{
				return comparison(x, y);
			}
		}
	}
}
