/*
 * Pairs a filter short id with its StatData and reports cases over opportunities as a rounded
 * percentage.
 */
using ProtoBuf;
using System;

namespace ZenreVex.DataModel
{
    [ProtoContract]
    public struct FilterStatData
    {
        public ushort FilterShortId;
        public StatData StatData;

        public FilterStatData(ushort filterShortId, StatData statData)
        {
            FilterShortId = filterShortId;
            StatData = statData;
        }
    }

    public static class FilterStatDataExt
    {
        public static double StatValue(this FilterStatData statData)
        {
            // Zero cases returns 0 before dividing; otherwise 1 case in 3 opportunities gives
            // 33.33, which rounds to 33.
            if (statData.StatData.Cases == 0)
                return 0;

            return Math.Round((statData.StatData.Cases / (double)statData.StatData.Opportunities) * 100);
        }

        public static FilterStatData ToFsd(this StatData statData, ushort  filterShortId)
        {
            return new FilterStatData(filterShortId, statData);
        }
    }
}
