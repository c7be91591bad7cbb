/*
 * Adds the list's float projections by index, in list order. An empty list returns 0.
 */
using System;
using System.Collections.Generic;

namespace ElvaRen.Framework.PPLinq
{
    public static class PPLinqList
    {
        public static float Sum<T>(this List<T> items, Func<T, float> func)
        {
            float total = 0;
            for(int i = 0; i < items.Count; i++)
            {
                total += func( items[i] );
            }
            return total;
        }
    }
}
