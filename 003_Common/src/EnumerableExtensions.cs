using System.Collections.Generic;

namespace Common
{
    public static class EnumerableExtensions
    {
        public static IEnumerable<T> EnumerateCatch<T>(this IEnumerable<T> en, SessionAdvanced log)
        {
            return new TryCatchEnumerator<T>(en, log).ToIEnumerable();
        }

        /// <summary>
        /// Yields only the items after the first one equal to itemToStart; yields nothing if no
        /// item matches.
        /// </summary>
        public static IEnumerable<T> EnumerateAfter<T>(this IEnumerable<T> en, T itemToStart)
        {
            var started = false;
            foreach (var item in en)
            {
                if (started)
                {
                    yield return item;
                    continue;
                }
                // object.Equals handles a null item or itemToStart without throwing.
                if (object.Equals(item, itemToStart)) started = true;
            }
        }
    }
}
