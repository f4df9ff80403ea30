using System;
using System.Collections.Generic;
using System.Linq;

namespace Common
{
    public class ExpirableHashSet<T> : HashSet<T>
    {
        private readonly int _limit;
        private List<T> _items;

        private readonly Func<DateTime, DateTime> _getExpirationTime;
        private readonly List<DateTime> _expirationTimes;

        /// <summary>
        /// Items expire by time instead of by count: an item added at time t is dropped once
        /// getExpirationTime(t) has passed, e.g. x => x.AddSeconds(20) keeps items for 20 seconds.
        /// </summary>
        public ExpirableHashSet(Func<DateTime, DateTime> getExpirationTime)
        {
            _limit = int.MaxValue;
            _items = new List<T>();
            _getExpirationTime = getExpirationTime;
            _expirationTimes = new List<DateTime>();
        }

        /// <summary>
        /// Drops expired items before looking, so an expired item is no longer contained.
        /// </summary>
        public new bool Contains(T item)
        {
            RemoveExpired();
            return base.Contains(item);
        }

        /// <summary>
        /// A duplicate item is still appended to _items, so it is listed twice in the eviction
        /// order while the set holds it once.
        /// </summary>
        public void AddExpirable(T item)
        {
            RemoveExpired();
            Add(item);
            _items.Add(item);
            _expirationTimes.Add(_getExpirationTime(DateTime.Now));
            if (Count > _limit)
            {
                var removed = _items.First();
                _items.Remove(removed);
                Remove(removed);
            }
        }

        /// <summary>
        /// Items are kept in the order added, so the expired ones are at the front. An item added
        /// again later stays in the set until its last entry expires.
        /// </summary>
        private void RemoveExpired()
        {
            var now = DateTime.Now;
            while (_expirationTimes.Count > 0 && _expirationTimes[0] <= now)
            {
                var removed = _items[0];
                _items.RemoveAt(0);
                _expirationTimes.RemoveAt(0);
                if (!_items.Contains(removed))
                    Remove(removed);
            }
        }
    }
}
