using System;
using ProtoBuf;

namespace ZenreVex.DataModel
{
    /// <summary>
    /// A player's result in one tournament.
    /// </summary>
    [Serializable]
    [ProtoContract]
    public class PlayerTournamentSummary
    {
        [ProtoMember(1)]
        public long TournamentId;

        [ProtoMember(2)]
        public DateTime DateStart;

        [ProtoMember(3)]
        public DateTime DateEnd;

        /// <summary>
        /// Finishing place; 0 when unknown.
        /// </summary>
        [ProtoMember(4)]
        public int Place;

        [ProtoMember(5)]
        public double Prize;

        [ProtoMember(6)]
        public int RebuysCount;
    }
}
