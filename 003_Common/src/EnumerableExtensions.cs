using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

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

        public static void ForEach<T>(this IEnumerable<T> items, Action<T> action)
        {
            foreach (var item in items)
                action(item);
        }

        public static ObservableCollection<T> ToObservableCollection<T>(this IEnumerable<T> items)
        {
            return new ObservableCollection<T>(items);
        }

        public static ObservableCollection<TResult> ToObservableCollection<T, TResult>(this IEnumerable<T> items, Func<T, TResult> selector)
        {
            return new ObservableCollection<TResult>(items.Select(selector));
        }

        /// <summary>
        /// Select followed by ToList.
        /// </summary>
        public static List<TResult> ToList<T, TResult>(this IEnumerable<T> items, Func<T, TResult> selector)
        {
            return items.Select(selector).ToList();
        }

        /// <summary>
        /// The selected texts joined with the separator between them (none when it is null).
        /// </summary>
        public static string AggregateToStr<T>(this IEnumerable<T> items, Func<T, string> selector, string separator = null)
        {
            return string.Join(separator ?? string.Empty, items.Select(selector));
        }

        public static string AggregateToStr(this IEnumerable<string> items, string separator)
        {
            return string.Join(separator ?? string.Empty, items);
        }

        /// <summary>
        /// Selects the texts, sorts them ordinally and joins them with no separator.
        /// </summary>
        public static string SortAndAggregateToStr<T>(this IEnumerable<T> items, Func<T, string> selector)
        {
            var texts = items.Select(selector).ToList();
            texts.Sort(StringComparer.Ordinal);
            return string.Concat(texts);
        }

        /// <summary>
        /// Sorts the list in place by the key, ascending, keeping the order of equal keys, and
        /// returns it.
        /// </summary>
        public static List<T> SortBy<T>(this List<T> list, Func<T, IComparable> key)
        {
            return ReplaceContent(list, list.OrderBy(key).ToList());
        }

        public static List<T> SortBy<T, TKey>(this List<T> list, Func<T, TKey> key, IComparer<TKey> comparer)
        {
            return ReplaceContent(list, list.OrderBy(key, comparer).ToList());
        }

        public static List<T> SortByDesc<T, TKey>(this List<T> list, Func<T, TKey> key, IComparer<TKey> comparer)
        {
            return ReplaceContent(list, list.OrderByDescending(key, comparer).ToList());
        }

        private static List<T> ReplaceContent<T>(List<T> list, List<T> sorted)
        {
            list.Clear();
            list.AddRange(sorted);
            return list;
        }

        /// <summary>
        /// The first item with the greatest key; default when there are none.
        /// </summary>
        public static T WithMaxValue<T, TKey>(this IEnumerable<T> items, Func<T, TKey> key)
        {
            return WithExtremeValue(items, key, 1);
        }

        /// <summary>
        /// The first item with the smallest key; default when there are none.
        /// </summary>
        public static T WithMinValue<T, TKey>(this IEnumerable<T> items, Func<T, TKey> key)
        {
            return WithExtremeValue(items, key, -1);
        }

        private static T WithExtremeValue<T, TKey>(IEnumerable<T> items, Func<T, TKey> key, int sign)
        {
            var comparer = Comparer<TKey>.Default;
            var result = default(T);
            var resultKey = default(TKey);
            var isFirst = true;

            foreach (var item in items)
            {
                var itemKey = key(item);
                if (isFirst || comparer.Compare(itemKey, resultKey) * sign > 0)
                {
                    result = item;
                    resultKey = itemKey;
                    isFirst = false;
                }
            }

            return result;
        }

        public static TResult MaxOrDefault<T, TResult>(this IEnumerable<T> items, Func<T, TResult> selector)
        {
            var values = items.Select(selector).ToList();
            return values.Count == 0 ? default(TResult) : values.Max();
        }

        public static TResult MinOrDefault<T, TResult>(this IEnumerable<T> items, Func<T, TResult> selector)
        {
            var values = items.Select(selector).ToList();
            return values.Count == 0 ? default(TResult) : values.Min();
        }

        /// <summary>
        /// Position of the first item matching the predicate, or -1.
        /// </summary>
        public static int IndexOf<T>(this IEnumerable<T> items, Func<T, bool> predicate)
        {
            var index = 0;
            foreach (var item in items)
            {
                if (predicate(item))
                    return index;
                index++;
            }
            return -1;
        }

        /// <summary>
        /// Position of the first item equal to item, or -1.
        /// </summary>
        public static int IndexOf<T>(this IEnumerable<T> items, T item)
        {
            return items.IndexOf(x => EqualityComparer<T>.Default.Equals(x, item));
        }

        /// <summary>
        /// The item before item in the list; default for the first item or one not in the list.
        /// </summary>
        public static T PreviousTo<T>(this IList<T> list, T item)
        {
            var index = list.IndexOf(item);
            return index > 0 ? list[index - 1] : default(T);
        }

        /// <summary>
        /// The item after item in the list; default for the last item or one not in the list.
        /// </summary>
        public static T NextTo<T>(this IList<T> list, T item)
        {
            var index = list.IndexOf(item);
            return index >= 0 && index < list.Count - 1 ? list[index + 1] : default(T);
        }

        /// <summary>
        /// The item before the last one.
        /// </summary>
        public static T PrevLast<T>(this IList<T> list)
        {
            return list[list.Count - 2];
        }

        /// <summary>
        /// Goes round the list once starting after the first item matching the predicate, so that
        /// item itself comes last. Nothing is yielded when no item matches.
        /// </summary>
        public static IEnumerable<T> EnumerateAllFromItem<T>(this IList<T> list, Func<T, bool> predicate)
        {
            var start = -1;
            for (var i = 0; i < list.Count; i++)
            {
                if (predicate(list[i]))
                {
                    start = i;
                    break;
                }
            }

            if (start < 0)
                yield break;

            for (var i = 1; i <= list.Count; i++)
                yield return list[(start + i) % list.Count];
        }

        public static IEnumerable<T> ToIEnumerableWithSingleItem<T>(this T item)
        {
            yield return item;
        }

        /// <summary>
        /// Yields the items until reading the next one throws; the exception then goes to onError
        /// (when given) and the sequence ends.
        /// </summary>
        public static IEnumerable<T> CatchExceptions<T>(this IEnumerable<T> items, Action<Exception> onError = null)
        {
            IEnumerator<T> enumerator;
            try
            {
                enumerator = items.GetEnumerator();
            }
            catch (Exception e)
            {
                onError?.Invoke(e);
                yield break;
            }

            using (enumerator)
            {
                while (true)
                {
                    T current;
                    try
                    {
                        if (!enumerator.MoveNext())
                            yield break;
                        current = enumerator.Current;
                    }
                    catch (Exception e)
                    {
                        onError?.Invoke(e);
                        yield break;
                    }

                    yield return current;
                }
            }
        }

        /// <summary>
        /// Removes every item matching the predicate.
        /// </summary>
        public static void RemoveAll<T>(this ICollection<T> collection, Func<T, bool> predicate)
        {
            foreach (var item in collection.Where(predicate).ToList())
                collection.Remove(item);
        }

        /// <summary>
        /// True when any item matches the predicate.
        /// </summary>
        public static bool Contains<T>(this IEnumerable<T> items, Func<T, bool> predicate)
        {
            return items.Any(predicate);
        }

        /// <summary>
        /// Removes every item matching the predicate.
        /// </summary>
        public static void Remove<T>(this ICollection<T> collection, Func<T, bool> predicate)
        {
            collection.RemoveAll(predicate);
        }

        /// <summary>
        /// Removes the last count items (fewer when the list is shorter).
        /// </summary>
        public static void RemoveLast<T>(this IList<T> list, int count = 1)
        {
            for (var i = 0; i < count && list.Count > 0; i++)
                list.RemoveAt(list.Count - 1);
        }

        /// <summary>
        /// Inserts at the front when insert is true, else appends.
        /// </summary>
        public static void AddOrInsert<T>(this IList<T> list, T item, bool insert)
        {
            if (insert)
                list.Insert(0, item);
            else
                list.Add(item);
        }

        /// <summary>
        /// The first item matching the predicate; when there is none a T is built from the
        /// constructor arguments, added and returned.
        /// </summary>
        public static T GetOrCreate<T>(this IList<T> list, Func<T, bool> predicate, params object[] constructorArgs)
        {
            foreach (var item in list)
            {
                if (predicate(item))
                    return item;
            }

            var created = (T)Activator.CreateInstance(typeof(T), constructorArgs);
            list.Add(created);
            return created;
        }

        /// <summary>
        /// True when at least count items match; stops counting once count is reached.
        /// </summary>
        public static bool CountAtLeast<T>(this IEnumerable<T> items, int count, Func<T, bool> predicate)
        {
            var found = 0;
            foreach (var item in items)
            {
                if (predicate(item) && ++found >= count)
                    return true;
            }
            return found >= count;
        }

        /// <summary>
        /// True when no item is repeated.
        /// </summary>
        public static bool IsDistinct<T>(this IEnumerable<T> items)
        {
            var seen = new HashSet<T>();
            return items.All(seen.Add);
        }

        /// <summary>
        /// Both lists hold the same items the same number of times, in any order.
        /// </summary>
        public static bool ContainstSameElementsRegardlessOrder<T>(this IList<T> list, IList<T> other)
        {
            if (ReferenceEquals(list, other))
                return true;
            if (list == null || other == null || list.Count != other.Count)
                return false;

            var counts = new Dictionary<T, int>();
            var nullCount = 0;
            foreach (var item in list)
            {
                if (item == null)
                    nullCount++;
                else
                    counts[item] = counts.TryGetValue(item, out var n) ? n + 1 : 1;
            }

            foreach (var item in other)
            {
                if (item == null)
                {
                    if (--nullCount < 0)
                        return false;
                    continue;
                }

                if (!counts.TryGetValue(item, out var n) || n == 0)
                    return false;
                counts[item] = n - 1;
            }

            return true;
        }

        /// <summary>
        /// Every subset of k items, each in the source order.
        /// </summary>
        public static IEnumerable<List<T>> GetCombo<T>(this IEnumerable<T> items, int k)
        {
            var list = items.ToList();
            var indexes = Enumerable.Range(0, k).ToArray();

            if (k > list.Count || k < 0)
                yield break;

            while (true)
            {
                yield return indexes.Select(i => list[i]).ToList();

                var position = k - 1;
                while (position >= 0 && indexes[position] == list.Count - k + position)
                    position--;

                if (position < 0)
                    yield break;

                indexes[position]++;
                for (var i = position + 1; i < k; i++)
                    indexes[i] = indexes[i - 1] + 1;
            }
        }

        /// <summary>
        /// Every unordered pair of items, in the source order.
        /// </summary>
        public static IEnumerable<T[]> GetCombo2<T>(this IEnumerable<T> items)
        {
            return items.GetCombo(2).Select(x => x.ToArray());
        }

        /// <summary>
        /// Every unordered triple of items, in the source order.
        /// </summary>
        public static IEnumerable<T[]> GetCombo3<T>(this IEnumerable<T> items)
        {
            return items.GetCombo(3).Select(x => x.ToArray());
        }

        /// <summary>
        /// The bitwise OR of each pair of masks.
        /// </summary>
        public static IEnumerable<ulong> GetCombo2Mask(this IEnumerable<ulong> masks)
        {
            return masks.GetCombo2().Select(x => x[0] | x[1]);
        }

        /// <summary>
        /// The bitwise OR of each triple of masks.
        /// </summary>
        public static IEnumerable<ulong> GetCombo3Mask(this IEnumerable<ulong> masks)
        {
            return masks.GetCombo3().Select(x => x[0] | x[1] | x[2]);
        }

        /// <summary>
        /// Appends item to every inner list, or adds a new inner list holding it when there are
        /// none.
        /// </summary>
        public static void AddToEachOrAddNew<T>(this List<List<T>> lists, T item)
        {
            if (lists.Count == 0)
            {
                lists.Add(new List<T> { item });
                return;
            }

            foreach (var list in lists)
                list.Add(item);
        }

        /// <summary>
        /// A copy of the list with item appended.
        /// </summary>
        public static List<T> CloneAndAdd<T>(this List<T> list, T item)
        {
            return new List<T>(list) { item };
        }

        public static void GetMinMax(this List<int> values, ref int min, ref int max)
        {
            if (values.Count == 0)
                return;

            min = values.Min();
            max = values.Max();
        }

        /// <summary>
        /// True when the distinct values form a run of consecutive numbers, e.g. 5, 6, 7, 8.
        /// </summary>
        public static bool IsInARowForDistinct(this List<int> values)
        {
            var distinct = values.Distinct().ToList();
            return distinct.Count > 0 && distinct.Max() - distinct.Min() == distinct.Count - 1;
        }

        /// <summary>
        /// Splits the entries into chunksCount dictionaries of nearly equal size (fewer when there
        /// are fewer entries).
        /// </summary>
        public static IEnumerable<Dictionary<TKey, TValue>> SplitOn<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, int chunksCount)
        {
            if (chunksCount <= 0)
                yield break;

            var entries = dictionary.ToList();
            var chunkSize = (int)Math.Ceiling((double)entries.Count / chunksCount);
            if (chunkSize == 0)
                yield break;

            for (var start = 0; start < entries.Count; start += chunkSize)
                yield return entries.Skip(start).Take(chunkSize).ToDictionary(kv => kv.Key, kv => kv.Value);
        }
    }
}
