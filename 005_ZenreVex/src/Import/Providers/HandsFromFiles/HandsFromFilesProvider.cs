using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Common;
using ZenreVex.Common;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.Import.Providers.HandsFromFiles
{
    /// <summary>
    /// Finds the hand history files in a folder and splits a file into hand histories.
    /// </summary>
    public static class HandsFromFilesProvider
    {
        private static readonly Regex GameRegex = new Regex(@"<game\b.*?</game>", RegexOptions.Singleline | RegexOptions.Compiled);

        /// <summary>
        /// Every file with a hand history extension under the folder and its subfolders.
        /// </summary>
        public static IEnumerable<string> GetHhFiles(string directory)
        {
            if (!Directory.Exists(directory))
                return Enumerable.Empty<string>();

            return Directory.GetFiles(directory, "*", SearchOption.AllDirectories).Where(HandHistoryFilesHelper.HasHandHistoryFileExtension).ToList();
        }

        /// <summary>
        /// The hand history files of the folder, without the rooms' temporary files.
        /// </summary>
        public static IEnumerable<string> GetHhFilesExcludingTempData(string directory)
        {
            return GetHhFiles(directory).Where(x => !AutoImportHelper.IsFileContainsTempData(x));
        }

        /// <summary>
        /// The hand histories of the file, each with its lines. An iPoker session file holds
        /// several games; each game becomes a history of its own with the session's general part.
        /// </summary>
        public static IEnumerable<HhStrokes> GetHandHistoriesFromFile(string file)
        {
            using (var enumerator = new HhFromFileEnumerator(file))
            {
                foreach (HhStrokes hhStrokes in enumerator.ToHhStrokesEnumeration())
                {
                    string text = hhStrokes.Hh.ToString();
                    if (text.TrimStart().StartsWith("<") && text.Contains("<game"))
                    {
                        foreach (HhStrokes game in SplitXmlSession(text))
                            yield return game;
                        continue;
                    }

                    yield return hhStrokes;
                }
            }
        }

        /// <summary>
        /// Light-parsed hands of the file; a hand that cannot be read is left out.
        /// </summary>
        public static IEnumerable<HandLightParseResult> GetHandsLightFromFile(string file)
        {
            foreach (HhStrokes hhStrokes in GetHandHistoriesFromFile(file))
            {
                HandLightParseResult light = ParseLightHelper.ParseLightOrCatch(hhStrokes.Hh, hhStrokes.Strokes);
                if (light != null)
                    yield return light;
            }
        }

        /// <summary>
        /// Parsed and processed hands of the file; a hand that cannot be read is left out.
        /// </summary>
        public static IEnumerable<Hand> GetHandsFromFile(string file)
        {
            return GetHandHistoriesFromFile(file).Select(x => Hand.FromHandHistory(x.Hh, x.Strokes)).Where(x => x != null);
        }

        private static IEnumerable<HhStrokes> SplitXmlSession(string text)
        {
            int sessionEnd = text.IndexOf('>', text.IndexOf("<session", System.StringComparison.Ordinal)) + 1;
            int firstGame = GameRegex.Match(text).Index;
            if (sessionEnd <= 0 || firstGame < sessionEnd)
                yield break;

            string sessionStart = text.Substring(text.IndexOf("<session", System.StringComparison.Ordinal), sessionEnd - text.IndexOf("<session", System.StringComparison.Ordinal));
            string general = text.Substring(sessionEnd, firstGame - sessionEnd);

            foreach (Match game in GameRegex.Matches(text))
            {
                var hh = new StringBuilder();
                hh.Append(sessionStart).Append('\n').Append(general.Trim()).Append('\n').Append(game.Value).Append('\n').Append("</session>");
                yield return new HhStrokes { Hh = hh, Strokes = hh.ToString().Split('\n').ToList() };
            }
        }
    }
}
