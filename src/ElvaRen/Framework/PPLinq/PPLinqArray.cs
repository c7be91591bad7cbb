/*
 * Adds the input array's float projections one element at a time, from the first index to the
 * last. An empty array gives 0.
 */
using System;

namespace ElvaRen.Framework.PPLinq
{
    public static class PPLinqArray
    {
        public static float Sum<T>(this T[] items, Func<T, float> func)
        {
            float total = 0; 
            for (int i = 0; i < items.Length; i++)
            {
                total += func(items[i]);
            }
            return total;
        }
    }
}
