/*
 * Picks a weighted random item from any sequence. It sums all the weights with LINQ, draws a value
 * in that range, and returns the first item whose running weight sum reaches it. Because of this,
 * the sequence is enumerated twice.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace System.Collections.Generic
{
	public static class EnumerableExtensions
	{
	    public static T SelectRandomWithWeighedIndex<T>(this IEnumerable<T> items, Func<T, float> getWeight)
	    {
	        float totalWeight = items.Sum(getWeight);
	        float randomWeight = UnityEngine.Random.Range(0f, totalWeight);
	        float current = 0;
	        foreach (T item in items)
	        {
	            current += getWeight(item);

	            if (current >= randomWeight)
	                return item;
	        }
	        return default(T);
	    }
	}
}
