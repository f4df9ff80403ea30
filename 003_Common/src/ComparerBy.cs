/*
 * Orders items by a key that the given function takes from each item, and compares those keys with
 * the given comparer.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Common
{
    public class ComparerBy<T, K> : IComparer<T>
    {
        private readonly Func<T, K> _func;
        private readonly IComparer<K> _comparer;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ComparerBy(Func<T, K> func, IComparer<K> comparer)
        {
            _func = func;
            _comparer = comparer;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public int Compare(T x, T y)
        {
            // The key function runs twice per comparison, once for each argument. A negative
            // result puts x before y.
            return _comparer.Compare(_func(x), _func(y));
        }
    }
}
