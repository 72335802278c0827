// Stand-in for UnityScript.Lang.UnityRuntimeServices (UnityScript runtime): the helpers UnityScript's compiler emits
// for 'for (x in collection)' loops over untyped values (GetEnumerator, Update) and for 'typeof'.
using System;
using System.Collections;
using Boo.Lang;

namespace UnityScript.Lang
{
	public class UnityRuntimeServices
	{
		// An enumerator over the collection; a list's enumerator lets Update write the loop variable back.
		public static IEnumerator GetEnumerator(object obj)
		{
			if (obj == null)
			{
				return new ArrayList().GetEnumerator();
			}
			IList list = obj as IList;
			if (list != null)
			{
				return new ListUpdateableEnumerator(list);
			}
			IEnumerable enumerable = obj as IEnumerable;
			if (enumerable != null)
			{
				return enumerable.GetEnumerator();
			}
			IEnumerator enumerator = obj as IEnumerator;
			if (enumerator != null)
			{
				return enumerator;
			}
			throw new ArgumentException("Cannot iterate over " + obj.GetType().FullName);
		}

		// Writes a changed loop variable back into the list being walked; other collections keep their items.
		public static void Update(IEnumerator e, object newValue)
		{
			ListUpdateableEnumerator updateable = e as ListUpdateableEnumerator;
			if (updateable != null)
			{
				updateable.Update(newValue);
			}
		}

		// JavaScript's typeof.
		public static string GetTypeOf(object o)
		{
			if (o == null)
			{
				return "undefined";
			}
			if (o is ICallable || o is Delegate)
			{
				return "function";
			}
			if (o is string || o is char)
			{
				return "string";
			}
			if (o is bool)
			{
				return "boolean";
			}
			switch (Type.GetTypeCode(o.GetType()))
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
					return "number";
			}
			return "object";
		}

		class ListUpdateableEnumerator : IEnumerator
		{
			IList list;
			int index;

			public ListUpdateableEnumerator(IList list)
			{
				this.list = list;
				index = -1;
			}

			public object Current
			{
				get { return list[index]; }
			}

			public bool MoveNext()
			{
				index++;
				return index < list.Count;
			}

			public void Reset()
			{
				index = -1;
			}

			public void Update(object newValue)
			{
				if (index >= 0 && index < list.Count && list[index] != newValue)
				{
					list[index] = newValue;
				}
			}
		}
	}
}
