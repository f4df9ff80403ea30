/*
 * Defines a serializable set of hand criteria and tests report hands against it. Hits runs the
 * criteria as a chain of early rejections: a boolean flag narrows only when true, a nullable
 * criterion only when non-null, and each Range is tested with a 0.00001 tolerance. HitsAllHands
 * tells whether the filter can reject anything by comparing each criterion with a freshly built
 * instance. Equals compares, field by field, the same fields HitsAllHands inspects.
 */
using System;
using ProtoBuf;
using ZenreVex.Common;
using ZenreVex.DataModel;
using ZenreVex.Poker;
using ZenreVex.Poker.Entities;

namespace ZenreVex.DataView
{
    [ProtoContract]
    public class ReportHandDataFilter : IEquatable<ReportHandDataFilter>
    {
        /// <summary>
        /// Each ProtoMember number is the field's protobuf tag, so changing or reusing a number
        /// breaks reading filters serialized earlier.
        /// </summary>
        [ProtoMember(1)] public Rooms? Room = null;
        [ProtoMember(2)] public Range FishCount = Range.Default;
        [ProtoMember(3)] public Range BbAmount = Range.Default;
        /// <summary>
        /// True means the hand must be zoom; false accepts zoom and non-zoom alike, and the other
        /// boolean flags work the same way.
        /// </summary>
        [ProtoMember(4)] public bool IsZoom = false;
        [ProtoMember(5)] public bool IsCap = false;
        [ProtoMember(6)] public bool IsLimit = false;
        [ProtoMember(7)] public bool IsPotLimit = false;
        [ProtoMember(8)] public Range PlayersInHand = Range.Player9;
        [ProtoMember(9)] public Range TableSize = Range.Player9;
        [ProtoMember(10)] public Range InitialStacksize = Range.Default;
        /// <summary>
        /// Null means no restriction, for this and the other nullable criteria.
        /// </summary>
        [ProtoMember(11)] public bool? WentToShowdown = null;
        [ProtoMember(12)] public int? DistanceToFish = null;
        [ProtoMember(13)] public Range MaxFishVpip = Range.ZeroTo100;
        [ProtoMember(14)] public bool IsNoLimit = false;
        [ProtoMember(15)] public bool IsHoldem = false;
        [ProtoMember(16)] public bool IsOmaha = false;
        /// <summary>
        /// Left at Range.Infinite, ReportFilterHelper skips session tracking entirely.
        /// </summary>
        [ProtoMember(17)] public Range CurrentSessionLengthMinutes = Range.Infinite;
        [ProtoMember(18)] public PreflopRangeHoldem PreflopRange = null;
        [ProtoMember(19)] public bool WonHand = false;
        [ProtoMember(20)] public bool SomeonePostedBlindsOutOfQueue = false;
        [ProtoMember(21)] public ReportHandDataActionFilter ActionFilter = new ReportHandDataActionFilter();
        [ProtoMember(22)] public Positions PlayerPositions = Positions.Unknown;
        [ProtoMember(23)] public Positions PositionsOfFirstRaiser = Positions.Unknown;
        [ProtoMember(24)] public bool IsInPositionFlop = false;
        [ProtoMember(25)] public bool IsOutOfPositionFlop = false;
        [ProtoMember(26)] public bool IsRegularTable = false;
        /// <summary>
        /// Hour-of-day window; both zero disables it, and a left bound greater than the right wraps
        /// past midnight.
        /// </summary>
        [ProtoMember(27)] public int DatePlayedHourLeft = 0;
        /// <summary>
        /// IsRequired makes protobuf-net write this field even when it is 0.
        /// </summary>
        [ProtoMember(28, IsRequired = true)] public int DatePlayedHourRight = 0;
        [ProtoMember(29)] public bool? HasStraddle = null;

        /// <summary>
        /// Shared instance created by the static constructor; HitsAllHands builds its own instance
        /// instead of reading this one.
        /// </summary>
        public static ReportHandDataFilter Default;

