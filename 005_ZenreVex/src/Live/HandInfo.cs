/*
 * Holds one hand's table and stake settings (room, blinds, ante, straddle, dealer seat, game
 * flags, hero) and converts them to and from the parsed Hand type and outward to a StartHandLive
 * message. FromHand fills an instance from a Hand, while ToHand and ToStartHandLive copy the
 * values back out, and Clone copies every stored property into a new instance. The derived
 * properties read blind and bet sizes from the stored amounts. Equals and GetHashCode compare and
 * hash all nineteen stored properties in the same order, so equal instances produce equal hash
 * codes.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using ZenreVex.Common;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;
using CalsaLiaLive;

namespace ZenreVex.Live
{
    public class HandInfo : IEquatable<HandInfo>
    {
        public Rooms Room { get; set; }
        public int TableSize { get; set; }
        public double Ante { get; set; }
        public double BBAmount { get; set; }
        public double SBAmount { get; set; }
        public double Straddle { get; set; }
        /// <summary>
        /// In limit games this is the big bet, e.g. BBAmount 0.5 gives 1.0; MinBet uses it.
        /// </summary>
        public double BigBetAmount => 2.0 * BBAmount;
        /// <summary>
        /// The 0.001 threshold means a tiny leftover amount such as 0.0005 counts as no straddle.
        /// </summary>
        public bool HasStraddle => Straddle > 0.001;

        public int DealerSeatNmb { get; set; }
        public DateTime StartDate { get; set; }
        public long GameNumber { get; set; }
        public string TableName { get; set; }
        public Currencies Currency { get; set; }
        public bool IsTourney { get; set; }
        public bool IsOmaha { get; set; }
        public bool IsLimit { get; set; }
        public bool IsZoom { get; set; }
        public bool IsCap { get; set; }
        public bool IsPotLimit { get; set; }
        public bool HasHero { get; set; }
        public string Heroname { get; set; }

        /// <summary>
        /// A zero blind amount is read as unknown, so both blinds must be positive.
        /// </summary>
        public bool IsBlindsKnown => this.BBAmount > 0 && this.SBAmount > 0;

        /// <summary>
        /// A DealerSeatNmb or TableSize of zero or below means seat positions cannot be worked out
        /// yet.
        /// </summary>
        public bool IsPositionsDefined => this.DealerSeatNmb > 0 && this.TableSize > 0;

        /// <summary>
        /// The straddle, when present, is the largest forced bet: BB 2 with straddle 4 gives 4, and
        /// straddle 0 gives 2.
        /// </summary>
        public double MaxBlindAmount => this.HasStraddle ? Straddle : BBAmount;
        /// <summary>
        /// Limit games open at the big bet (BB 2 gives 4); other games open at one big blind.
        /// </summary>
        public double MinBet => this.IsLimit ? this.BigBetAmount : this.BBAmount;
        /// <summary>
        /// This check uses a 0.0001 tolerance, which is smaller than the 0.001 that HasStraddle
        /// uses.
        /// </summary>
        public bool HasAnte => this.Ante > 0.0001;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public StartHandLive ToStartHandLive()
        {
            // Room becomes its integer id and Currency goes through ToCurrency; DealerSeatNmb,
            // HasHero and Heroname are not carried into the message.
            return new StartHandLive()
            {
                RoomId = (int)Room,
                TableSize = TableSize,
                Ante = Ante,
                BBAmount = BBAmount,
                SBAmount = SBAmount,
                Straddle = Straddle,
                Date = StartDate,
                GameNumber = GameNumber,
                TableName = TableName,
                Currency = Currency.ToCurrency(),
                IsTourney = IsTourney,
                IsOmaha = IsOmaha,
                IsLimit = IsLimit,
                IsZoom = IsZoom,
                IsCap = IsCap,
                IsPotLimit = IsPotLimit
            };
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static HandInfo FromHand(Hand hand)
        {
            // The dealer seat comes from the first player flagged IsDealer, and LINQ First throws
            // InvalidOperationException when no player carries that flag.
            return new HandInfo()
            {
                Room = hand.Room,
                TableSize = hand.TableSize,
                Ante = hand.Ante,
                BBAmount = hand.BBAmount,
                SBAmount = hand.SBAmount,
                Straddle = hand.Straddle,
                DealerSeatNmb = hand.Players.First(x => x.IsDealer).SeatNmb,
                StartDate = hand.DatePlayed,
                GameNumber = hand.GameNumber,
                TableName = hand.TableName,
                Currency = hand.Currency,
                IsTourney = hand.IsTourney,
                IsOmaha = hand.IsOmaha,
                IsLimit = hand.IsLimit,
                IsZoom = hand.IsZoom,
                IsCap = hand.IsCap,
                IsPotLimit = hand.IsPotLimit,
                HasHero = hand.HasHero,
                Heroname = hand.Heroname
            };
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Hand ToHand()
        {
            // DealerSeatNmb is not written back and no players are created, so a round trip
            // through FromHand and ToHand loses the dealer seat.
            return new Hand()
            {
                Room = Room,
                TableSize = TableSize,
                Ante = Ante,
                BBAmount = BBAmount,
                SBAmount = SBAmount,
                Straddle = Straddle,
                DatePlayed = StartDate,
                GameNumber = GameNumber,
                TableName = TableName,
                Currency = Currency,
                IsTourney = IsTourney,
                IsOmaha = IsOmaha,
                IsLimit = IsLimit,
                IsZoom = IsZoom,
                IsCap = IsCap,
                IsPotLimit = IsPotLimit,
                HasHero = HasHero,
                Heroname = Heroname
            };
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public HandInfo Clone()
        {
            // Copies all nineteen stored properties. The two strings are shared references, which
            // is harmless because strings are immutable.
            return new HandInfo()
            {
                BBAmount = BBAmount,
                TableSize = TableSize,
                Room = Room,
                Currency = Currency,
                Ante = Ante,
                IsOmaha = IsOmaha,
                DealerSeatNmb = DealerSeatNmb,
                GameNumber = GameNumber,
                Straddle = Straddle,
                SBAmount = SBAmount,
                Heroname = Heroname,
                IsLimit = IsLimit,
                StartDate = StartDate,
                HasHero = HasHero,
                IsZoom = IsZoom,
                TableName = TableName,
                IsCap = IsCap,
                IsPotLimit = IsPotLimit,
                IsTourney = IsTourney
            };
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool Equals(HandInfo other)
        {
            // A null argument is never equal, and the same instance always is.
            if (ReferenceEquals(null, other)) return false;
            if (ReferenceEquals(this, other)) return true;
            // Doubles are compared exactly with no tolerance, unlike HasStraddle and HasAnte, so
            // amounts that differ only by rounding are unequal. The string comparisons treat two
            // nulls as equal.
            return Room == other.Room 
                   && TableSize == other.TableSize 
                   && Ante.Equals(other.Ante) 
                   && BBAmount.Equals(other.BBAmount) 
                   && SBAmount.Equals(other.SBAmount) 
                   && Straddle.Equals(other.Straddle) 
                   && DealerSeatNmb == other.DealerSeatNmb 
                   && StartDate.Equals(other.StartDate) 
                   && GameNumber == other.GameNumber 
                   && string.Equals(TableName, other.TableName) 
                   && Currency == other.Currency 
                   && IsTourney == other.IsTourney 
                   && IsOmaha == other.IsOmaha 
                   && IsLimit == other.IsLimit 
                   && IsZoom == other.IsZoom 
                   && IsCap == other.IsCap 
                   && IsPotLimit == other.IsPotLimit 
                   && HasHero == other.HasHero 
                   && string.Equals(Heroname, other.Heroname);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            // The exact runtime types must match, so an instance of a derived type never equals an
            // instance of the base type.
            if (obj.GetType() != GetType()) return false;
            return Equals((HandInfo) obj);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override int GetHashCode()
        {
            // Unchecked lets the repeated multiply by 397 wrap on overflow instead of throwing.
            unchecked
            {
                // Fields are folded in the same order that Equals checks them; a change to one
                // method must be mirrored in the other.
                var hashCode = (int) Room;
                hashCode = (hashCode * 397) ^ TableSize;
                hashCode = (hashCode * 397) ^ Ante.GetHashCode();
                hashCode = (hashCode * 397) ^ BBAmount.GetHashCode();
                hashCode = (hashCode * 397) ^ SBAmount.GetHashCode();
                hashCode = (hashCode * 397) ^ Straddle.GetHashCode();
                hashCode = (hashCode * 397) ^ DealerSeatNmb;
                hashCode = (hashCode * 397) ^ StartDate.GetHashCode();
                hashCode = (hashCode * 397) ^ GameNumber.GetHashCode();
                // A null string contributes 0, matching Equals, where two nulls compare equal.
                hashCode = (hashCode * 397) ^ (TableName != null ? TableName.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ (int) Currency;
                hashCode = (hashCode * 397) ^ IsTourney.GetHashCode();
                hashCode = (hashCode * 397) ^ IsOmaha.GetHashCode();
                hashCode = (hashCode * 397) ^ IsLimit.GetHashCode();
                hashCode = (hashCode * 397) ^ IsZoom.GetHashCode();
                hashCode = (hashCode * 397) ^ IsCap.GetHashCode();
                hashCode = (hashCode * 397) ^ IsPotLimit.GetHashCode();
                hashCode = (hashCode * 397) ^ HasHero.GetHashCode();
                hashCode = (hashCode * 397) ^ (Heroname != null ? Heroname.GetHashCode() : 0);
                return hashCode;
            }
        }
    }
}
