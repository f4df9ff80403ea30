using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using ZenreVex.ParseAndProcess;
using ZenreVex.ParseAndProcess.Helpers;

namespace ZenreVex.Import
{
    public static class HhFileFormatHelper
    {
        /// <summary>
        /// Lines read from the start of a file to recognise its format.
        /// </summary>
        private const int LinesToCheck = 30;

        /// <summary>
        /// True when the file has a hand history extension and its first hand (or its summary) is
        /// in a format a parser reads.
        /// </summary>
        public static bool HasSupportedHhFileFormat(string filePath)
        {
            if (!HandHistoryFilesHelper.HasHandHistoryFileExtension(filePath))
                return false;

            if (TournamentSummaryParseHelper.IsTournamentSummary(Path.GetFileName(filePath)))
                return true;

            var strokes = new List<string>();
            using (var reader = new StreamReader(File.Open(filePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
            {
                string line;
                while (strokes.Count < LinesToCheck && (line = reader.ReadLine()) != null)
                {
                    line = line.Trim().TrimStart('\uFEFF');
                    if (line.Length == 0 && strokes.Count == 0)
                        continue;
                    if (UnnecessaryStrokesHelper.IsStrokeUnnecessary(line) && strokes.Count == 0)
                        continue;
                    strokes.Add(line);
                }
            }

            if (strokes.Count == 0)
                return false;

            var hh = new StringBuilder(string.Join("\n", strokes));
            if (strokes[0].StartsWith("<"))
                return strokes.Any(x => x.Contains("<session") || x.Contains("<game"));

            return ParserSelector.GetParser(hh, strokes) != null;
        }
    }
}
