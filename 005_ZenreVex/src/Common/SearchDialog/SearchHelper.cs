using System;
using System.Collections.Generic;
using System.Linq;

namespace ZenreVex.Common.SearchDialog
{
    public static class SearchHelper
    {
        /// <summary>
        /// The entries whose text contains the query, ignoring case, at most maxCount of them.
        /// Entries whose text starts with the query come first; otherwise the source order is kept.
        /// An empty query matches everything.
        /// </summary>
        public static IEnumerable<T> SearchByContain<T>(string query, IEnumerable<T> source, Func<T, string> getText, int maxCount)
        {
            if (string.IsNullOrEmpty(query))
                return source.Take(maxCount).ToList();

            var matches = source
                .Select(x => new { Item = x, Index = IndexOf(getText(x), query) })
                .Where(x => x.Index >= 0)
                .ToList();

            return matches.Where(x => x.Index == 0)
                          .Concat(matches.Where(x => x.Index > 0))
                          .Take(maxCount)
                          .Select(x => x.Item)
                          .ToList();
        }

        /// <summary>
        /// Whether text contains the query, ignoring case; an empty query matches any text.
        /// </summary>
        public static bool IsMatch(string text, string query)
        {
            return string.IsNullOrEmpty(query) || IndexOf(text, query) >= 0;
        }

        private static int IndexOf(string text, string query)
        {
            return text?.IndexOf(query, StringComparison.OrdinalIgnoreCase) ?? -1;
        }
    }
}
