using System.Collections.Generic;
using System.Linq;

namespace Common
{
    public static class LinqExtensions
    {
        /// <summary>
        /// Walks an enumerator as a sequence. Reset is called first, so enumerators that only open
        /// their source on Reset (LinesFromFileEnumerator) start from the top; the enumerator is
        /// disposed when the walk ends or stops early.
        /// </summary>
        public static IEnumerable<T> ToIEnumerable<T>(this IEnumerator<T> enumerator)
        {
            using (enumerator)
            {
                enumerator.Reset();
                while (enumerator.MoveNext())
                    yield return enumerator.Current;
            }
        }

        /// <summary>
        /// Every item except those equal (object.Equals) to item.
        /// </summary>
        public static IEnumerable<T> NotEqual<T>(this IEnumerable<T> items, T item)
        {
            return items.Where(x => !object.Equals(x, item));
        }

        /// <summary>
        /// Every item that is not null; a null sequence counts as empty.
        /// </summary>
        public static IEnumerable<T> NotNull<T>(this IEnumerable<T> items)
        {
            return items?.Where(x => x != null) ?? Enumerable.Empty<T>();
        }
    }
}
