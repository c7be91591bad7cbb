/*
 * Weighted random selection for lists and arrays, plus an equality search on arrays. Each selector
 * sums the weights using the PPLinq helpers, draws a value between 0 and that total, and returns
 * the first item at which the running weight sum reaches the draw.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using ElvaRen.Framework.PPLinq;

namespace System.Collections
{
	public static class ArrayExtensions
	{
		public static T SelectRandomWithWeighedIndex<T>(this List<T> items, Func<T, float> getWeight)
	    {
	        float totalWeight = PPLinqList.Sum<T>(items, getWeight);
	        float randomWeight = UnityEngine.Random.Range(0f, totalWeight);
	        float current = 0;
	        for(int i = 0;i < items.Count; i++)
			{
				current += getWeight(items[i]);
				// With weights 1 and 3 the total is 4. A draw of 2.5 passes the first item, whose
				// running sum is 1, and stops at the second, whose running sum is 4. An empty list
				// skips the loop and returns default.
				if (current >= randomWeight) 
					return items[i];
			}
			return default( T );
		}


        public static T SelectRandomWithWeighedIndex<T>(this T[] items, System.Func<T, float> getWeight)
        {
            float totalWeight = PPLinqArray.Sum<T>(items, getWeight);
            float randomWeight = UnityEngine.Random.Range(0f, totalWeight);
            float current = 0;
            for (int i = 0; i < items.Length; i++)
            {
                current += getWeight(items[i]);
                if (current >= randomWeight)
                    return items[i];
            }
            return default(T);
        }

		public static bool Any<T>( this T[] array, T value )
		{
			for( int i = 0 ; i < array.Length ; ++i )
			{
				// Equals is called on each element, so a null element throws before it can be
				// compared.
				if( array[ i ].Equals( value ) ) return true;
			}
			
			return false;
		}
	}
}
