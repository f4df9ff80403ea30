/*
 * Adapts a delegate to IItemLoader: LoadItem passes the key straight to the function given at
 * construction and returns its result, with no caching or checks.
 */
using System;
using System.Collections.Concurrent;

namespace Common
{
    public class ItemLoaderLambda<TKey, TValue> : IItemLoader<TKey, TValue>
    {
        private readonly Func<TKey, TValue> _func;

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public ItemLoaderLambda(Func<TKey, TValue> func)
        {
            _func = func;
        }

        public TValue LoadItem(TKey player)
        {
            return _func(player);
        }
    }
}
