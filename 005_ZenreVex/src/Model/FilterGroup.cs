using System;
using ZenreVex.Common;
using ProtoBuf;

namespace ZenreVex.Model
{
    /// <summary>
    /// A named group of hands (or of boards) for the postflop diagrams, described by the hand
    /// strength of filter FilterId and shown under Abbreviation in Color.
    /// </summary>
    [Serializable]
    [ProtoContract]
    public class FilterGroup : MultiEntity
    {
        [ProtoMember(1)]
        public int FilterId;

        [ProtoMember(2)]
        public string Abbreviation;

        [ProtoMember(3)]
        public string Color;

        /// <summary>
        /// A weak group (air, weak pairs, ...) is shown apart from the strong ones.
        /// </summary>
        [ProtoMember(4)]
        public bool IsWeak;

        /// <summary>
        /// The short id the group's statistics are stored under.
        /// </summary>
        public ushort ShortId => Id.GetFilterShortId();
    }
}
