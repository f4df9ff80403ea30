using System;
using System.Collections.Generic;

namespace Common
{
    public class KeyValueCache<TKey,TValue>
    {
        Func<TKey, TValue> loadItemFunc;
        IItemLoader<TKey,TValue> itemsLoader;

        public Dictionary<TKey, TValue> CachedItems;

        protected IItemLoader<TKey, TValue> ItemsLoader
        {
            get { return itemsLoader; }
            set
            {
                itemsLoader = value;
                loadItemFunc = value.LoadItem;
            }
        }

        public KeyValueCache(IItemLoader<TKey,TValue> itemsLoader)
        {
            CachedItems = new Dictionary<TKey, TValue>();

            ItemsLoader = itemsLoader;
            loadItemFunc = itemsLoader.LoadItem;
        }
        public KeyValueCache(Func<TKey, TValue> loadItemFunc)
        {
            CachedItems = new Dictionary<TKey, TValue>();

            this.loadItemFunc = loadItemFunc;

        }
        public TValue FindItem(TKey key)
        {
            lock (CachedItems)
            {
                TValue val;
                CachedItems.TryGetValue(key, out val);
                return val;
            }
        }
        public virtual TValue GetItem(TKey key)
        {
            lock (CachedItems)
            {
                TValue result;
                if (CachedItems.TryGetValue(key, out result))
                    return result;
                else
                {
                    result = LoadItem(key);
                    if (!object.Equals(result, default(TValue)))
                        CachedItems.Add(key, result);
                    return result;
                }
            }

        }
        public virtual TValue LoadItem(TKey key)
        {
            return loadItemFunc(key);
        }
        public void AddToCache(TKey key, TValue value)
        {
            lock (CachedItems)
            {
                CachedItems.Add(key, value);
            }
        }
        public void RemoveFromCache(TKey key)
        {
            lock (CachedItems)
            {
                CachedItems.RemoveIfExists(key);
            }
        }
        public bool IsCached(TKey key)
        {
            lock (CachedItems)
            {
                return CachedItems.ContainsKey(key);
            }
        }

        public void Clear()
        {
            lock (CachedItems)
            {
                CachedItems.Clear();
            }
        }
    }
}
