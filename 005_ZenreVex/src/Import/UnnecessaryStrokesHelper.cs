/*
 * Recognises header lines of a hand history by fixed prefixes: file names, the two game-number
 * forms and star separators. It strips such a line from the start of a line list or of a whole
 * hand-history string.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Common;

namespace ZenreVex.Import
{
    public static class UnnecessaryStrokesHelper
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsStrokeUnnecessary(string str)
        {
            return str.StartsWith("File:") || str.StartsWith("Game #") || str.StartsWith("#Game") ||
                   str.StartsWith("*******");
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<string> RemoveFirstIfUnnecessary(List<string> strokes)
        {
            // Only the first entry is checked, and the list is changed in place as well as
            // returned; an empty list makes the indexer throw ArgumentOutOfRangeException.
            if (IsStrokeUnnecessary(strokes[0])) strokes.RemoveAt(0);
            return strokes;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string RemoveFirstIfUnnecessary(string hh)
        {
            // The prefix test runs on the whole text, so only a header on its first line is
            // removed.
            return IsStrokeUnnecessary(hh) ? hh.RemoveFirstStroke() : hh;
        }
    }
}
