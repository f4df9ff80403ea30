using System.Collections.Generic;
using System.IO;
using Common;
using ZenreVex.ParseAndProcess.Helpers;

namespace ZenreVex.Import.AutoImport
{
    /// <summary>
    /// Orders files for auto import: hand histories before tournament summaries, so a summary
    /// finds its tournament's hands already imported; within each kind the oldest change first.
    /// </summary>
    public class AutoImportFilesSorter : IComparer<string>
    {
        public int Compare(string x, string y)
        {
            bool xIsSummary = TournamentSummaryParseHelper.IsTournamentSummary(FileHelper.GetJustFileName(x));
            bool yIsSummary = TournamentSummaryParseHelper.IsTournamentSummary(FileHelper.GetJustFileName(y));
            if (xIsSummary != yIsSummary)
                return xIsSummary ? 1 : -1;

            int byTime = File.GetLastWriteTime(x).CompareTo(File.GetLastWriteTime(y));
            return byTime != 0 ? byTime : string.CompareOrdinal(x, y);
        }
    }
}
