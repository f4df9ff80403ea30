using System;
using System.Collections.Generic;
using System.Linq;
using ZenreVex.Common;
using ZenreVex.Model.Interfaces;
using ProtoBuf;

namespace ZenreVex.Model
{
    /// <summary>
    /// One tab of a popup: its Title and the items placed on it.
    /// </summary>
    [Serializable]
    [ProtoContract]
    public class StatPage : MultiEntity, IHasFiltersToImport, IHasDisplayFilters, IHasRequiredStatsToImport
    {
        [ProtoMember(1)]
        public string Title;

        [ProtoMember(2)]
        public List<StatPageItem> StatPageItems = new List<StatPageItem>();

        /// <summary>
        /// A deep copy (through protobuf), so the copy shares nothing with this page.
        /// </summary>
        public StatPage Clone()
        {
            return ProtoBuf.Serializer.DeepClone(this);
        }

        public IEnumerable<int> GetFiltersToImport(HashSet<int> importedItemsIds)
        {
            return StatPageItems.SelectMany(x => x.GetFiltersToImport(importedItemsIds));
        }

        public IEnumerable<int> GetDisplayFiltersIds()
        {
            return StatPageItems.SelectMany(x => x.GetDisplayFiltersIds());
        }

        public IEnumerable<RequiredStats> GetRequiredStatsToImport()
        {
            return StatPageItems.SelectMany(x => x.GetRequiredStatsToImport());
        }

        public override string ToString()
        {
            return Title;
        }
    }
}
