using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Common;

namespace ZenreVex.Common.Controls.ViewModels
{
    /// <summary>
    /// Items of a scrolled list made from keys only when the list is scrolled near its end: each
    /// LoadNext call loads the following keys. A key whose item can't be loaded (LoadItem returns
    /// null or throws) is skipped.
    /// </summary>
    public abstract class ScrollableLazyObservableCollection<TKey, TItem> : ObservableCollection<TItem>
        where TItem : class
    {
        public const int DefaultPageSize = 20;

        protected readonly SessionAdvanced Log;
        private readonly List<TKey> _keys;
        private int _loadedKeysCount;

        /// <summary>
        /// initialValues, when given, are the items of the first keys, already loaded.
        /// </summary>
        protected ScrollableLazyObservableCollection(List<TKey> keys, List<TItem> initialValues = null, SessionAdvanced log = null)
        {
            _keys = keys ?? new List<TKey>();
            Log = log;

            if (initialValues != null)
            {
                foreach (var item in initialValues)
                    Add(item);
                _loadedKeysCount = Math.Min(initialValues.Count, _keys.Count);
            }
        }

        public int KeysCount => _keys.Count;

        public bool HasMoreItems => _loadedKeysCount < _keys.Count;

        public abstract TItem LoadItem(TKey key);

        /// <summary>
        /// Loads the items of the next count keys and returns how many were added.
        /// </summary>
        public int LoadNext(int count = DefaultPageSize)
        {
            var added = 0;
            foreach (var key in _keys.Skip(_loadedKeysCount).Take(count).ToList())
            {
                _loadedKeysCount++;

                TItem item;
                try
                {
                    item = LoadItem(key);
                }
                catch (Exception e)
                {
                    Log?.LogExceptionUnique("in ScrollableLazyObservableCollection.LoadNext", e);
                    continue;
                }

                if (item == null)
                    continue;

                Add(item);
                added++;
            }

            return added;
        }
    }
}
