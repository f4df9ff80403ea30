/*
 * A game-type filter that is serialized with protobuf-net, using the member numbers as its wire
 * fields. Boolean flags and numeric ranges each constrain one attribute, and Room, when set,
 * limits the filter to one room. Equals compares every member. IsSubtypeOf decides whether this
 * filter is at least as strict as another, so that anything it admits the other would also admit.
 * Hits tests one Hand against the filter by running a sequence of rejection checks, and a hand
 * that passes them all matches.
 */
using System;
using System.Runtime.CompilerServices;
using ZenreVex.Common;
using ZenreVex.ParseAndProcess;
using ProtoBuf;

namespace ZenreVex.Poker
{
    /// <summary>
    /// Describes a game-type filter; a flag left false places no constraint on that attribute. A new
    /// instance is hold'em cash no-limit or pot-limit with every range 0 to +infinity (Empty turns
    /// those three flags off).
    /// </summary>
    [ProtoContract]
    public class GameType : IEquatable<GameType>
    {
        /// <summary>
        /// Default ranges are 0 to infinity, so a new instance constrains only the three flags set
        /// here.
        /// </summary>
        public GameType()
        {
            IsHoldem = true;
            IsCash = true;
            IsNoLimitOrPotLimit = true;
            PlayersInHandRange = Range.ZeroToInf;
            BBAmountRange = Range.ZeroToInf;
            TableSizeRange = Range.ZeroToInf;
            AnteRange = Range.ZeroToInf;
        }

