using System;
using System.Linq;
using Common;
using ZenreVex.ParseAndProcess;
using ProtoBuf;

namespace ZenreVex.Poker
{
    /// <summary>
    /// What is known about one tournament, gathered from its hands and its summary: buy-in (rake
    /// included), size, format and starting stack.
    /// </summary>
    [Serializable]
    [ProtoContract]
    public class TournamentInfo : IHasId<long>, IHasCurrency
    {
        [ProtoMember(1)]
        public long Id { get; set; }

        [ProtoMember(2)]
        public Rooms Room;

        [ProtoMember(3, IsRequired = true)]
        public Currencies Currency { get; set; }

        /// <summary>
        /// Buy-in with the rake included; null when unknown.
        /// </summary>
        [ProtoMember(4)]
        public double? BuyIn;

        [ProtoMember(5)]
        public double? Rake;

        [ProtoMember(6)]
        public TournamentSpeedTypes SpeedType;

        [ProtoMember(7)]
        public int TableSize;

        /// <summary>
        /// Players who entered; 0 when unknown.
        /// </summary>
        [ProtoMember(8)]
        public int TotalPlayers;

        /// <summary>
        /// Multi-table tournament; null until it could be told.
        /// </summary>
        [ProtoMember(9)]
        public bool? IsMtt;

        [ProtoMember(10)]
        public bool HasBounty;

        [ProtoMember(11)]
        public bool IsDoubleOrNothing;

        [ProtoMember(12)]
        public bool IsOmaha;

        [ProtoMember(13)]
        public bool IsLimit;

        [ProtoMember(14)]
        public string UniqueTournamentName { get; set; }

        /// <summary>
        /// Starting stack in chips; 0 when unknown.
        /// </summary>
        [ProtoMember(15)]
        public short InitialStacksize;

        /// <summary>
        /// Big blind of the first level; 0 when unknown.
        /// </summary>
        [ProtoMember(16)]
        public short InitialBbAmount;

        public long TournamentId => Id;

        public double? BuyInWithRake => BuyIn;

        /// <summary>
        /// The starting stack in big blinds; null when either part is unknown.
        /// </summary>
        public double? InitialStacksizeInBb => InitialStacksize > 0 && InitialBbAmount > 0 ? (double)InitialStacksize / InitialBbAmount : (double?)null;

        /// <summary>
        /// A number standing for UniqueTournamentName (the same name always gives the same number);
        /// 0 when there is no name.
        /// </summary>
        public int UniqueTournamentNameId
        {
            get
            {
                if (string.IsNullOrEmpty(UniqueTournamentName))
                    return 0;

                // FNV-1a, so the number does not change between runs.
                unchecked
                {
                    uint hash = 2166136261;
                    foreach (char c in UniqueTournamentName)
                        hash = (hash ^ c) * 16777619;

                    return hash == 0 ? 1 : (int)hash;
                }
            }
        }

        /// <summary>
        /// With the number of players known, a tournament with more players than seats at the
        /// hand's table is a multi-table one.
        /// </summary>
        public void DetectIsMtt(Hand hand)
        {
            if (TotalPlayers > 0)
                IsMtt = TotalPlayers > hand.TableSize;
        }
    }
}