        /// <summary>
        /// Checks whether report hand data is contained in filter.
        /// </summary>
        /// <param name="data">Report hand data to check</param>
        /// <returns>Result which says whether report hand data is hit by filter</returns>
        public bool Hits(ReportHandData data)
        {
            // && binds tighter than ||, so the position test is one clause: a non-Unknown
            // PlayerPositions must intersect the hand's position. The first failing criterion
            // returns false, and later ones are not evaluated.
            if (!this.ActionFilter.Hits(data) ||
                this.PlayerPositions != Positions.Unknown &&
                !PositionExtensions.Intersect(this.PlayerPositions, data.Position))
                return false;

            if (this.PositionsOfFirstRaiser != Positions.Unknown)
            {
                // Once a first-raiser filter is set, hands with no recorded first raiser are
                // rejected.
                if (data.PositionOfFirstRaiser == null) return false;
                if (!PositionExtensions.Intersect(this.PositionsOfFirstRaiser, data.PositionOfFirstRaiser.Value))
                    return false;
            }

            if (this.IsInPositionFlop && !data.IsInPositionFlop) return false;

            // A set Room must match exactly. FishCount and BbAmount must contain the hand's
            // values, with BbAmount compared against BbAmountInDollarsOrChips.
            if (this.IsOutOfPositionFlop && !data.IsOutOfPositionFlop ||
                this.Room != null && data.Room != this.Room.Value ||
                this.FishCount.Contains(data.FishCount, 0.00001) == false ||
                this.BbAmount.Contains(data.BbAmountInDollarsOrChips, 0.00001) == false ||
                this.IsZoom && !data.IsZoom ||
                this.IsCap && !data.IsCap)
                return false;

            if (this.IsRegularTable && !data.IsRegularTable) return false;
            if (this.IsLimit && !data.IsLimit) return false;
            if (this.IsPotLimit && !data.IsPotLimit) return false;

            // IsNoLimit rejects limit and pot-limit hands, and IsHoldem is tested only as not
            // Omaha.
            if (this.IsNoLimit && (data.IsLimit || data.IsPotLimit) || this.IsHoldem && data.IsOmaha)
                return false;

            if (this.IsOmaha && !data.IsOmaha) return false;

            // PlayersInHand is matched against the initial player count. The initial stack is
            // compared in big blinds, e.g. 5000 with BBAmount 100 gives 50.
            if (this.PlayersInHand.Contains(data.InitialPlayersCount, 0.00001) == false ||
                this.TableSize.Contains(data.TableSize, 0.00001) == false ||
                this.InitialStacksize.Contains((double)data.InitialStackSize / (double)data.BBAmount, 0.00001) ==
                false)
                return false;

            if (this.WentToShowdown != null && data.WentToSd != this.WentToShowdown.Value)
                return false;

            // MaxFishVpip applies only when it does not Overlap Range.ZeroTo100. Then hands
            // without fish are rejected, along with those whose MaxFishVpip falls outside the
            // range.
            if (!this.MaxFishVpip.Overlaps(Range.ZeroTo100, 0.00001) &&
                (data.FishCount <= 0 || this.MaxFishVpip.Contains(data.MaxFishVpip, 0.00001) == false))
                return false;

            if (this.DistanceToFish != null &&
                !HitsByDistance(data.Position, data.FishPositions, data.InitialPlayersCount, data.FishCount,
                    data.HasStraddle))
                return false;

            // The range is indexed by the hand's hole-card cell number, and hands without one are
            // rejected once a range is set.
            if (this.PreflopRange != null &&
                (data.HoleCardsCellNmb == null || !this.PreflopRange.Range[data.HoleCardsCellNmb.Value]))
                return false;

            if (!HitsDatePlayedHour(data.Date)) return false;

            // Null accepts every hand; otherwise the straddle flag must match exactly.
            return this.HasStraddle == null || data.HasStraddle == this.HasStraddle.Value;
        }

        /// <summary>
        /// Check whether report hand data is contained in filter by DatePlayedHourLeft and DatePlayedHourRight
        /// </summary>
        /// <param name="datePlayed">Date when the hand was played</param>
        public bool HitsDatePlayedHour(DateTime datePlayed)
        {
            // Bounds are inclusive. Left 9 and right 17 accept hours 9 through 17, while 22 and 3
            // take the wrapping branch and accept 22, 23, 0, 1, 2 and 3.
            if (this.DatePlayedHourLeft == 0 && this.DatePlayedHourRight == 0)
                return true;

            if (DatePlayedHourLeft <= DatePlayedHourRight)
                return this.DatePlayedHourLeft <= datePlayed.Hour && datePlayed.Hour <= DatePlayedHourRight;

            return datePlayed.Hour >= DatePlayedHourLeft || datePlayed.Hour <= DatePlayedHourRight;
        }

