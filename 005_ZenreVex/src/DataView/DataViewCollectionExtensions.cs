using System;
using System.Collections.Generic;
using System.Linq;
using ZenreVex.Common;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.DataView
{
    /// <summary>
    /// Collection helpers of the data views.
    /// </summary>
    public static class DataViewCollectionExtensions
    {
        /// <summary>
        /// Both lists hold the same elements as many times each, in any order; two nulls count as
        /// equal.
        /// </summary>
        public static bool ContainstSameElementsRegardlessOrder<T>(this List<T> list, List<T> other)
        {
            if (list == null || other == null)
                return list == null && other == null;

            if (list.Count != other.Count)
                return false;

            var counts = new Dictionary<T, int>();
            var nulls = 0;
            foreach (var item in list)
            {
                if (item == null)
                {
                    nulls++;
                    continue;
                }

                counts.TryGetValue(item, out var count);
                counts[item] = count + 1;
            }

            foreach (var item in other)
            {
                if (item == null)
                {
                    if (--nulls < 0)
                        return false;
                    continue;
                }

                if (!counts.TryGetValue(item, out var count) || count == 0)
                    return false;
                counts[item] = count - 1;
            }

            return true;
        }

        /// <summary>
        /// The first element of each key, in order; hashOf gives the hash of an element's key.
        /// </summary>
        public static IEnumerable<T> DistinctBy<T, TKey>(this IEnumerable<T> source, Func<T, TKey> keyOf, Func<T, int> hashOf)
        {
            var seen = new Dictionary<int, List<TKey>>();
            foreach (var item in source)
            {
                var key = keyOf(item);
                var hash = hashOf(item);
                if (!seen.TryGetValue(hash, out var keys))
                {
                    keys = new List<TKey>();
                    seen.Add(hash, keys);
                }

                if (keys.Contains(key))
                    continue;

                keys.Add(key);
                yield return item;
            }
        }

        /// <summary>
        /// Removes the first element that matches; false when none does.
        /// </summary>
        public static bool RemoveFirstIfExistst<T>(this List<T> list, Predicate<T> match)
        {
            var index = list.FindIndex(match);
            if (index < 0)
                return false;

            list.RemoveAt(index);
            return true;
        }

        /// <summary>
        /// Nickname of the first of the provider's players who sat in the hand, in the hand's room;
        /// null when none did.
        /// </summary>
        public static string GetFirstPlayerNickname(this IPlayersProvider playersProvider, Hand hand)
        {
            return playersProvider?.GetPlayers()
                .FirstOrDefault(x => x.Room == hand.Room && hand.FindPlayer(x.Nickname) != null)
                .Nickname;
        }
    }
}
