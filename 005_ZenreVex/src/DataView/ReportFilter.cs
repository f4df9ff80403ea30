/*
 * Protobuf-serializable report filter made of a hand-data filter, a tournament-info filter and a
 * range for rebuy counts. The HitsAll members say whether the filter restricts nothing, so callers
 * can skip per-item checks. HitsTournament tests one tournament against the rebuy range and the
 * tournament-info filter. Equality and the hash code cover all three parts and allow null parts.
 */
using System;
using Common;
using ZenreVex.Common;
using ZenreVex.DataModel;
using ZenreVex.Poker;
using ProtoBuf;

namespace ZenreVex.DataView
{
    [ProtoContract]
    public class ReportFilter : IEquatable<ReportFilter>
    {
        [ProtoMember(1)]
        public ReportHandDataFilter ReportHandDataFilter;
        [ProtoMember(2)]
        public TournamentInfoFilter TournamentInfoFilter;
        [ProtoMember(3)]
        public Range RebuysRange;

        public ReportFilter()
        {
            ReportHandDataFilter = new ReportHandDataFilter();
            TournamentInfoFilter = new TournamentInfoFilter();
            // ZeroToInf is the range that IsRebuysRangeDefault treats as no restriction.
            RebuysRange = Range.ZeroToInf;
        }

        public bool IsRebuysRangeDefault => RebuysRange.Overlaps(Range.ZeroToInf, 0.00001);

        public bool HitsAllHands() => this.ReportHandDataFilter.HitsAllHands() && this.TournamentInfoFilter.HitsAllHands() && IsRebuysRangeDefault;

        /// <summary>
        /// Unlike HitsAllHands, this ignores ReportHandDataFilter, so a restriction only on hand
        /// data still hits all tournaments.
        /// </summary>
        public bool HitsAllTournaments() => IsRebuysRangeDefault && this.TournamentInfoFilter.HitsAllHands();

        public bool HitsTournament(PlayerTournamentSummary summary, TournamentInfo tournamentInfo)
        {
            if (tournamentInfo == null)
                throw new ArgumentNullException(nameof(tournamentInfo));
            // The rebuy count is tested with the same 0.00001 tolerance used for the default-range
            // check.
            return RebuysRange.Contains(summary.RebuysCount, 0.00001) && this.TournamentInfoFilter.Hits(tournamentInfo);
        }

        public bool Equals(ReportFilter other)
        {
            if (other == null) return false;
            if (ReferenceEquals(this, other)) return true;

            // Two null sub-filters count as equal; a null on only one side makes the filters
            // differ.
            return (ReportHandDataFilter == null ? other.ReportHandDataFilter == null : other.ReportHandDataFilter != null && ReportHandDataFilter.Equals(other.ReportHandDataFilter))
                && (TournamentInfoFilter == null ? other.TournamentInfoFilter == null : other.TournamentInfoFilter != null && TournamentInfoFilter.Equals(other.TournamentInfoFilter))
                && RebuysRange.Equals(other.RebuysRange);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            // The exact runtime type must match, so an instance of a derived type never equals a
            // plain ReportFilter.
            if (obj.GetType() != this.GetType()) return false;
            return Equals((ReportFilter)obj);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // Mixes the three part hashes with the multiplier 397 and uses 0 for a null part,
                // in line with Equals; unchecked lets the multiplication wrap on overflow instead
                // of throwing.
                return (((this.ReportHandDataFilter != null ? this.ReportHandDataFilter.GetHashCode() : 0) * 397)
                    ^ (TournamentInfoFilter != null ? TournamentInfoFilter.GetHashCode() : 0)) * 397
                    ^ (RebuysRange != null ? RebuysRange.GetHashCode() : 0);
            }
        }
    }
}
