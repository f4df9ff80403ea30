/*
 * A protobuf-contract list capped at MaxItemsCount. AddAndRefresh appends and drops the front item
 * when the cap is exceeded. InsertAndRefresh inserts at the given index and, when over the cap,
 * removes the first element equal to the last item.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using ProtoBuf;

namespace Common
{
    [ProtoContract]
    public class ExpirableList<T> : List<T>
    {
        private int _maxItemsCount;
        public int MaxItemsCount
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _maxItemsCount; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _maxItemsCount = value; }
        }

        public void AddAndRefresh(T item)
        {
            Add(item);
            if (Count > MaxItemsCount)
            {
                Remove(this.First());
            }
        }

        public void InsertAndRefresh(int index, T item)
        {
            Insert(index, item);
            if (Count > MaxItemsCount)
            {
                Remove(this.Last());
            }
        }
    }
}
