using System;
using System.Collections.Generic;
using System.Linq;
using ZenreVex.Common;
using ZenreVex.Model.Interfaces;
using ProtoBuf;

namespace ZenreVex.Model
{
    /// <summary>
    /// Stat cell of one kind of stat: StatCellContent&lt;Filter&gt; or
    /// StatCellContent&lt;ExpressionStat&gt;.
    /// </summary>
    [Serializable]
    [ProtoContract]
    public class StatCellContent<T> : StatCellContent, IMultiEntityContainer<T> where T : MultiEntity
    {
        public StatCellContent()
        {
        }

        public StatCellContent(int entityId)
        {
            EntityId = entityId;
        }

        public StatCellContent(T entity)
        {
            EntityId = entity.Id;
        }

        /// <summary>
        /// The stat's own filters (a filter itself, the filters of an expression stat) come
        /// first, then those of the colour dependency and the assigned popup.
        /// </summary>
        public override IEnumerable<int> GetFiltersToImport(HashSet<int> importedItemsIds)
        {
            var own = EntityId.GetEntity<T>() as IHasFiltersToImport;
            var ownIds = own?.GetFiltersToImport(importedItemsIds) ?? Enumerable.Empty<int>();

            return ownIds.Concat(base.GetFiltersToImport(importedItemsIds));
        }

        public override string ToString()
        {
            return typeof(T).Name + ":" + (EntityId.GetEntity<T>()?.Name ?? "not found");
        }
    }
}
