using System;
using ProtoBuf;

namespace ZenreVex.DataModel
{
    /// <summary>
    /// A hand shown inside a note: its hand history and its place in the note's document.
    /// </summary>
    [Serializable]
    [ProtoContract]
    public class NotedHand
    {
        [ProtoMember(1)]
        public string Hh;

        /// <summary>
        /// Offset of the hand from the start of the document.
        /// </summary>
        [ProtoMember(2)]
        public int OffsetIndex;
    }
}
