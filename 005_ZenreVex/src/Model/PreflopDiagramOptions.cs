using System;
using System.Collections.Generic;
using ZenreVex.Common;
using ZenreVex.Model.Interfaces;
using ProtoBuf;

namespace ZenreVex.Model
{
    /// <summary>
    /// Stat page item showing the preflop diagram (169 hands) of one filter at one of the allowed
    /// sizes (PreflopDiagramSize.Id).
    /// </summary>
    [Serializable]
    [ProtoContract]
    public class PreflopDiagramOptions : ProtoObject, IFilterContainer, IHasFiltersToImport
    {
        [ProtoMember(1)]
        public int FilterId { get; set; }

        [ProtoMember(2)]
        public int SizeId;

        public PreflopDiagramOptions()
        {
        }

        public PreflopDiagramOptions(int filterId)
        {
            FilterId = filterId;
        }

        public IEnumerable<int> GetFiltersToImport(HashSet<int> importedItemsIds)
        {
            if (FilterId > 0)
                yield return FilterId;
        }
    }
}
