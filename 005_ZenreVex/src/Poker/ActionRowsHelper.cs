/*
 * Converts action stamps (short strings of the letters F, C, R, X and B) into preflop or postflop
 * row values, into a lazy sequence of action types, or into spelled-out words. Row lookups use two
 * fixed, case-sensitive dictionaries keyed by stamps of one to three letters, and longer input is
 * cut to its first three letters before the lookup. The static constructor builds, once, a list of
 * every row value except None for each phase. The StartsWith extensions compare rows by their enum
 * names as text, so one row is a prefix of another when its letters are.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Common;
using ZenreVex.Common;

namespace ZenreVex.Poker
{
    public static class ActionRowsHelper
    {
        /// <summary>
        /// Runs once before first use of the class. It fills both public lists by filtering None
        /// out of the values EnumHelper.GetValues returns.
        /// </summary>
        static ActionRowsHelper()
        {
            AvailablePostflopRowsExceptNone = EnumHelper.GetValues<PostflopActionRows>().NotEqual(PostflopActionRows.None).ToList();
            AvailablePreflopRowsExceptNone = EnumHelper.GetValues<PreflopActionRows>().NotEqual(PreflopActionRows.None).ToList();
        }

        /// <summary>
        /// Every postflop row except None, built once by the static constructor.
        /// </summary>
        public static readonly List<PostflopActionRows> AvailablePostflopRowsExceptNone;
        public static readonly List<PreflopActionRows> AvailablePreflopRowsExceptNone;

        /// <summary>
        /// Preflop keys hold no B stamps, and X appears only on its own. The default string
        /// comparer is ordinal and case-sensitive, so "cr" is not found and goes on to the checks
        /// below.
        /// </summary>
        private static readonly Dictionary<string, PreflopActionRows> preflopRowsByStamp = new Dictionary<string, PreflopActionRows>
                                                                               {
                                                                                   {"F", PreflopActionRows.F}, {"C", PreflopActionRows.C}, {"CF", PreflopActionRows.CF}, {"CC", PreflopActionRows.CC}, {"CR", PreflopActionRows.CR}, {"CCF", PreflopActionRows.CCF}, {"CCC", PreflopActionRows.CCC}, {"CCR", PreflopActionRows.CCR}, {"CRF", PreflopActionRows.CRF}, {"CRC", PreflopActionRows.CRC}, {"CRR", PreflopActionRows.CRR}, {"R", PreflopActionRows.R}, {"RF", PreflopActionRows.RF}, {"RC", PreflopActionRows.RC}, {"RR", PreflopActionRows.RR}, {"RCF", PreflopActionRows.RCF}, {"RCC", PreflopActionRows.RCC}, {"RCR", PreflopActionRows.RCR}, {"RRF", PreflopActionRows.RRF}, {"RRC", PreflopActionRows.RRC}, {"RRR", PreflopActionRows.RRR}, {"X", PreflopActionRows.X}
                                                                               };

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static PreflopActionRows ToPreflopActionRow(this string actionStamp)
        {
            // Null, empty or whitespace-only stamps give None instead of throwing.
            if (string.IsNullOrWhiteSpace(actionStamp))
                return PreflopActionRows.None;
            // Only the first three actions pick the row. For example, "CRRC" becomes "CRR" and
            // maps to PreflopActionRows.CRR.
            if (actionStamp.Length > 3)
                actionStamp = actionStamp.Substring(0, 3);

            if (preflopRowsByStamp.TryGetValue(actionStamp, out PreflopActionRows value))
                return value;

            // Fallback for X stamps that are not keys. For example, "XCR" is not in the preflop
            // table, so it and every other stamp starting with X collapse to X.
            if (actionStamp.StartsWith("X"))
                return PreflopActionRows.X;

            // Reached for any other unknown stamp, such as "B" or a lowercase one. The message
            // shows the stamp after it was cut to three letters.
            throw new System.InvalidOperationException(string.Format("Can't convert actionStamp '{0}' to PreflopActionRow", actionStamp));
        }

        /// <summary>
        /// Adds the X- and B-led sequences that the preflop table lacks, so postflop lookups need
        /// no X fallback.
        /// </summary>
        private static readonly Dictionary<string, PostflopActionRows> postflopRowsByStamp = new Dictionary<string, PostflopActionRows>
                                                                               {
                                                                                   {"F", PostflopActionRows.F},
                                                                                   {"C", PostflopActionRows.C},
                                                                                   {"CF", PostflopActionRows.CF},
                                                                                   {"CC", PostflopActionRows.CC},
                                                                                   {"CR", PostflopActionRows.CR},
                                                                                   {"CCF", PostflopActionRows.CCF},
                                                                                   {"CCC", PostflopActionRows.CCC},
                                                                                   {"CCR", PostflopActionRows.CCR},
                                                                                   {"CRF", PostflopActionRows.CRF},
                                                                                   {"CRC", PostflopActionRows.CRC},
                                                                                   {"CRR", PostflopActionRows.CRR},
                                                                                   {"R", PostflopActionRows.R},
                                                                                   {"RF", PostflopActionRows.RF},
                                                                                   {"RC", PostflopActionRows.RC},
                                                                                   {"RR", PostflopActionRows.RR},
                                                                                   {"RCF", PostflopActionRows.RCF},
                                                                                   {"RCC", PostflopActionRows.RCC},
                                                                                   {"RCR", PostflopActionRows.RCR},
                                                                                   {"RRF", PostflopActionRows.RRF},
                                                                                   {"RRC", PostflopActionRows.RRC},
                                                                                   {"RRR", PostflopActionRows.RRR},
                                                                                   {"X", PostflopActionRows.X},
                                                                                   {"XF", PostflopActionRows.XF},
                                                                                   {"XC", PostflopActionRows.XC},
                                                                                   {"XR", PostflopActionRows.XR},
                                                                                   {"XCF", PostflopActionRows.XCF},
                                                                                   {"XCC", PostflopActionRows.XCC},
                                                                                   {"XCR", PostflopActionRows.XCR},
                                                                                   {"XRF", PostflopActionRows.XRF},
                                                                                   {"XRC", PostflopActionRows.XRC},
                                                                                   {"XRR", PostflopActionRows.XRR},
                                                                                   {"B", PostflopActionRows.B},
                                                                                   {"BF", PostflopActionRows.BF},
                                                                                   {"BC", PostflopActionRows.BC},
                                                                                   {"BR", PostflopActionRows.BR},
                                                                                   {"BCF", PostflopActionRows.BCF},
                                                                                   {"BCC", PostflopActionRows.BCC},
                                                                                   {"BCR", PostflopActionRows.BCR},
                                                                                   {"BRF", PostflopActionRows.BRF},
                                                                                   {"BRC", PostflopActionRows.BRC},
                                                                                   {"BRR", PostflopActionRows.BRR}
                                                                               };

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static PostflopActionRows ToPostflopActionRow(this string actionStamp)
        {
            // Same flow as ToPreflopActionRow, except that an unknown stamp always throws. A stamp
            // with padding, such as " X", is not whitespace-only and is not a key, so it throws.
            if (string.IsNullOrWhiteSpace(actionStamp))
                return PostflopActionRows.None;
            // For example, "XRFC" is cut to "XRF" and maps to PostflopActionRows.XRF.
            if (actionStamp.Length > 3)
                actionStamp = actionStamp.Substring(0, 3);

            if (postflopRowsByStamp.TryGetValue(actionStamp, out PostflopActionRows value))
                return value;

            throw new System.InvalidOperationException(string.Format("Can't convert actionStamp '{0}' to PostflopActionRow", actionStamp));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static IEnumerable<ActionTypes> ActionStampToActionTypes(string actionStamp)
        {
            // The iterator is lazy, so nothing runs until the result is enumerated. A null stamp
            // throws only at that point. Unknown characters are skipped silently, so "XZB" yields
            // Check and then Bet.
            foreach (char item in actionStamp)
            {
                if (item == 'X')
                    yield return ActionTypes.Check;
                else if (item == 'B')
                    yield return ActionTypes.Bet;
                else if (item == 'F')
                    yield return ActionTypes.Fold;
                else if (item == 'C')
                    yield return ActionTypes.Call;
                else if (item == 'R')
                    yield return ActionTypes.Raise;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ActionStampToFullActionsString(string actionStamp)
        {
            // Starts as null, and appending to null in C# behaves like appending to an empty
            // string.
            string result = null;
            // Every character adds a word and a space, but an unknown character adds only the
            // space. For example, "XB" builds "Check Bet " before the last character is passed to
            // CutLastChar, and "XZ" builds "Check  ".
            foreach (char item in actionStamp)
            {
                // These are independent ifs rather than else-ifs, but each character matches at
                // most one letter, so each pass appends at most one word.
                if (item == 'X')
                    result += "Check";
                if (item == 'B')
                    result += "Bet";
                if (item == 'F')
                    result += "Fold";
                if (item == 'C')
                    result += "Call";
                if (item == 'R')
                    result += "Raise";
                result += " ";
            }
            return result.CutLastChar();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool StartsWith(this PreflopActionRows row, PreflopActionRows subRow)
        {
            // Works on enum names, not numeric values. For example, CRR starts with CR and C, CR
            // does not start with CRR, and every row starts with itself.
            return row.ToString().StartsWith(subRow.ToString());
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool StartsWith(this PostflopActionRows row, PostflopActionRows subRow)
        {
            // Same name-based prefix test for postflop rows. For example, XRF starts with XR and
            // X, but BRF does not start with XR.
            return row.ToString().StartsWith(subRow.ToString());
        }
    }
}