        [ProtoMember(1, IsRequired = true)]
        public bool IsHoldem { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        [ProtoMember(2, IsRequired = true)]
        public bool IsOmaha { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        [ProtoMember(3, IsRequired = true)]
        public bool IsNoLimit { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        [ProtoMember(4, IsRequired = true)]
        public bool IsPotLimit { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        [ProtoMember(5, IsRequired = true)]
        public bool IsLimit { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        [ProtoMember(6, IsRequired = true)]
        public bool IsCash { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        [ProtoMember(7, IsRequired = true)]
        public bool IsTourney { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        [ProtoMember(9, IsRequired = true)]
        public bool IsZoom { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        [ProtoMember(10, IsRequired = true)]
        public bool IsCap { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        [ProtoMember(11, IsRequired = true)]
        public Range PlayersInHandRange { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        [ProtoMember(12, IsRequired = true)]
        public Range BBAmountRange { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }


        /// <summary>
        /// Set means the filter accepts no-limit and pot-limit games together, as opposed to
        /// IsNoLimit or IsPotLimit, which each accept only one kind.
        /// </summary>
        [ProtoMember(13, IsRequired = true)]
        public bool IsNoLimitOrPotLimit { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        [ProtoMember(14, IsRequired = true)]
        public Range TableSizeRange { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        /// <summary>
        /// Is a public field rather than a property, but it is serialized and compared like the
        /// other members.
        /// </summary>
        [ProtoMember(15, IsRequired = true)]
        public bool HasStraddlePoster;

        [ProtoMember(16, IsRequired = true)]
        public Range AnteRange { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        /// <summary>
        /// A null value places no constraint on the room; it is optional on the wire and has no
        /// IsRequired.
        /// </summary>
        [ProtoMember(17)]
        public Rooms? Room;

        public static GameType Empty
        {
            // Each read builds a fresh instance, so callers may modify the result without
            // affecting others.
            [MethodImpl(MethodImplOptions.NoInlining)] get { return new GameType() { IsHoldem = false, IsCash = false, IsNoLimitOrPotLimit = false }; }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool Equals(GameType other)
        {
            if (IsCash != other.IsCash || IsTourney != other.IsTourney ||
                !PlayersInHandRange.Equals(other.PlayersInHandRange) || !TableSizeRange.Equals(other.TableSizeRange) ||
                IsHoldem != other.IsHoldem || IsOmaha != other.IsOmaha || IsCap != other.IsCap ||
                IsNoLimit != other.IsNoLimit || IsPotLimit != other.IsPotLimit || IsLimit != other.IsLimit)
                return false;

            if (IsZoom != other.IsZoom || !BBAmountRange.Equals(other.BBAmountRange) || HasStraddlePoster != other.HasStraddlePoster ||
                IsNoLimitOrPotLimit != other.IsNoLimitOrPotLimit)
                return false;

            if (!AnteRange.Equals(other.AnteRange))
                return false;

            // Comparison of nullable values: two null rooms are equal, and a null room never
            // equals a set one.
            return Room == other.Room;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool IsSubtypeOf(GameType other)
        {
            // Every "(!other.X || X)" term means that a flag set on other must also be set here.
            // The first term also accepts IsNoLimit: when other requires no-limit-or-pot-limit, a
            // filter with only IsNoLimit still counts as a subtype. A filter with only IsPotLimit
            // does not.
            var hasRequiredFlags =
                // IsNLH && IsNOL || IsPLH && IsNOL
                (!other.IsNoLimitOrPotLimit || IsNoLimitOrPotLimit || IsNoLimit) &&
                (!other.IsNoLimit || IsNoLimit) &&
                (!other.IsLimit || IsLimit) &&
                (!other.IsCash || IsCash) &&
                (!other.IsTourney || IsTourney) &&
                (!other.IsCap || IsCap) &&
                (!other.IsHoldem || IsHoldem) &&
                (!other.IsOmaha || IsOmaha) &&
                (!other.IsPotLimit || IsPotLimit) &&
                (!other.IsZoom || IsZoom) &&
                (other.HasStraddlePoster ? HasStraddlePoster : true);

            // A room fixed on other must match this room exactly, and a null room here does not
            // match it.
            if (other.Room != null && (other.Room != Room))
                return false;

            if (!hasRequiredFlags)
                return false;

            // PlayersInHandRange 2-10 means that there is no strict constraint on players number 
            if (!other.PlayersInHandRange.IsFrom2To10 && !other.PlayersInHandRange.Contains(PlayersInHandRange, 1e-05))
                return false;

            // TableSizeRange 2-10 means that there is no strict constraint on players number 
            if (!other.TableSizeRange.IsFrom2To10 && !other.TableSizeRange.Contains(TableSizeRange, 1e-05))
                return false;

            // Ranges of 0 to infinity on other are skipped; any other range must contain this one,
            // allowing a 1e-05 tolerance.
            if (!other.BBAmountRange.IsZeroToInf && !other.BBAmountRange.Contains(BBAmountRange, 1e-05))
                return false;

            if (!other.AnteRange.IsZeroToInf)
            {
                if (!other.AnteRange.Contains(AnteRange, 1e-05))
                    return false;
            }

            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool Hits(Hand hand)
        {
            // A tourney filter requires a tourney hand, and a cash filter rejects one. With both
            // flags set, every hand fails.
            if (IsTourney && !hand.IsTourney)
                return false;

            if (IsCash)
            {
                if (hand.IsTourney)
                    return false;
            }

            // Players in the hand and table size are checked against their ranges with a 1e-05
            // tolerance.
            if (!PlayersInHandRange.Contains(hand.Players.Count, 1e-05) || !TableSizeRange.Contains(hand.TableSize, 1e-05))
                return false;

            if (IsCap)
            {
                if (!hand.IsCap)
                    return false;
            }

            if (IsZoom && !hand.IsZoom)
                return false;

            // No-limit rejects limit and pot-limit hands, instead of requiring a no-limit flag on
            // the hand.
            if (IsNoLimit && (hand.IsLimit || hand.IsPotLimit))
                return false;

            if (IsPotLimit && !hand.IsPotLimit)
                return false;

            if (IsLimit && !hand.IsLimit)
                return false;

            // Hold'em only excludes Omaha hands, so any hand not marked Omaha passes this check.
            if (IsHoldem && hand.IsOmaha)
                return false;

            if (IsOmaha && !hand.IsOmaha)
                return false;

            if (HasStraddlePoster)
            {
                if (!hand.HasStraddle)
                    return false;
            }

            if (!BBAmountRange.Contains(hand.BBAmount, 1e-05))
                return false;

            // The ante is compared in big blinds, not as a raw amount.
            if (!AnteRange.Contains(hand.AnteInBb, 1e-05))
                return false;

            // IsNLH && IsNOL || IsPLH && IsNOL
            if (IsNoLimitOrPotLimit && (!hand.IsPotLimit && (hand.IsLimit || hand.IsCap)))
                return false;

            // Without a room, a hand that reaches this point matches.
            if (!Room.HasValue)
                return true;

            return hand.Room == Room.Value;
        }
    }
}
