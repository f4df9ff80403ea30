using System.Collections.Generic;
using System.Linq;

namespace Common
{
    public class ExpirableHashSet<T> : HashSet<T>
    {
        private readonly int _limit;
        private List<T> _items;

        /// <summary>
        /// A duplicate item is still appended to _items, so it is listed twice in the eviction
        /// order while the set holds it once.
        /// </summary>
        public void AddExpirable(T item)
        {
            Add(item);
            _items.Add(item);
            if (Count > _limit)
            {
                var removed = _items.First();
                _items.Remove(removed);
                Remove(removed);
            }
        }
    }
}
