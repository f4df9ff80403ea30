/*
 * Converts poker table positions between text and a flags enum in which each seat is one bit, and
 * does seat arithmetic on those bits. Moving one seat is a bit shift (GetNextPosition,
 * GetNextPositionToTheLeft), while GetPositionShifted and GetPositionIndex move by bit index with
 * wraparound at the player count. Straddle and BB get special cases in the step methods because
 * they sit outside the plain shift order. Sets of positions are combined with bitwise masks such
 * as the constants here, tested with Intersect and Overlaps, and turned into text by
 * GetDescription and ToStringRepresentation.
 */
using Common;
using System;
using System.Linq;
using System.Runtime.CompilerServices;

namespace ZenreVex.Poker
{
	public static class PositionExtensions
	{	
		/// <summary>
		/// Group masks are built by OR-ing single-bit members so they can be passed to Intersect or
		/// Overlaps; AllPositionsExceptStraddle and AllExceptBB each differ from AllPositions by
		/// exactly one flag.
		/// </summary>
		public const Positions AllPositions = Positions.Straddle | Positions.UTG | Positions.UTG1 | Positions.UTG2 | Positions.MP | Positions.MP1 | Positions.MP2 | Positions.CO | Positions.BTN | Positions.SB | Positions.BB;
		public const Positions AllPositionsExceptStraddle = Positions.UTG | Positions.UTG1 | Positions.UTG2 | Positions.MP | Positions.MP1 | Positions.MP2 | Positions.CO | Positions.BTN | Positions.SB | Positions.BB;
		public const Positions EarlyPositions = Positions.UTG | Positions.UTG1 | Positions.UTG2 | Positions.MP | Positions.MP1 | Positions.MP2;
		public const Positions Blinds = Positions.Straddle | Positions.SB | Positions.BB;
		public const Positions BtnCo = Positions.CO | Positions.BTN;
		public const Positions AllExceptBB = Positions.Straddle | Positions.UTG | Positions.UTG1 | Positions.UTG2 | Positions.MP | Positions.MP1 | Positions.MP2 | Positions.CO | Positions.BTN | Positions.SB;

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static Positions ToPosition(this string str)
		{
			// Matching ignores case through ToUpper, so "btn" and "Btn" both give BTN; any other
			// text, such as "Button", throws ArgumentException with the input in the message, and
			// a null string throws on the ToUpper call.
			switch (str.ToUpper())
			{
				case "STRADDLE": return Positions.Straddle;
				case "UTG": return Positions.UTG;
				case "UTG1": return Positions.UTG1;
				case "UTG2": return Positions.UTG2;
				case "MP": return Positions.MP;
				case "MP1": return Positions.MP1;
				case "MP2": return Positions.MP2;
				case "CO": return Positions.CO;
				case "BTN": return Positions.BTN;
				case "SB": return Positions.SB;
				case "BB": return Positions.BB;
				default: throw new ArgumentException("ToPosition: " + str);
			}
		}

        /// <summary>
        /// Maps each single position to a seat count from the button, with BB at 8 and SB at 9, and
        /// Straddle sharing 7 with UTG; a combined flag or an undefined value throws
        /// NotImplementedException.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static int DistanceToBtn(this Positions pos) => pos switch
        {
            Positions.BTN => 0,
            Positions.CO => 1,
            Positions.MP2 => 2,
            Positions.MP1 => 3,
            Positions.MP => 4,
            Positions.UTG2 => 5,
            Positions.UTG1 => 6,
            Positions.UTG => 7,
            Positions.Straddle => 7,
            Positions.BB => 8,
            Positions.SB => 9,
            _ => throw new NotImplementedException(),
        };

