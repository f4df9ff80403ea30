/*
 * Small data types for player statistics: an ordering for tournament summaries, per-cell and
 * per-range counts of preflop hands, a protobuf-stored tally of cases against opportunities per
 * hero, and a holder for action profit figures. The types share no state and need no call order,
 * and StatVsHeroData is the only one marked for serialization.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common;
using ZenreVex.DataView;
using ZenreVex.Poker.Entities;
using ProtoBuf;

namespace ZenreVex.DataModel
{
    public class PlayerTournamentSummaryComparer : IComparer<PlayerTournamentSummary>
    {
        /// <summary>
        /// Orders by DateStart first and uses TournamentId only to break ties, so summaries with
        /// equal start dates still get a fixed order. A null on either side throws rather than
        /// sorting first or last.
        /// </summary>
        public int Compare(PlayerTournamentSummary x, PlayerTournamentSummary y)
        {
            if (x == null)
                throw new ArgumentNullException("x");

            if (y == null)
                throw new ArgumentNullException("y");

            if (x.DateStart != y.DateStart)
                return x.DateStart.CompareTo(y.DateStart);

            return x.TournamentId.CompareTo(y.TournamentId);
        }
    }

    public class PreflopCellHandsCountInfo
    {
        public bool HasHands => HandsCount > 0;

        public int HandsCount;

        public double WeightedHandsCount { get => _weightedHandsCount; set => _weightedHandsCount = value; }

        public PreflopRangeCellHoldem Cell;

        private double _weightedHandsCount;

        public override string ToString() => string.Format("{0}: {1}", Cell, HandsCount);
    }

    public class PreflopRangeHandsCountInfo
    {
        public List<PreflopCellHandsCountInfo> Cells;

        public PreflopRangeHandsCountInfo(List<PreflopCellHandsCountInfo> cells)
        {
            Cells = cells;
            // Sums the weights of cells that have hands but divides by the count of all cells, so
            // empty cells pull the average down: weights 2 and 4 plus one empty cell give 6 / 3 =
            // 2. An empty list yields NaN.
            _averageWeightedCellCount = cells.Where(x => x.HasHands).Sum(x => x.WeightedHandsCount) / cells.Count;
            _isEmpty = cells.All(x => !x.HasHands);
        }

        public bool IsEmpty => _isEmpty;

        private readonly bool _isEmpty;

        public double AverageWeightedCellCount => _averageWeightedCellCount;

        private readonly double _averageWeightedCellCount;
    }

    /// <summary>
    /// Protobuf field numbers 1 to 3 define the stored form, and renumbering them breaks data that
    /// is already serialized.
    /// </summary>
    [ProtoContract]
    public class StatVsHeroData
    {
        [ProtoMember(1)]
        public byte HeroId;

        [ProtoMember(2)]
        public int Cases;
        [ProtoMember(3)]
        public int Opps;

        public StatValue StatValue => StatValueHelper.GetStatValue(Cases, Opps);

        public void Increment(StatVsHeroData other)
        {
            Cases += other.Cases;
            Opps += other.Opps;

            // The check runs after both sums are updated, so when it throws, the fields already
            // hold the combined values.
            if (Cases > Opps)
                throw new InvalidOperationException($"Cases = {Cases} can't be greater than Opps = {Opps}");
        }

        public void Increment(int cases, int opps)
        {
            Cases += cases;
            Opps += opps;

            if (Cases > Opps)
                throw new InvalidOperationException($"Cases = {Cases} can't be greater than Opps = {Opps}");
        }

        public StatVsHeroData Clone()
        {
            return new StatVsHeroData
            {
                HeroId = HeroId,
                Cases = Cases,
                Opps = Opps,
            };
        }
    }

    public class ActionProfitData
    {
        public double ActionProfit;

        public double Dispersion;

        public List<double> ProfitByHands;
    }
}