        /// <summary>
        /// Returns true when all hands will be contained in filter 
        /// </summary>
        public bool HitsAllHands()
        {
            // The new instance supplies each Range's unrestricted default, so any range that fails
            // to Overlap its default counts as narrowing.
            var reportHandDataFilter = new ReportHandDataFilter();

            if (!this.ActionFilter.HitsAllHands() ||
                this.IsInPositionFlop ||
                this.IsOutOfPositionFlop ||
                this.Room != null ||
                this.PositionsOfFirstRaiser != Positions.Unknown ||
                this.PlayerPositions != Positions.Unknown ||
                this.FishCount.Overlaps(reportHandDataFilter.FishCount, 0.00001) == false ||
                this.BbAmount.Overlaps(reportHandDataFilter.BbAmount, 0.00001) == false ||
                this.PlayersInHand.Overlaps(reportHandDataFilter.PlayersInHand, 0.00001) == false ||
                this.TableSize.Overlaps(reportHandDataFilter.TableSize, 0.00001) == false ||
                this.InitialStacksize.Overlaps(reportHandDataFilter.InitialStacksize, 0.00001) == false ||
                this.DistanceToFish != null ||
                this.MaxFishVpip.Overlaps(reportHandDataFilter.MaxFishVpip, 0.00001) == false)
                return false;

            if (this.WentToShowdown != null || this.IsCap || this.IsLimit || this.IsZoom || this.IsRegularTable)
                return false;

            // A non-null but empty PreflopRange counts as no restriction here. Unlike Hits, this
            // also requires CurrentSessionLengthMinutes to be unrestricted, and either hour bound
            // being nonzero counts as a restriction.
            if (this.IsPotLimit || this.IsNoLimit || this.IsHoldem || this.IsOmaha ||
                this.CurrentSessionLengthMinutes.Overlaps(reportHandDataFilter.CurrentSessionLengthMinutes,
                    0.00001) == false || this.PreflopRange != null && !this.PreflopRange.IsEmpty ||
                this.DatePlayedHourRight != 0 || this.DatePlayedHourLeft != 0)
                return false;

            return this.HasStraddle == null;
        }

        /// <summary>
        /// Needs exactly one fish and known fish seats. The distance may be at most half the
        /// initial player count, rounded down, e.g. 6 players allow -3 to 3 and 5 players allow -2
        /// to 2.
        /// </summary>
        private bool HitsByDistance(Positions candicatePosition, Positions seatPositions, int initialPlayersCount,
            int fishCount, bool hasStraddle)
        {
            if (seatPositions == Positions.Unknown || fishCount != 1)
                return false;

            if (Math.Abs(this.DistanceToFish.Value) > initialPlayersCount / 2)
                return false;

            // The candidate's position is shifted by DistanceToFish through GetPositionShifted,
            // which also takes the straddle, and is AND-ed with the fish position flags. Any
            // shared bit counts as a hit.
            return ((int)seatPositions &
                    (int)PositionExtensions.GetPositionShifted(candicatePosition, this.DistanceToFish.Value,
                        initialPlayersCount, hasStraddle)) > 0;
        }

        /// <summary>
        /// other's fields are read directly, so it must not be null; PreflopRange uses
        /// object.Equals so that two nulls compare equal.
        /// </summary>
        public bool Equals(ReportHandDataFilter other)
        {
            return this.ActionFilter.Equals(other.ActionFilter) &&
                   this.Room == other.Room &&
                   this.IsInPositionFlop == other.IsInPositionFlop &&
                   this.IsOutOfPositionFlop == other.IsOutOfPositionFlop &&
                   this.PositionsOfFirstRaiser == other.PositionsOfFirstRaiser &&
                   this.PlayerPositions == other.PlayerPositions &&
                   this.FishCount.Equals(other.FishCount) &&
                   this.BbAmount.Equals(other.BbAmount) &&
                   this.IsZoom == other.IsZoom &&
                   this.IsCap == other.IsCap &&
                   this.IsRegularTable == other.IsRegularTable &&
                   this.IsLimit == other.IsLimit &&
                   this.IsPotLimit == other.IsPotLimit &&
                   this.PlayersInHand.Equals(other.PlayersInHand) &&
                   this.TableSize.Equals(other.TableSize) &&
                   this.InitialStacksize.Equals(other.InitialStacksize) &&
                   this.WentToShowdown == other.WentToShowdown &&
                   this.DistanceToFish == other.DistanceToFish &&
                   this.MaxFishVpip.Equals(other.MaxFishVpip) &&
                   this.IsNoLimit == other.IsNoLimit &&
                   this.IsHoldem == other.IsHoldem &&
                   this.IsOmaha == other.IsOmaha &&
                   this.CurrentSessionLengthMinutes.Equals(other.CurrentSessionLengthMinutes) &&
                   object.Equals(this.PreflopRange, other.PreflopRange) &&
                   this.DatePlayedHourRight == other.DatePlayedHourRight &&
                   this.DatePlayedHourLeft == other.DatePlayedHourLeft &&
                   this.HasStraddle == other.HasStraddle;
        }

        static ReportHandDataFilter()
        {
            Default = new ReportHandDataFilter();
        }
    }
}
