/*
 * Describes tournament criteria that can be serialized with protobuf-net and tested against a
 * TournamentInfo. Hits requires every criterion to pass, HitsAllHands tells whether the filter is
 * still at its unrestricted defaults, and Equals compares the six fields.
 */
using System;
using System.Linq;
using ZenreVex.Common;
using ZenreVex.Poker;

namespace ZenreVex.DataView
{
    [ProtoBuf.ProtoContract]
    public class TournamentInfoFilter : IEquatable<TournamentInfoFilter>
    {
        [ProtoBuf.ProtoMember(1)]
        public Common.Range BuyIn;
        [ProtoBuf.ProtoMember(2)]
        public Common.Range InitialStacksizeInBb;
        [ProtoBuf.ProtoMember(3)]
        public bool HasBounty;
        [ProtoBuf.ProtoMember(4)]
        public Poker.Rooms? Room;
        [ProtoBuf.ProtoMember(5)]
        public Common.Range TableSize;
        [ProtoBuf.ProtoMember(6)]
        public Common.Range TotalPlayers;

        /// <summary>
        /// Starts with nothing narrowed, so a new filter hits every tournament.
        /// </summary>
        public TournamentInfoFilter()
        {
            BuyIn = Range.ZeroToInf;
            InitialStacksizeInBb = Range.ZeroToInf;
            TableSize = new Range(2, 10);
            TotalPlayers = Range.ZeroToInf;
        }

        /// <summary>
        /// Range criteria are checked with Overlaps at a 0.00001 tolerance rather than by exact
        /// equality with the defaults set in the constructor.
        /// </summary>
        public bool HitsAllHands()
            => BuyIn.Overlaps(Range.ZeroToInf, 0.00001) && InitialStacksizeInBb.Overlaps(Range.ZeroToInf, 0.00001) && HasBounty == false 
                && Room == null && TableSize.Overlaps(new Range(2, 10), 0.00001) 
                && TotalPlayers.Overlaps(Range.ZeroToInf, 0.00001);

        /// <summary>
        /// A missing BuyIn or InitialStacksizeInBb passes only if that range passes the same test
        /// HitsAllHands uses; HasBounty true demands a bounty tournament, and a null Room accepts
        /// any room.
        /// </summary>
        public bool Hits(TournamentInfo info)
            => (info.BuyIn.HasValue ? BuyIn.Contains((double)info.BuyIn.Value, 0.00001) : BuyIn.Overlaps(Range.ZeroToInf, 0.00001))
                && (info.InitialStacksizeInBb.HasValue ? InitialStacksizeInBb.Contains(info.InitialStacksizeInBb.Value, 0.00001) : InitialStacksizeInBb.Overlaps(Range.ZeroToInf, 0.00001))
                && (!HasBounty || info.HasBounty) 
                && (Room == null || info.Room == Room) && TableSize.Contains(info.TableSize, 0.00001) && TotalPlayers.Contains(info.TotalPlayers, 0.00001);

        /// <summary>
        /// Unlike the hit tests, ranges here compare with Equals and no tolerance argument.
        /// </summary>
        public bool Equals(TournamentInfoFilter other)
            => BuyIn.Equals(other.BuyIn) && InitialStacksizeInBb.Equals(other.InitialStacksizeInBb) && HasBounty == other.HasBounty && Room == other.Room && TableSize.Equals(other.TableSize)
                && TotalPlayers.Equals(other.TotalPlayers);
    }
}
