using System;
using System.Collections.Generic;
using ZenreVex.Common;
using ZenreVex.Model.Interfaces;
using ProtoBuf;

namespace ZenreVex.Model
{
    /// <summary>
    /// Stat page item listing the player's hands that hit one filter.
    /// </summary>
    [Serializable]
    [ProtoContract]
    public class HandsContainer : ProtoObject, IFilterContainer, IHasFiltersToImport
    {
        [ProtoMember(1)]
        public int FilterId { get; set; }

        public IEnumerable<int> GetFiltersToImport(HashSet<int> importedItemsIds)
        {
            if (FilterId > 0)
                yield return FilterId;
        }
    }
}
