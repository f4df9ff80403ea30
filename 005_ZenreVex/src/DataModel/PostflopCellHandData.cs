using System;
using ZenreVex.Common;
using ZenreVex.Model;
using ProtoBuf;

namespace ZenreVex.DataModel
{
    /// <summary>
    /// One hand of a postflop diagram in one filter group (and one board group) it hit.
    /// </summary>
    [Serializable]
    [ProtoContract]
    public class PostflopCellHandData
    {
        [ProtoMember(1)]
        public int HandId;

        /// <summary>
        /// Short id of the FilterGroup (hand group) the hand hit.
        /// </summary>
        [ProtoMember(2)]
        public int FilterGroupId;

        /// <summary>
        /// Short id of the board group the hand hit; 0 for none.
        /// </summary>
        [ProtoMember(3)]
        public ushort BoardGroupId;

        [ProtoMember(4)]
        public bool VsHero;

        [ProtoMember(5)]
        public int DatePlayed;

        [ProtoMember(6)]
        public int BetSizingId;

        [ProtoMember(7)]
        public double ActionProfit;

        [ProtoMember(8)]
        public bool FacedRaiseOrBet;

        [ProtoMember(9)]
        public byte HeroId;

        public FilterGroup Group => FilterGroupId.GetFilterGroupLongId().GetEntity<FilterGroup>();
    }
}
