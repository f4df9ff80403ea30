using System;
using System.Collections.Generic;
using ZenreVex.Common;
using ZenreVex.Model.Interfaces;
using ProtoBuf;

namespace ZenreVex.Model
{
    /// <summary>
    /// Cell showing the postflop diagram (hands by filter groups) of one filter.
    /// </summary>
    [Serializable]
    [ProtoContract]
    public class PostflopDiagramCellContent : ProtoObject, IFilterContainer, IHasFiltersToImport
    {
        [ProtoMember(1)]
        public int FilterId { get; set; }

        [ProtoMember(2)]
        public bool IsVertical;

        [ProtoMember(3)]
        public bool ShowPercents;

        [ProtoMember(4)]
        public bool ShowHandsCount;

        [ProtoMember(5)]
        public bool ShowWeakHandsPercent;

        [ProtoMember(6)]
        public bool IndicatorsHasEqualSizes;

        [ProtoMember(7)]
        public bool DivideValuesByWtsd;

        /// <summary>
        /// A cell with any of its own options switched on is drawn by them; a cell with none
        /// follows the postflop diagram settings of the config.
        /// </summary>
        public bool IsOptionsPersonal()
        {
            return IsVertical || ShowPercents || ShowHandsCount || ShowWeakHandsPercent || IndicatorsHasEqualSizes || DivideValuesByWtsd;
        }

        public IEnumerable<int> GetFiltersToImport(HashSet<int> importedItemsIds)
        {
            if (FilterId > 0)
                yield return FilterId;
        }

        public override string ToString()
        {
            return "PostflopDiagram:" + (FilterId.GetEntity<Filter>()?.Name ?? "not found");
        }
    }
}
