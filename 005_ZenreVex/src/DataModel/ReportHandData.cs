/*
 * Defines a compact, protobuf-serializable record of one player's result in one hand, which
 * FromHand builds from a parsed Hand and PlayerInHand. Most descriptive facts are packed into two
 * 64-bit fields: BitData holds table and game attributes, and FilterData holds per-street action
 * rows, the hole-card cell and other filter keys. Each property reads or writes its own bit range
 * through BitHelper. Cash amounts are kept as integer hundredths and tournament amounts as whole
 * chips, and derived properties such as BbAmountInDollarsOrChips undo that scaling. CompareTo
 * orders records by date and then hand id, and DollarToUnits converts a stored amount using
 * configured currency ratios.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using Common;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.Database;
using ZenreVex.DataView;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;
using ProtoBuf;

namespace ZenreVex.DataModel
{
    /// <summary>
    /// The numbers in the ProtoMember attributes are protobuf field tags, and stored records are
    /// read back by tag, so an existing tag must keep its field and must not be reused for another
    /// one.
    /// </summary>
    [ProtoContract]
    public struct ReportHandData : IComparable<ReportHandData>
    {
        [ProtoMember(1)] public DateTime Date; // 8 bytes

        [ProtoMember(2)] public int HandId;

        /// <summary>
        /// FromHand stores cash winnings times 100, rounded, and tournament winnings as chips cast
        /// to int; for example, 12.34 won at a cash table is stored as 1234.
        /// </summary>
        [ProtoMember(3)] public int AmountWon;

        /// <summary>
        /// Uses the same scaling as AmountWon: hundredths for cash, whole chips for tournaments.
        /// </summary>
        [ProtoMember(4)] public int AllInEvDiff;

        /// <summary>
        /// Holds the hash code of the table name rather than the name itself.
        /// </summary>
        [ProtoMember(5)] public int TableNameMask;

        /// <summary>
        /// Uses the same scaling as AmountWon, which lets AmountWonInBb divide the two directly.
        /// </summary>
        [ProtoMember(6)] public int BBAmount;

        [ProtoMember(7)] public int InitialStackSize;

        /// <summary>
        /// The highest VPIP found among the opponents FromHand treats as fish, truncated to a byte;
        /// it is 0 when none of them had stats.
        /// </summary>
        [ProtoMember(8)] public byte MaxFishVpip;

        /// <summary>
        /// Bit layout: 0-2 flags, 3-13 fish mask, 14-17 hero position index, 18-21 fallback room,
        /// 22-24 table size, 25-27 initial players, 28-30 flags, 31-33 currency, 34-35 ten-seat
        /// flags, 36 Omaha, 37-43 room, 44 straddle, 45 currency high flag. A new field must use
        /// bits outside these ranges.
        /// </summary>
        [ProtoMember(9)] public long BitData;

        /// <summary>
        /// Set only for tournament hands; it stays 0 for cash hands.
        /// </summary>
        [ProtoMember(10)] public long TournamentId;

        /// <summary>
        /// Bit layout: 0-4 preflop row, 5-10 flop row, 11-16 turn row, 17-22 river row, 23-38
        /// hole-card cell, 39-40 last street, 41 all-in flag, 42-43 all-in street, 44-46 flags,
        /// 47-50 preflop facing, 51-52 players on flop, 53 out-of-queue blinds, 54-57 first raiser.
        /// </summary>
        [ProtoMember(11)] public long FilterData;

        /// <summary>
        /// Stored in hundredths for cash hands; FromHand always sets it to 0 for tournaments.
        /// </summary>
        [ProtoMember(12)] public int RakePaid;

        public bool IsZoom
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => BitHelper.GetBoolFromBits(BitData, 0);
            [MethodImpl(MethodImplOptions.NoInlining)]
            set => BitData = BitHelper.SetBool(BitData, 0, value);
        }

        public bool IsCap
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => BitHelper.GetBoolFromBits(BitData, 1);
            [MethodImpl(MethodImplOptions.NoInlining)]
            set => BitData = BitHelper.SetBool(BitData, 1, value);
        }

        public bool IsLimit
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => BitHelper.GetBoolFromBits(BitData, 2);
            [MethodImpl(MethodImplOptions.NoInlining)]
            set => BitData = BitHelper.SetBool(BitData, 2, value);
        }

        /// <summary>
        /// Number of fish at table
        /// </summary>
        public int FishCount
        {
            // Derived from a bit count of the fish position mask, so each fish seat counts once.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => BitHelper.GetBitsCount((int)FishPositions, true);
        }

        /// <summary>
        /// Positions of fish at table
        /// </summary>
        public Positions FishPositions
        {
            // The mask is 11 bits wide starting at bit 3, so any position flag above bit 10 is
            // dropped on write.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => (Positions)BitHelper.GetBits(BitData, 11, 3);
            [MethodImpl(MethodImplOptions.NoInlining)]
            set => BitData = BitHelper.SetBits(BitData, (long)value, 11, 3);
        }

        /// <summary>
        /// Hero position at table
        /// </summary>
        public Positions Position
        {
            // Only the bit index of the flag is stored, in 4 bits. For example, a position of 8
            // stores log2(8) = 3, and 1 << 3 gives 8 back. A value with several flags set does not
            // survive the round trip.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => (Positions)(1 << (int)BitHelper.GetBits(BitData, 4, 14));
            [MethodImpl(MethodImplOptions.NoInlining)]
            set => BitData = BitHelper.SetBits(BitData, (long)Math.Log((int)value, 2), 4, 14);
        }

        public int TableSize
        {
            // Three bits cover sizes 2 to 9, stored as size minus 2, and bit 34 marks a ten-seat
            // table; for example, 6 is stored as 4 and read back as 4 + 2.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => BitHelper.GetBoolFromBits(BitData, 34) ? 10 : (int)BitHelper.GetBits(BitData, 3, 22) + 2;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Writing 10 sets only bit 34 and leaves the 3-bit field as it is.
                if (value != 10)
                    BitData = BitHelper.SetBits(BitData, value - 2, 3, 22);
                else
                    BitData = BitHelper.SetBool(BitData, 34, true);
            }
        }

        public int InitialPlayersCount
        {
            // Uses the same scheme as TableSize, with bits 25-27 for counts 2 to 9 and bit 35 for
            // 10.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => BitHelper.GetBoolFromBits(BitData, 35) ? 10 : (int)BitHelper.GetBits(BitData, 3, 25) + 2;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (value != 10)
                    BitData = BitHelper.SetBits(BitData, value - 2, 3, 25);
                else
                    BitData = BitHelper.SetBool(BitData, 35, true);
            }
        }

        public bool WentToSd
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => BitHelper.GetBoolFromBits(BitData, 28);
            [MethodImpl(MethodImplOptions.NoInlining)]
            set => BitData = BitHelper.SetBool(BitData, 28, value);
        }

        public bool IsTourney
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => BitHelper.GetBoolFromBits(BitData, 29);
            [MethodImpl(MethodImplOptions.NoInlining)]
            set => BitData = BitHelper.SetBool(BitData, 29, value);
        }

        public bool IsPotLimit
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => BitHelper.GetBoolFromBits(BitData, 30);
            [MethodImpl(MethodImplOptions.NoInlining)]
            set => BitData = BitHelper.SetBool(BitData, 30, value);
        }

        public Currencies Currency
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Three bits hold values 0 to 7, and bit 45 adds 7, so values up to 14 fit.
                var res = BitHelper.GetBits(BitData, 3, 31);
                if (BitHelper.GetBoolFromBits(BitData, 45))
                    res += 7;
                return (Currencies)res;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Values above 7 set bit 45 and store value minus 7; for example, 9 stores 2 with
                // the flag, and the getter returns 2 + 7. A value of exactly 7 is stored directly
                // without the flag.
                BitData = BitHelper.SetBool(BitData, 45, (int)value > 7);
                BitData = BitHelper.SetBits(BitData, (long)((int)value > 7 ? value - 7 : value), 3, 31);
            }
        }

        /// <summary>
        /// True if the game variation is Omaha, False if NL Hold'em
        /// </summary>
        public bool IsOmaha
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => BitHelper.GetBoolFromBits(BitData, 36);
            [MethodImpl(MethodImplOptions.NoInlining)]
            set => BitData = BitHelper.SetBool(BitData, 36, value);
        }

        public Rooms Room
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // When the 7-bit room field at bit 37 is zero, the 4-bit field at bit 18 is read
                // instead. The setter writes only the 7-bit field.
                if (BitHelper.GetBits(BitData, 7, 37) == 0)
                    return (Rooms)BitHelper.GetBits(BitData, 4, 18);
                return (Rooms)BitHelper.GetBits(BitData, 7, 37);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set => BitData = BitHelper.SetBits(BitData, (long)value, 7, 37);
        }
        
        public bool HasStraddle
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => BitHelper.GetBoolFromBits(BitData, 44);
            [MethodImpl(MethodImplOptions.NoInlining)]
            set => BitData = BitHelper.SetBool(BitData, 44, value);
        }

        public double BbAmountInDollarsOrChips
        {
            // Tournament BB is already in chips; a cash BB of 50 hundredths reads as 0.5.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => IsTourney ? BBAmount : BBAmount / 100.0;
        }

        public double AmountWonInBb
        {
            // Both fields share one scale, so the units cancel; AmountWon 1234 with BBAmount 50
            // gives 24.68. A zero BBAmount yields infinity or NaN because this is double division.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => 1.0 * AmountWon / BBAmount;
        }

        public bool IsRegularTable
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => !IsCap && !IsZoom;
        }

        public PreflopActionRows PreflopActionRow
        {
            // Five bits limit preflop row values to 0 to 31.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => (PreflopActionRows)BitHelper.GetBits(FilterData, 5, 0);
            [MethodImpl(MethodImplOptions.NoInlining)]
            set => FilterData = BitHelper.SetBits(FilterData, (long)value, 5, 0);
        }

        public PostflopActionRows FlopActionRow
        {
            // Six bits limit postflop row values to 0 to 63. The turn and river rows use the same
            // width at bits 11 and 17.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => (PostflopActionRows)BitHelper.GetBits(FilterData, 6, 5);
            [MethodImpl(MethodImplOptions.NoInlining)]
            set => FilterData = BitHelper.SetBits(FilterData, (long)value, 6, 5);
        }

        public PostflopActionRows TurnActionRow
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => (PostflopActionRows)BitHelper.GetBits(FilterData, 6, 11);
            [MethodImpl(MethodImplOptions.NoInlining)]
            set => FilterData = BitHelper.SetBits(FilterData, (long)value, 6, 11);
        }

        public PostflopActionRows RiverActionRow
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => (PostflopActionRows)BitHelper.GetBits(FilterData, 6, 17);
            [MethodImpl(MethodImplOptions.NoInlining)]
            set => FilterData = BitHelper.SetBits(FilterData, (long)value, 6, 17);
        }

        /// <summary>
        /// Cell number in preflop range
        /// https://www.solverstudy.com/wp-content/uploads/2017/06/preflop_hand_encoding-1024x550.png
        /// </summary>
        public int? HoleCardsCellNmb
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // The field is 16 bits wide, but 255 is the marker for no cell, so a null value
                // and a cell number of 255 cannot be told apart.
                var v = (int)BitHelper.GetBits(FilterData, 16, 23);
                if (v == byte.MaxValue)
                    return null;
                return v;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set => FilterData = BitHelper.SetBits(FilterData, value ?? byte.MaxValue, 16, 23);
        }

        public Streets LastStreet
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // A stored 0 reads as 0, and any other stored value v reads as v + 2; for example,
                // a stored 1 reads as 3.
                var val = BitHelper.GetBits(FilterData, 2, 39);
                return (Streets)(val == 0 ? 0 : val + 2);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (value == Streets.None)
                    FilterData = BitHelper.SetBits(FilterData, 0, 2, 39);
                else
                    FilterData = BitHelper.SetBits(FilterData, (int)value - 2, 2, 39);
            }
        }

        public Streets? AllInStreet
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Bit 41 says whether an all-in street was recorded; without it the getter returns
                // null whatever bits 42-43 hold.
                if (!BitHelper.GetBoolFromBits(FilterData, 41))
                    return null;
                var val = BitHelper.GetBits(FilterData, 2, 42);
                return (Streets)(val == 0 ? 0 : val + 2);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Writing 0 across three bits clears the flag at 41 and the street bits 42-43
                // together.
                if (value == null)
                    FilterData = BitHelper.SetBits(FilterData, 0, 3, 41);
                else
                {
                    FilterData = BitHelper.SetBool(FilterData, 41, true);
                    // Street values below 2 are clamped and stored as 0.
                    FilterData = BitHelper.SetBits(FilterData, Math.Max((int)value.Value - 2, 0), 2, 42);
                }
            }
        }

        public bool IsInPositionFlop
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => BitHelper.GetBoolFromBits(FilterData, 44);
            [MethodImpl(MethodImplOptions.NoInlining)]
            set => FilterData = BitHelper.SetBool(FilterData, 44, value);
        }

        public bool IsOutOfPositionFlop
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => BitHelper.GetBoolFromBits(FilterData, 45);
            [MethodImpl(MethodImplOptions.NoInlining)]
            set => FilterData = BitHelper.SetBool(FilterData, 45, value);
        }

        public bool WonHand
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => BitHelper.GetBoolFromBits(FilterData, 46);
            [MethodImpl(MethodImplOptions.NoInlining)]
            set => FilterData = BitHelper.SetBool(FilterData, 46, value);
        }

        public PreflopActionFacing PreflopActionFacing
        {
            // Four bits allow values 0 to 15.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => (PreflopActionFacing)BitHelper.GetBits(FilterData, 4, 47);
            [MethodImpl(MethodImplOptions.NoInlining)]
            set => FilterData = BitHelper.SetBits(FilterData, (long)value, 4, 47);
        }
        
        public PlayersCountOnFlop PlayersCountOnFlop
        {
            // Two bits allow values 0 to 3.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => (PlayersCountOnFlop)BitHelper.GetBits(FilterData, 2, 51);
            [MethodImpl(MethodImplOptions.NoInlining)]
            set => FilterData = BitHelper.SetBits(FilterData, (long)value, 2, 51);
        }
        
        public bool SomeonePostedBlindsOutOfQueue
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => BitHelper.GetBoolFromBits(FilterData, 53);
            [MethodImpl(MethodImplOptions.NoInlining)]
            set => FilterData = BitHelper.SetBool(FilterData, 53, value);
        }
        
        public Positions? PositionOfFirstRaiser
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // The stored value is the flag's bit index plus 1, so 0 can mean null; for
                // example, a position of 4 stores log2(4) + 1 = 3 and reads back as 1 << 2.
                var val = (int)BitHelper.GetBits(FilterData, 4, 54);
                if (val == 0)
                    return null;
                return (Positions)(1 << (val - 1));
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (value == null)
                    FilterData = BitHelper.SetBits(FilterData, 0, 4, 54);
                else
                    FilterData = BitHelper.SetBits(FilterData,
                        (int)Math.Log((int)value.Value, 2) + 1, 4, 54);
            }
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ReportHandData FromHand(Hand hand, PlayerInHand player, int handId,
            PlayersBaseStatsRepository baseStatsRepository)
        {
            // Cash amounts are multiplied by 100 and rounded, while tournament amounts are cast
            // straight to int. Hole cards get a cell number only for Texas Hold'em; any other game
            // gets null, which is stored as 255.
            var data = new ReportHandData
            {
                Date = hand.DatePlayed,
                HandId = handId,
                AmountWon = hand.IsTourney ? (int)player.AmountWonInHand : (int)(player.AmountWonInHand * 100).Rounded(0),
                RakePaid = hand.IsTourney ? 0 : (int)(player.RakePaid * 100).Rounded(0),
                AllInEvDiff = hand.IsTourney ? (int)player.AllInEvDiff : (int)(player.AllInEvDiff * 100).Rounded(0),
                WentToSd = player.WentToSd,
                TableNameMask = hand.TableName.GetHashCode(),
                BBAmount = hand.IsTourney ? (int)hand.BBAmount : (int)(hand.BBAmount * 100).Rounded(0),
                TableSize = (byte)hand.TableSize,
                Room = hand.Room,
                Position = player.Position,
                InitialStackSize = hand.IsTourney ? (int)player.InitialStacksize : (int)(player.InitialStacksize * 100).Rounded(0),
                IsZoom = hand.IsZoom,
                IsCap = hand.IsCap,
                IsLimit = hand.IsLimit,
                IsOmaha = hand.IsOmaha,
                IsPotLimit = hand.IsPotLimit,
                InitialPlayersCount = (byte)hand.Players.Count,
                PreflopActionRow = player.PreflopActionRow,
                FlopActionRow = player.FlopActionRow,
                TurnActionRow = player.TurnActionRow,
                RiverActionRow = player.RiverActionRow,
                PreflopActionFacing = player.PreflopActionFacing,
                HoleCardsCellNmb = hand.IsTexasHoldem ? player.PocketCardsHoldem?.GetPreflopCellNmb() : default,
                LastStreet = player.LastActionStreet,
                AllInStreet = player.AlmostAllinStreet,
                IsInPositionFlop = player.IsInPositionFlop,
                IsOutOfPositionFlop = player.IsOutOfPositionFlop,
                WonHand = player.IsWinner,
                PlayersCountOnFlop = (hand.GetPlayersOnStreet(Streets.Flop)?.Count ?? 0).ToPlayersCountOnFlop(),
                SomeonePostedBlindsOutOfQueue = hand.SomebodyPostedBbOutOfQueue,
                PositionOfFirstRaiser = hand.PositionOfFirstRaiser,
                HasStraddle = hand.HasStraddle
            };

            // IsTourney is not set in the initializer, and BbAmountInDollarsOrChips depends on it.
            // Currency is written only for cash hands, so tournament records keep currency bits of
            // 0.
            if (hand.IsTourney)
            {
                data.IsTourney = true;
                data.TournamentId = hand.TournamentInfo.TournamentId;
            }
            else data.Currency = hand.Currency;

            // Every player who is neither a regular nor the configured hero counts as a fish. The
            // player's position is added to the mask even when no stats are found for them.
            Positions fish = 0;
            double maxVpip = 0;
            foreach (var enemy in hand.Players.Where(x => 
                !x.IsReg && x != hand.HeroPlayerByConfig))
            {
                fish |= enemy.Position;
                // A null repository or a missing stat skips only the VPIP check, so MaxFishVpip
                // can stay 0 while fish positions are set.
                var stat = baseStatsRepository?.Get(enemy.Nickname, hand.Room);
                if (stat == null)
                    continue;
                if (stat.Vpip > maxVpip)
                    maxVpip = stat.Vpip;
            }

            data.FishPositions = fish;
            // The cast truncates the fraction, so a VPIP of 45.7 is stored as 45.
            data.MaxFishVpip = (byte)maxVpip;

            return data;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public int CompareTo(ReportHandData other)
        {
            // Records are ordered by Date first and by HandId only when the dates match.
            var res = Date.CompareTo(other.Date);
            if (res != 0)
                return res;
            res = HandId.CompareTo(other.HandId);
            if (res != 0)
                return res;
            // A pair with equal Date and HandId compares as greater, so this method never returns
            // 0.
            return 1;
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static double DollarToUnits(int amount, AmountUnits units)
        {
            // USD and chip amounts pass through unchanged, while EUR, GBP and INR amounts are
            // divided by the configured ratio for that currency.
            switch (units)
            {
                case AmountUnits.USD:
                case AmountUnits.Chip:
                    return amount;
                case AmountUnits.EUR:
                    return amount / ConfigCurrencies.I.EuroToUsdRatio;
                case AmountUnits.GBP:
                    return amount / ConfigCurrencies.I.PountToUsdRatio;
                case AmountUnits.INR:
                    return amount / ConfigCurrencies.I.RupeeToUsdRatio;
                default:
                    // Any unit without its own case throws, including any value added to
                    // AmountUnits later.
                    throw new NotImplementedException();
            }
        }
    }
}
