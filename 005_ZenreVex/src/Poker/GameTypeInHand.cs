/*
 * Describes a hand's game type with flags, stakes and player counts, and is serializable with
 * protobuf. It also tests whether a parsed hand or a table title matches it. FromHand captures one
 * hand's values, and Equals compares two descriptions directly. The two Hits overloads work as
 * filters, where a zero big blind, a missing buy-in or a missing straddle loosens the match.
 */
using Common;
using ProtoBuf;
using System;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.Poker
{
    [ProtoContract]
    public class GameTypeInHand : IEquatable<GameTypeInHand>
    {
        #region Properties

        /// <summary>
        /// The ProtoMember numbers identify fields in serialized data, so renumbering one breaks
        /// reading data already written.
        /// </summary>
        [ProtoMember(1, IsRequired = true)]
        public bool IsHoldem;
        [ProtoMember(2)]
        public bool IsOmaha;

        [ProtoMember(3)]
        public bool IsNoLimit;
        [ProtoMember(4)]
        public bool IsPotLimit;
        [ProtoMember(5)]
        public bool IsLimit;

        [ProtoMember(6)]
        public bool IsCash;
        [ProtoMember(7)]
        public bool IsTourney;

        [ProtoMember(8)]
        public bool IsZoom;

        [ProtoMember(9)]
        public bool IsCap;

        [ProtoMember(10)]
        public int PlayersInHand;

        [ProtoMember(11)]
        public int TableSize;

        [ProtoMember(12)]
        public double BBAmount;

        [ProtoMember(13)]
        public double? BuyIn;

        [ProtoMember(14)]
        public double? Straddle;

        #endregion Properties

        #region Methods

        public static GameTypeInHand FromHand(ParseAndProcess.Hand hand)
        {
            // IsHoldem, IsCash and IsNoLimit are derived as negations of the hand's Omaha, tourney
            // and limit flags, and Straddle stays null when the hand has no straddle.
            var results = new GameTypeInHand
            {
                BBAmount = hand.BBAmount,
                BuyIn = hand.TournamentInfo?.BuyIn,
                IsCap = hand.IsCap,
                IsCash = !hand.IsTourney,
                TableSize = hand.TableSize,
                IsLimit = hand.IsLimit,
                IsTourney = hand.IsTourney,
                IsOmaha = hand.IsOmaha,
                IsZoom = hand.IsZoom,
                IsPotLimit = hand.IsPotLimit,
                IsHoldem = !hand.IsOmaha,
                IsNoLimit = !hand.IsPotLimit && !hand.IsLimit,
                PlayersInHand = hand.ActivePlayersCount,
                Straddle = hand.HasStraddle ? hand.Straddle : (double?)null
            };

            return results;
        }

        public bool HasStraddle
        {
            get
            {
                // A straddle of 0.001 or less, e.g. 0.0005, counts as no straddle.
                const double straddleDoubleErrorThreshold = 0.001;
                return Straddle.HasValue && Straddle.Value > straddleDoubleErrorThreshold;
            }
        }

        public bool Equals(GameTypeInHand other)
        {
            // IsCash, IsTourney and TableSize take no part in this comparison, and the three
            // amounts use tolerant equality.
            return other != null &&
                   (IsHoldem == other.IsHoldem &&
                   IsOmaha == other.IsOmaha &&
                   IsNoLimit == other.IsNoLimit &&
                   IsPotLimit == other.IsPotLimit &&
                   IsLimit == other.IsLimit &&
                   IsCap == other.IsCap &&
                   IsZoom == other.IsZoom &&
                   PlayersInHand == other.PlayersInHand &&
                   BBAmount.IsAlmostEqual(other.BBAmount) &&
                   BuyIn.IsAlmostEqual(other.BuyIn) &&
                   Straddle.IsAlmostEqual(other.Straddle));
        }

        public bool Hits(ParseAndProcess.Hand hand)
        {
            // Every flag must match exactly. PlayersInHand is compared with hand.Players.Count,
            // while FromHand stores ActivePlayersCount. A near-zero BBAmount matches any big
            // blind. A null BuyIn counts as 0, so it matches hands with no tournament info or a
            // zero buy-in, and a zero BuyIn also matches any buy-in in a Points tournament. The
            // straddle is checked only when this object HasStraddle: a stored 2.0 then matches a
            // hand straddling 2.0 but rejects a hand without one.
            if (IsHoldem == hand.IsOmaha ||
                IsOmaha != hand.IsOmaha ||
                IsNoLimit != (!hand.IsLimit && !hand.IsPotLimit) ||
                IsPotLimit != hand.IsPotLimit ||
                IsLimit != hand.IsLimit ||
                IsCash != !hand.IsTourney ||
                IsTourney != hand.IsTourney ||
                IsZoom != hand.IsZoom ||
                IsCap != hand.IsCap ||
                PlayersInHand != hand.Players.Count ||
                TableSize != hand.TableSize ||
                (!BBAmount.IsAlmostZero() && !BBAmount.IsAlmostEqual(hand.BBAmount)) ||
                (!(BuyIn ?? 0d).IsAlmostEqual(hand.TournamentInfo?.BuyIn ?? 0d) && !((BuyIn ?? 0d).IsAlmostZero() && hand.TournamentInfo?.Currency == Currencies.Points)) ||
                (HasStraddle && !(hand.HasStraddle && hand.Straddle.IsAlmostEqual(Straddle.Value))))
            {
                return false;
            }

            return true;
        }

        public bool Hits(ClientServerCommon.TableTitleData data)
        {
            // Player count, table size, zoom and straddle are not checked here. BuyIn is compared
            // with data.BuyinInCents only when it has a value, and a near-zero BBAmount again
            // matches any big blind.
            if (IsCash == data.IsTourney ||
                IsTourney != data.IsTourney ||
                IsHoldem != data.IsHoldem ||
                IsOmaha != data.IsOmaha ||
                IsNoLimit != (!data.IsLimit && !data.IsPotLimit) ||
                IsPotLimit != data.IsPotLimit ||
                IsLimit != data.IsLimit ||
                IsCap != data.IsCap ||
                (!BBAmount.IsAlmostZero() && !BBAmount.IsAlmostEqual(data.BBAmount)) ||
                (BuyIn.HasValue && !BuyIn.IsAlmostEqual(data.BuyinInCents)))
            {
                return false;
            }

            return true;
        }

        #endregion Methods
    }
}
