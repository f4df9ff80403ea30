/*
 * A dictionary that also records its keys in insertion order; AddExpirable adds an entry and, once
 * Count exceeds _limit, removes the oldest recorded key from both.
 */
using System.Collections.Generic;
using System.Linq;

namespace Common
{
    public class ExpirableDictionary<TKey, TValue> : Dictionary<TKey, TValue>
    {
        private readonly int _limit;
        private List<TKey> _items;

        public void AddExpirable(TKey key, TValue value)
        {
            Add(key, value);
            _items.Add(key);
            if (Count > _limit)
            {
                var removed = _items.First();
                _items.Remove(removed);
                Remove(removed);
            }
        }
    }
}
