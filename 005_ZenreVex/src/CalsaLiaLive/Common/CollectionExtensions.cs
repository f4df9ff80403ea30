using System;
using System.Collections.Generic;

namespace CalsaLiaLive.Common
{
    public static class CollectionExtensions
    {
        /// <summary>
        /// Index of the first item matching the predicate, -1 when none does.
        /// </summary>
        public static int IndexOf<T>(this IList<T> list, Func<T, bool> predicate)
        {
            for (int i = 0; i < list.Count; i++)
            {
                if (predicate(list[i]))
                    return i;
            }
            return -1;
        }

        /// <summary>
        /// One round over the list starting after the item at index: the items after it, then
        /// those before it, and the item itself last. For [a, b, c, d] and index 1 this gives
        /// c, d, a, b. An index of -1 gives the list in its order.
        /// </summary>
        public static IEnumerable<T> RoundEnumerateNext<T>(this IList<T> list, int index)
        {
            for (int i = 1; i <= list.Count; i++)
            {
                yield return list[(index + i) % list.Count];
            }
        }
    }
}
