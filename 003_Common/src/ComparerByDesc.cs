/*
 * Orders items by a key in descending order: the keys come from the given function and go to the
 * given comparer with the arguments swapped.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Common
{
    public class ComparerByDesc<T, K> : IComparer<T>
    {
        private readonly Func<T, K> _func;
        private readonly IComparer<K> _comparer;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ComparerByDesc(Func<T, K> func, IComparer<K> comparer)
        {
            _func = func;
            _comparer = comparer;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public int Compare(T x, T y)
        {
            // Swapping y and x reverses the sign. With keys 3 and 5 and the default int comparer,
            // the result is positive, so the item with key 5 sorts first.
            return _comparer.Compare(_func(y), _func(x));
        }
    }
}
