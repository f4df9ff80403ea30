using System.IO;
using System.Linq;
using ZenreVex.Import.Providers.HandsFromFiles;
using ZenreVex.ParseAndProcess;
using ZenreVex.ParseAndProcess.Helpers;

namespace ZenreVex.Import
{
    public static class HhFileFormatHelper
    {
        /// <summary>
        /// True when the file has a hand history extension and its first hand (or its summary) is
        /// in a format a parser reads. The first hand is split from the file as import splits it,
        /// since a format may be told by its last line (WPN's "Game ended at").
        /// </summary>
        public static bool HasSupportedHhFileFormat(string filePath)
        {
            if (!HandHistoryFilesHelper.HasHandHistoryFileExtension(filePath))
                return false;

            if (TournamentSummaryParseHelper.IsTournamentSummary(Path.GetFileName(filePath)))
                return true;

            HhStrokes first = HandsFromFilesProvider.GetHandHistoriesFromFile(filePath).FirstOrDefault();
            return first != null && ParserSelector.GetParser(first.Hh, first.Strokes) != null;
        }
    }
}
