using System;
using System.Collections.Generic;

namespace Common
{
    /// <summary>
    /// Compares items by a primary key, then by a secondary key for ties, optionally in descending
    /// order. As an equality comparer it compares the primary key only.
    /// </summary>
    public class ComparerLamda<T> : IComparer<T>, IEqualityComparer<T>
    {
        private readonly Func<T, IComparable> primaryKey;
        private readonly Func<T, IComparable> secondaryKey;
        private readonly bool descending;

        public ComparerLamda(Func<T, IComparable> primaryKey, Func<T, IComparable> secondaryKey, bool descending)
        {
            this.primaryKey = primaryKey;
            this.secondaryKey = secondaryKey;
            this.descending = descending;
        }

        public int Compare(T x, T y)
        {
            var result = Compare(primaryKey(x), primaryKey(y));
            if (result == 0 && secondaryKey != null)
                result = Compare(secondaryKey(x), secondaryKey(y));

            return descending ? -result : result;
        }

        public bool Equals(T x, T y)
        {
            return Equals(primaryKey(x), primaryKey(y));
        }

        public int GetHashCode(T obj)
        {
            return primaryKey(obj)?.GetHashCode() ?? 0;
        }

        private static int Compare(IComparable a, IComparable b)
        {
            if (a == null)
                return b == null ? 0 : -1;
            return b == null ? 1 : a.CompareTo(b);
        }
    }
}
