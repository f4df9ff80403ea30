/*
 * Maps the Streets enum to and from short codes (PF, F, T, R) and full names, steps to the
 * neighbouring street, and converts to the Street and HandStage types. Each method is a standalone
 * switch with no shared state; out-of-range values throw in most conversions, while ToLongAbbr
 * returns null and ToHandStage treats anything but Preflop as Postflop.
 */
using CalsaLiaLive;
using System;
using System.Runtime.CompilerServices;

namespace ZenreVex.Poker
{
    public static class StreetsExtensions
    {
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static Streets ToStreet(this string streetStr)
        {
            // Matching is exact and case-sensitive, unlike ToPosition, so "pf" throws
            // ArgumentException; the accepted codes are the ones ToShortAbbr produces.
            switch (streetStr)
            {
                case "PF": return Streets.Preflop;
                case "F": return Streets.Flop;
                case "T": return Streets.Turn;
                case "R": return Streets.River;
                default: throw new ArgumentException(string.Format("Can't convert \"{0}\" to Street", streetStr));
            }
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static string ToShortAbbr(this Streets street)
        {
            switch (street)
            {
                case Streets.Preflop: return "PF";
                case Streets.Flop: return "F";
                case Streets.Turn: return "T";
                case Streets.River: return "R";
                default: throw new NotImplementedException();
            }
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static string ToLongAbbr(this Streets street)
        {
            switch (street)
            {
                // nameof keeps the text equal to the member names; undefined values return null
                // rather than throwing.
                case Streets.Preflop: return nameof(Streets.Preflop);
                case Streets.Flop: return nameof(Streets.Flop);
                case Streets.Turn: return nameof(Streets.Turn);
                case Streets.River: return nameof(Streets.River);
                default: return null;
            }
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static Streets? NextStreet(this Streets street)
        {
            // River has no next street and returns null; values outside the four streets throw.
            switch (street)
            {
                case Streets.Preflop: return Streets.Flop;
                case Streets.Flop: return Streets.Turn;
                case Streets.Turn: return Streets.River;
                case Streets.River: return null;
                default: throw new NotImplementedException();
            }
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static Streets? PreviousStreet(this Streets street)
        {
            switch (street)
            {
                // Preflop has no previous street, so null marks the start of the hand.
                case Streets.Preflop: return null;
                case Streets.Flop: return Streets.Preflop;
                case Streets.Turn: return Streets.Flop;
                case Streets.River: return Streets.Turn;
                default: throw new System.InvalidOperationException();
            }
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static Streets ToStreets(this Street street)
        {
            // Street and Streets list the same four streets, and the two switches here map between
            // them member by member; any other value throws InvalidOperationException.
            switch (street)
            {
                case Street.Preflop: return Streets.Preflop;
                case Street.Flop: return Streets.Flop;
                case Street.Turn: return Streets.Turn;
                case Street.River: return Streets.River;
                default: throw new System.InvalidOperationException();
            }
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static Street ToStreet(this Streets street)
        {
            switch (street)
            {
                case Streets.Preflop: return Street.Preflop;
                case Streets.Flop: return Street.Flop;
                case Streets.Turn: return Street.Turn;
                case Streets.River: return Street.River;
                default: throw new System.InvalidOperationException();
            }
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static HandStage ToHandStage(this Streets street)
        {
            // Only Preflop maps to Preflop; every other value, even one outside the four streets,
            // maps to Postflop.
            switch (street)
            {
                case Streets.Preflop: return HandStage.Preflop;
                default: return HandStage.Postflop;
            }
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static int GetStreetIndex(this Streets street)
        {
            // Preflop is fixed at index 0 whatever its value, and every other street uses its
            // numeric value minus two, so the result depends on the enum's values; there is no
            // range check.
            if (street == Streets.Preflop)
                return 0;
            return (((int)street) - 2);
        }
    }
}
