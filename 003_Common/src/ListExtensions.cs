using System.Collections.Generic;

namespace Common
{
    public static class ListExtensions
    {
        public static void AddIfNotContains<T>(this ICollection<T> collection, T item)
        {
            if (!collection.Contains(item))
                collection.Add(item);
        }

        public static void RemoveIfExists<T>(this ICollection<T> collection, T item)
        {
            if (collection.Contains(item))
                collection.Remove(item);
        }
    
        /// <summary>
        /// Rotates the list in place: each item moves count places towards the end, the last ones
        /// coming round to the front (a negative count moves them towards the start).
        /// </summary>
        public static void Shift<T>(this List<T> list, int count)
        {
            if (list.Count == 0)
                return;

            var shift = ((count % list.Count) + list.Count) % list.Count;
            if (shift == 0)
                return;

            var rotated = new List<T>(list.Count);
            rotated.AddRange(list.GetRange(list.Count - shift, shift));
            rotated.AddRange(list.GetRange(0, list.Count - shift));
            list.Clear();
            list.AddRange(rotated);
        }
}
}
