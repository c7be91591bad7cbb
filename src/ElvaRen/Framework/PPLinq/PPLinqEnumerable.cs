/*
 * Provides eager versions of a few LINQ operators as extension methods. Each one builds and
 * returns a full list or array at once rather than a deferred sequence.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace ElvaRen.Framework.PPLinq
{
    public static class PPLinqEnumerable
    {
        /// <summary>
        /// Calls func on every item right away and copies the matches into a new list. Changes made
        /// to the source afterwards do not show in the result.
        /// </summary>
        public static IEnumerable<T> Where<T>(this IEnumerable<T> items, Func<T, bool> func)
        {
            List<T> newItems = new List<T>();
            foreach (var item in items)
            {
                if (func(item))
                {
                    newItems.Add(item);
                }
            }
            return newItems;
        }

        /// <summary>
        /// Bubble sort on a copied array. Each of n passes swaps adjacent items when the left key
        /// is smaller, so equal keys keep their input order. Keys are recomputed for every
        /// comparison. Example: keys 1,3,2 become 3,2,1 in the first pass, because 1 moves past 3
        /// and then past 2.
        /// </summary>
        public static IEnumerable<T> OrderByDescending<T>(this IEnumerable<T> items, Func<T, float> func)
        {
            T[] lst = items.ToArray();

            T tmp = default(T);
            for (int i = 0; i < lst.Length; i++)
            {
                for (int j = 0; j < lst.Length - 1; j++)
                {
                    if (func(lst[j]) < func(lst[j + 1]))
                    {
                        tmp = lst[j + 1];
                        lst[j + 1] = lst[j];
                        lst[j] = tmp;
                    }
                }
            }
            return lst;
        }

        /// <summary>
        /// The same sort as the float overload, with double keys.
        /// </summary>
        public static IEnumerable<T> OrderByDescending<T>(this IEnumerable<T> items, Func<T, double> func)
        {
            T[] lst = items.ToArray();

            T tmp = default(T);
            for (int i = 0; i < lst.Length; i++)
            {
                for (int j = 0; j < lst.Length - 1; j++)
                {
                    if (func(lst[j]) < func(lst[j + 1]))
                    {
                        tmp = lst[j + 1];
                        lst[j + 1] = lst[j];
                        lst[j] = tmp;
                    }
                }
            }
            return lst;
        }

        /// <summary>
        /// Each element is cast directly. A single element that is not a T throws
        /// InvalidCastException before any result is returned.
        /// </summary>
        public static IEnumerable<T> Cast<T>(this IEnumerable items)
        {
            List<T> typedItems = new List<T>();
            foreach (var item in items)
            {
                typedItems.Add((T)item);
            }
            return typedItems;
        }

        /// <summary>
        /// Returns as soon as the first element is seen. An empty sequence gives default(T).
        /// </summary>
        public static T FirstOrDefault<T>(this IEnumerable<T> items)
        {
            foreach (var item in items)
            {
                return item;
            }
            return default(T);
        }

        /// <summary>
        /// Returns the first element that func accepts, or default(T) when none does. The caller
        /// cannot tell that apart from a matching element that is itself default.
        /// </summary>
        public static T FirstOrDefault<T>(this IEnumerable<T> items, Func<T, bool> func)
        {
            foreach (var item in items)
            {
                if (func(item))
                {
                    return item;
                }
            }
            return default(T);
        }
    }
}
