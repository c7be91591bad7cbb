/*
 * List helpers for removing items without shifting the rest, for reading or popping the last item,
 * and for joining items into a comma-separated string. The swap removals move the last item into
 * the freed slot, which avoids shifting the items after it but changes their order.
 */
using System.Text;
using System.Collections.Generic;
using System;

namespace System.Collections.Generic
{
	public static class ListExtensions
	{
		/// <summary>
		/// Removes an object from a list and replaces it with the last item of the list (bare in mind order!)
		/// </summary>
		public static void RemoveSwapLast<T>(this List<T> list, T itemToRemove)
		{
			int count = list.Count;
			for (int i = 0; i < count; i++)
			{
			    // Only the first match is removed. For example, removing b from [a,b,c,d] gives
			    // [a,d,c].
			    if (list[i].Equals(itemToRemove))
			    {
			        if (i < count - 1)
			        {
			            list[i] = list[count - 1];
			            list.RemoveAt(count - 1);
			        }
			        else
			        {
			            list.RemoveAt(i);
			        }
			        return;
			    }
			}
		}

		public static void RemoveSwapLastAt<T>(this List<T> list, int index)
		{
		    // When index is the last slot, that item is simply removed, with no swap.
		    if (index < list.Count - 1)
		    {
		        list[index] = list[list.Count - 1];
		        list.RemoveAt(list.Count - 1);
		    }
		    else
		    {
		        list.RemoveAt(index);
		    }
		}

		public static T RemoveLast<T>(this List<T> list)
		{
			// On an empty list the index is -1, and the list indexer throws.
			T last = list[list.Count-1];
			list.RemoveAt(list.Count-1);
			return last;
		}
		
		public static T Last<T>(this List<T> list)
		{
			return list[list.Count-1];
		}
		
		public static string ToCsvString<T>( this IEnumerable<T> list )
		{
			StringBuilder sb = new StringBuilder( string.Empty );
			foreach ( T value in list )
			{
				// Every value, including the last, is followed by a comma, so [1,2] gives "1,2,".
				sb.Append(value.ToString() + ",");
			}
			
			return sb.ToString();
		}
	}
}