        /// <summary>
        /// Lookup works only for single flags: combined flags or values outside the listed members
        /// return null instead of throwing, unlike DistanceToBtn.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static string ToPosAbbr(this Positions pos) => pos switch
        {
            Positions.BB => "BB",
            Positions.BTN => "BTN",
            Positions.CO => "CO",
            Positions.MP1 => "MP1",
            Positions.MP2 => "MP2",
            Positions.MP => "MP",
            Positions.SB => "SB",
            Positions.UTG => "UTG",
            Positions.UTG1 => "UTG1",
            Positions.UTG2 => "UTG2",
            Positions.Straddle => "Straddle",
            _ => null,
        };
		
		
		[MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static string ToPosAbbr(this Positions pos, int tableSize)
        {
            // At tables of six or fewer seats, MP2 is labelled MP and MP1 is labelled UTG; other
            // positions, and every position at larger tables, fall through to the plain
            // abbreviation.
            if (tableSize <= 6)
            {
                if (pos == Positions.MP2)
                {
                    return "MP";
                }
                else if (pos == Positions.MP1)
                {
                    return "UTG";
                }
            }
            return pos.ToPosAbbr();
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static Positions GetNextPosition(this Positions pos, int tableSize, bool hasStraddle)
        {
            // The seat at bit tableSize-2 hands over to Straddle when a straddle is in play; with
            // tableSize 6, value 16 gives Straddle.
            if (hasStraddle && pos == (Positions)(1 << (tableSize - 2)))
                return Positions.Straddle;
            // Otherwise the next seat is the next higher bit, and anything past the top bit 1 <<
            // (tableSize-1) wraps to BB: with tableSize 6, 16 becomes 32, and 32 becomes 64, which
            // exceeds 32, so BB is returned.
            int val = (int)pos << 1;
            if (val > 1 << (tableSize - 1))
                return Positions.BB;
            return (Positions)val;
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static Positions GetNextPositionToTheLeft(this Positions pos, int playerCount, bool hasStraddle)
        {
            switch (pos)
            {
                // BB steps back to Straddle when there is one, otherwise to the top seat bit for
                // playerCount, for example value 32 for six players.
                case Positions.BB:
                    if (hasStraddle)
                        return Positions.Straddle;
                    else return (Positions)(1 << (playerCount - 1));
                // Straddle steps back to bit playerCount-2, mirroring the hand-over in
                // GetNextPosition.
                case Positions.Straddle:
                    return (Positions)(1 << (playerCount - 2));
                // Other seats step back by halving; a value of 1 halves to 0, which is no position
                // at all.
                default:
                    return (Positions)((int)pos / 2);
            }
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static bool IsInPosition(this Positions pos, Positions herosPos, int activePlayersCount, bool hasStraddle)
        {
            // When a straddle is in play and either side is Straddle, the answer is settled here:
            // a Straddle pos is in position only on an SB or BB hero, and any pos other than SB
            // and BB is in position on a Straddle hero.
            if (hasStraddle)
            {
                if (pos == Positions.Straddle)
                    return herosPos == Positions.BB || herosPos == Positions.SB;
                if (herosPos == Positions.Straddle)
                    return pos != Positions.BB && pos != Positions.SB;
            }

            // Heads-up, only SB counts as in position, whatever herosPos is.
            if (activePlayersCount == 2)
                return pos == Positions.SB;
            // 0 is the empty flag set, so it is never in position and nothing is in position on
            // it.
            if (pos == 0 || herosPos == 0)
                return false;
            // BB on an SB hero is the one pairing decided before the numeric-order rules below.
            if (pos == Positions.BB && herosPos == Positions.SB)
                return true;
            // From here on the answer comes from the numeric order of the enum: a pos valued below
            // BTN is never in position, one valued below the hero is, and otherwise it depends on
            // the hero being valued SB or lower.
            if (pos < Positions.BTN)
                return false;
            if (pos < herosPos)
                return true;
            return herosPos <= Positions.SB;
        }

        /// <summary>
        /// returns pos->Hero, ignoring that there might be opens before Hero</summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static bool IsInPositionPreflop(this Positions pos, Positions heroPos, bool HasStraddle)
        {
            // With a straddle, a Straddle pos is always in position and a Straddle hero never has
            // anyone in position on it; every other pairing, with or without a straddle, is the
            // plain check that a lower-valued pos is in position.
            if (HasStraddle)
            {
                if (pos == Positions.Straddle)
                    return true;
                if (heroPos == Positions.Straddle)
                    return false;
                return pos < heroPos;
            }

            return pos < heroPos;
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static bool Intersect(this Positions pos1, Positions pos2)
        {
            // Returns true when the two sets share at least one flag; an empty set on either side
            // gives false.
            if (pos1 == 0 || pos2 == 0)
                return false;
            return (pos1 & pos2) > 0;
        }
		
		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		public static bool Overlaps(this Positions pos1, Positions pos2)
        {
            // Returns true when every flag of pos2 is already in pos1, because OR-ing then adds
            // nothing; an empty pos2 always passes.
            return (pos1 | pos2) == pos1;
        }

        /// <summary>
        /// supports only UTG,UTG1,UTG2,MP,MP1,MP2,CO,BTN,SB,BB</summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static string GetDescription(this Positions pos)
        {
            string res = null;
            Positions earlyPos = Positions.UTG | Positions.UTG1 | Positions.UTG2 | Positions.MP | Positions.MP1;
            // When all five of UTG through MP1 are present, they collapse into one "UTG-MP1" entry
            // and are cleared with XOR so they are not listed again; a partial set is listed seat
            // by seat.
            if ((pos & earlyPos) == earlyPos)
            {
                res = "UTG-MP1,";
                pos ^= earlyPos;
            }

            // Remaining bits are listed from bit 10 down to bit 0, each through ToPosAbbr with a
            // comma after it, so higher-valued positions come first.
            for (int i = 10; i >= 0; i--)
                if (((int)pos & 1 << i) > 0)
                    res += ((Positions)(1 << i)).ToPosAbbr() + ",";

            return res.CutLastChar();
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static string ToStringRepresentation(this Positions positions)
        {
            // A single flag returns the enum name and an empty set returns null; larger sets are
            // sorted highest value first, and runs of consecutive bits, each half the previous
            // one, are folded into ranges.
            var l = Common.EnumHelper.GetFlags(positions).ToList();
            if (l.Count == 1)
                return positions.ToString();
            if (l.Count == 0)
                return null;

            string res = null;
            l.SortBy(x => -(int)x);
            // first holds the smallest flag, while last and prev track the start and current end
            // of the run being built.
            Positions first = l.Last(), last = l.First(), prev = last;
            foreach (var curr in l.NotEqual(last))
            {
                // A flag exactly half of prev extends the run, unless it is the smallest flag,
                // whose branch must close the output.
                if ((int)prev / (int)curr == 2 && curr != first)
                {
                    prev = curr;
                    continue;
                }
                // A gap ends the run: it is written out and a new run starts at curr.
                if (curr != first)
                {
                    res += (res == null ? "" : ",") + ToRange(last, prev);
                    last = prev = curr;
                }
                else
                {
                    // At the smallest flag the final run is written, taking in curr when it is
                    // adjacent, or else followed by curr on its own.
                    res += (res == null ? "" : ",");
                    if ((int)prev / (int)curr == 2)
                        res += ToRange(last, curr);
                    else
                    {
                        res += ToRange(last, prev);
                        res += "," + curr;
                    }
                }
            }
            return res;
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        private static string ToRange(Positions start, Positions end)
        {
            // A run from value 16 to 8 has ratio 2 and is written as two names joined by a comma,
            // while 16 to 4 has ratio 4 and uses a dash; a one-flag run is just its name.
            if (start != end)
                return string.Format("{0}{1}{2}", start, (int)start / (int)end == 2 ? "," : "-", end);
            return start.ToString();
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static Positions GetPositionShifted(this Positions pos, int delta, int playersCount, bool hasStraddle)
        {
            int newIndex;
            // Indexes count down by delta, so a positive delta moves to lower bits, and the result
            // is wrapped by playersCount only once; with a straddle, Straddle counts as index -1,
            // and both -1 and playersCount-1 map back to Straddle.
            if (hasStraddle)
            {
                newIndex = (pos == Positions.Straddle ? -1 : GetPositionIndex(pos)) - delta;
                if (newIndex < -1)
                    newIndex += playersCount;
                else if (newIndex > playersCount - 1)
                    newIndex -= playersCount;

                if (newIndex == -1 || newIndex == playersCount - 1)
                    return Positions.Straddle;
            } else
            {
                // Without a straddle and with six players, index 1 and delta 3 give -2, which
                // wraps to 4, so value 16 is returned.
                newIndex = GetPositionIndex(pos) - delta;
                if (newIndex < 0)
                    newIndex += playersCount;
                else if (newIndex > playersCount - 1)
                    newIndex -= playersCount;
            }
            return (Positions)(1 << newIndex);
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static int GetPositionIndex(this Positions pos)
        {
            // Truncating the base-2 log turns a single flag into its bit index, so 16 gives 4; a
            // combined value gives the index of its highest bit.
            return (int)Math.Log((int)pos, 2d);
        }
    }
}
