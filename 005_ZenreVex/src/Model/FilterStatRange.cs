using System;
using ZenreVex.Common;
using ProtoBuf;

namespace ZenreVex.Model
{
    /// <summary>
    /// A condition on a player's stat, attached to an action of a filter: the value of filter
    /// FilterId must lie in Range, with at least MinOpportuniesCount opportunities.
    /// </summary>
    [Serializable]
    [ProtoContract]
    public class FilterStatRange
    {
        [ProtoMember(1)]
        public int FilterId;

        /// <summary>
        /// Stat values are percents, so a new condition spans 0 to 100.
        /// </summary>
        [ProtoMember(2)]
        public Range Range = new Range(0, 100);

        [ProtoMember(3)]
        public int MinOpportuniesCount;

        /// <summary>
        /// For example "VPIP: 20 - 40 (10 opps min)".
        /// </summary>
        public string GetDescription()
        {
            string name = FilterId.GetEntity<Filter>()?.Name ?? FilterId.ToString();
            string description = name + ": " + Range.ToStringRounded();

            return MinOpportuniesCount > 0 ? description + " (" + MinOpportuniesCount + " opps min)" : description;
        }
    }
}
