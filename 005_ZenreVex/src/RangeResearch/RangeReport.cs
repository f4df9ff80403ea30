/*
 * Describes a protobuf-serialized range report in two parts. One part is which players it covers:
 * color marker, alias, fish or reg flags, base stat ranges and a statistical expression. The other
 * is which stats to compute, from either a custom filter or a custom popup. StatsToCalculate
 * yields the filter alone if one is set, or the popup's filters, or nothing. With neither set,
 * RequiresBuiltStatsInDb is true. HitsAllPlayers checks that no player criterion is set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ProtoBuf;
using Common;
using ZenreVex.Common;
using ZenreVex.Model;
using ZenreVex.Poker;

namespace ZenreVex.RangeResearch
{
    [ProtoContract]
    public class RangeReport : MultiEntity
    {
        [ProtoMember(1)] 
        public int GameTypeOptionId;

        [ProtoMember(2)] 
        public Guid ColorMarkerId;

        [ProtoMember(3)] 
        public bool IsFish;
        
        [ProtoMember(4)] 
        public bool IsReg;

        [ProtoMember(5)]
        public BaseStatsRange BaseStatsRange = new BaseStatsRange();

        [ProtoMember(6)] 
        public StatisticalExpression Expression = new StatisticalExpression();
        
        [ProtoMember(7)] 
        public Rooms? Room;

        [ProtoMember(8)]
        public int PopupProfileId;

        [ProtoMember(9)]
        public int AliasId;

        [ProtoMember(10)]
        public Filter CustomFilter;

        [ProtoMember(11)]
        public Popup CustomPopup;

        public bool IsCustomFilterReport => CustomFilter != null;
        public bool IsCustomPopupReport => CustomPopup != null;

        public bool RequiresBuiltStatsInDb => IsCustomFilterReport == false && IsCustomPopupReport == false;
        /// <summary>
        /// Any stops at the first item, so at most one filter is resolved.
        /// </summary>
        public bool HasStatsToCalculate => StatsToCalculate.Any();

        public IEnumerable<Filter> StatsToCalculate
        {
            get
            {
                // A custom filter takes precedence, and any popup set alongside it is ignored.
                if (CustomFilter != null)
                {
                    yield return CustomFilter;
                    yield break;
                }

                if (CustomPopup != null)
                {
                    // Each enumeration passes a new empty set and resolves entities lazily.
                    // NotNull drops entries that don't resolve to a Filter.
                    foreach (var filter in CustomPopup.GetFiltersToImportDistinct(new HashSet<int>()).Select(x => x.GetEntity<Filter>()).NotNull())
                    {
                        yield return filter;
                    }
                }
            }
        }

        public bool HitsAllPlayers()
        {
            // True only if every player criterion is unset, the base stat ranges pass IsDefault,
            // and the expression has no filter ids.
            return ColorMarkerId == Guid.Empty && 
                   AliasId == 0 &&
                   IsFish == false &&
                   IsReg == false &&
                   BaseStatsRange.IsDefault() &&
                   Expression.FiltersIds.Count == 0; 
        }
    }
}
