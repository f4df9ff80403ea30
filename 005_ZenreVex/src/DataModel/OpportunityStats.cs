/*
 * Keeps protobuf-serializable case and opportunity counts for a date range, where merging sums the
 * counts and keeps the receiver's dates; StatValue separately holds a computed value with its text
 * and counts.
 */
using System;
using Common;
using ZenreVex.Common;
using ZenreVex.Poker;
using ProtoBuf;

namespace ZenreVex.DataModel
{
    /// <summary>
    /// Serializable class to save the statistic data for the definite period
    /// </summary>
    [ProtoContract]
    public class StatDataPeriodical : ICloneable<StatDataPeriodical>
    {
        [ProtoMember(1)] public ushort StartDate;

        [ProtoMember(2)] public ushort EndDate;

        [ProtoMember(3)] public ushort Cases;

        [ProtoMember(4)] public ushort Opps;

        /// <summary>
        /// The ushort sums wrap past 65535 unless run in a checked context; returning this lets
        /// calls chain.
        /// </summary>
        public StatDataPeriodical AddData(StatDataPeriodical data)
        {
            Cases += data.Cases;
            Opps += data.Opps;

            return this;
        }

        /// <summary>
        /// The new instance starts at zero counts, so AddData copies them: Cases 3 and Opps 5
        /// become 3 and 5.
        /// </summary>
        public StatDataPeriodical Clone()
        {
            return new StatDataPeriodical
            {
                StartDate = StartDate,
                EndDate = EndDate
            }.AddData(this);
        }
    }

    public class StatValue
    {
        public string ValueString;
        public double? Value;
        public int Cases;
        public int Opps;
    }
}
