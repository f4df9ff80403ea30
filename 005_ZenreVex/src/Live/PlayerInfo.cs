/*
 * Records each player's starting state in a hand: seat, nickname, position, dealer flag, starting
 * stack, blind and straddle posts, and hero flag. It converts to and from PlayerInHand and to
 * PlayerSeatInfoLive. In those conversions, PostedBigBlind and PostedSmallBlind map to the "First"
 * fields. It works out what a player's forced bet should be against a HandInfo. Value equality
 * covers every field, while IsSame compares only the seat.
 */
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;
using System;
using System.Linq;
using System.Runtime.CompilerServices;

namespace ZenreVex.Live
{
    public class PlayerInfo : IEquatable<PlayerInfo>
    {
        public int SeatNmb;
        public string Nickname;
        public Positions Position;
        public bool IsDealer;
        public double InitialStacksize;
        public bool PostedBigBlind;
        public bool PostedSmallBlind;
        public bool PostedBigBlindOutOfQueue;
        public bool PostedSmallBlindOutOfQueue;
        public bool PostedStraddle;
        public bool IsHero;

        public bool IsBlindPoster
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // True if any one of the five post flags is set.
                return
                    PostedBigBlind ||
                    PostedSmallBlind ||
                    PostedBigBlindOutOfQueue ||
                    PostedSmallBlindOutOfQueue ||
                    PostedStraddle;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool IsPostedBiggestBlind(HandInfo handInfo)
        {
            // When the hand has a straddle, only the straddler counts as having posted the biggest
            // blind, so a big blind poster returns false here.
            if(handInfo.HasStraddle)
            {
                if(PostedStraddle) return true;
                return false;
            }

            if(PostedBigBlind) return true;
            if(PostedBigBlindOutOfQueue) return true;
            return false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public double BlindAmount(HandInfo hand)
        {
            double r;
            // The checks run in order: big blind (normal or out of queue), then small blind, small
            // blind out of queue, then straddle. A player with both big blind and straddle set
            // gets BBAmount.
            if(PostedBigBlind || PostedBigBlindOutOfQueue) r = hand.BBAmount;
            else if(PostedSmallBlind) r = hand.SBAmount;
            else if(PostedSmallBlindOutOfQueue) r = hand.SBAmount;
            else if(PostedStraddle) r = hand.Straddle;
            else r = 0;

            // The blind is capped at the stack left after the ante and is never negative. For
            // example, BB 2, stack 1.5 and ante 0.2 gives min(2, 1.3) = 1.3. A stack of 0.1 with
            // ante 0.2 gives -0.1, which is raised to 0.
            return Math.Max(0, Math.Min(r, InitialStacksize - hand.Ante));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public CalsaLiaLive.PlayerSeatInfoLive ToPlayerSeatInfoLive()
        {
            // Position is not carried over, and InitialStacksize becomes Stacksize.
            return new CalsaLiaLive.PlayerSeatInfoLive
            {
                SeatNmb = SeatNmb, 
                Nickname = Nickname, 
                Stacksize = InitialStacksize, 
                IsDealer = IsDealer, 
                PostedSmallBlind = PostedSmallBlind, 
                PostedBigBlindOutOfQueue = PostedBigBlindOutOfQueue,
                PostedBigBlind = PostedBigBlind,
                PostedSmallBlindOutOfQueue = PostedSmallBlindOutOfQueue,
                PostedStraddle = PostedStraddle,
                IsHero = IsHero
            };
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public PlayerInHand ToPlayerInHand()
        {
            // PlayerInHand is built with a null constructor argument. The plain blind flags are
            // written to its PostedBigBlindFirst and PostedSmallBlindFirst.
            return new PlayerInHand(null)
            {
                Nickname = Nickname,
                SeatNmb = SeatNmb, 
                Position = Position, 
                IsDealer = IsDealer, 
                InitialStacksize = InitialStacksize,
                PostedBigBlindFirst = PostedBigBlind,
                PostedSmallBlindFirst = PostedSmallBlind,
                PostedBigBlindOutOfQueue = PostedBigBlindOutOfQueue,
                PostedSmallBlindOutOfQueue = PostedSmallBlindOutOfQueue,
                PostedStraddle = PostedStraddle,
                IsHero = IsHero,
            };
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static PlayerInfo FromPlayerInHand(PlayerInHand player)
        {
            // This reverses ToPlayerInHand's mapping, reading the "First" fields back into the
            // plain blind flags.
            return new PlayerInfo
            {
                SeatNmb = player.SeatNmb, 
                Nickname = player.Nickname, 
                Position = player.Position, 
                IsDealer = player.IsDealer, 
                InitialStacksize = player.InitialStacksize,
                PostedBigBlindOutOfQueue = player.PostedBigBlindOutOfQueue,
                PostedBigBlind = player.PostedBigBlindFirst,
                PostedSmallBlindOutOfQueue = player.PostedSmallBlindOutOfQueue,
                PostedSmallBlind = player.PostedSmallBlindFirst,
                PostedStraddle = player.PostedStraddle,
                IsHero = player.IsHero,
            };
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public PlayerInfo Clone()
        {
            // Returns a new instance with the same field values, so Equals on the result is true.
            return new PlayerInfo
            {
                SeatNmb = SeatNmb, 
                Nickname = Nickname, 
                Position = Position, 
                IsDealer = IsDealer, 
                InitialStacksize = InitialStacksize,
                PostedStraddle = PostedStraddle,
                PostedBigBlindOutOfQueue = PostedBigBlindOutOfQueue,
                PostedBigBlind = PostedBigBlind,
                PostedSmallBlindOutOfQueue = PostedSmallBlindOutOfQueue,
                PostedSmallBlind = PostedSmallBlind,
                IsHero = IsHero
            };
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool IsSame(PlayerInfo other)
        {
            // Only the seat number is compared, so two records for one seat with different stacks
            // or flags still match. A null argument throws NullReferenceException.
            return SeatNmb == other.SeatNmb;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string ToString()
        {
            // An Unknown position prints as "UndefinedPos"; other positions print their enum name.
            return $"Seat {SeatNmb}: {Nickname} ({InitialStacksize}) {(Position == Positions.Unknown ? "UndefinedPos" : Position.ToString())}";
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool Equals(PlayerInfo other)
        {
            // Compares all eleven fields. double.Equals is used for the stack, so two NaN stacks
            // count as equal.
            if(ReferenceEquals(null, other)) return false;
            if(ReferenceEquals(this, other)) return true;
            return
                SeatNmb == other.SeatNmb &&
                string.Equals(Nickname, other.Nickname) &&
                Position == other.Position &&
                IsDealer == other.IsDealer &&
                InitialStacksize.Equals(other.InitialStacksize) &&
                PostedBigBlind == other.PostedBigBlind &&
                PostedSmallBlind == other.PostedSmallBlind &&
                PostedBigBlindOutOfQueue == other.PostedBigBlindOutOfQueue &&
                PostedSmallBlindOutOfQueue == other.PostedSmallBlindOutOfQueue &&
                PostedStraddle == other.PostedStraddle &&
                IsHero == other.IsHero;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool Equals(object obj)
        {
            if(ReferenceEquals(null, obj)) return false;
            if(ReferenceEquals(this, obj)) return true;
            // The exact runtime type must match, so an instance of a derived type never equals a
            // plain PlayerInfo.
            if(obj.GetType() != this.GetType()) return false;
            return Equals((PlayerInfo) obj);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override int GetHashCode()
        {
            // unchecked lets the multiply-by-397 chain wrap on overflow instead of throwing. It
            // hashes the same fields Equals compares, so equal objects hash alike. Because all
            // fields are public and mutable, changing one while the object is a dictionary or set
            // key makes it unfindable.
            unchecked
            {
                var hashCode = SeatNmb;
                hashCode = (hashCode*397) ^ (Nickname != null ? Nickname.GetHashCode() : 0);
                hashCode = (hashCode*397) ^ (int)Position;
                hashCode = (hashCode*397) ^ IsDealer.GetHashCode();
                hashCode = (hashCode*397) ^ InitialStacksize.GetHashCode();
                hashCode = (hashCode*397) ^ PostedBigBlind.GetHashCode();
                hashCode = (hashCode*397) ^ PostedSmallBlind.GetHashCode();
                hashCode = (hashCode*397) ^ PostedBigBlindOutOfQueue.GetHashCode();
                hashCode = (hashCode*397) ^ PostedSmallBlindOutOfQueue.GetHashCode();
                hashCode = (hashCode*397) ^ PostedStraddle.GetHashCode();
                hashCode = (hashCode*397) ^ IsHero.GetHashCode();
                return hashCode;
            }
        }
    }
}
