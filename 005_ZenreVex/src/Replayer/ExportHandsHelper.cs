using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using ZenreVex.Common;
using ZenreVex.Database;
using ZenreVex.Database.Interfaces;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.Replayer
{
    /// <summary>
    /// Writes hand histories to a text file the user picks, one after another with a blank line
    /// between them; with exportSummaries, the summaries of the tournaments the hands were played
    /// in follow the hands.
    /// </summary>
    public class ExportHandsHelper
    {
        /// <summary>
        /// The hands stored under the database ids; they are read while the file is written.
        /// </summary>
        public Task ExportWithDialog(IEnumerable<int> handIds, ITournamentSummaryTextProvider summaries, bool exportSummaries)
        {
            var handsCache = new HandsCache();
            return ExportWithDialog(handIds.Select(handsCache.GetHand).Where(x => x != null), summaries, exportSummaries);
        }

        public async Task ExportWithDialog(IEnumerable<Hand> hands, ITournamentSummaryTextProvider summaries, bool exportSummaries)
        {
            var dialog = new Microsoft.Win32.SaveFileDialog
            {
                FileName = "Hands.txt",
                DefaultExt = ".txt",
                Filter = "Text files (*.txt)|*.txt|All files (*.*)|*.*"
            };

            if (dialog.ShowDialog() != true)
                return;

            var filePath = dialog.FileName;

            await Task.Run(() => Export(hands, filePath, summaries, exportSummaries));
        }

        /// <summary>
        /// Writes the hands to filePath (overwriting it) and returns how many were written.
        /// </summary>
        public int Export(IEnumerable<Hand> hands, string filePath, ITournamentSummaryTextProvider summaries, bool exportSummaries)
        {
            var count = 0;
            var tournaments = new List<KeyValuePair<long, Poker.Rooms>>();

            using (var writer = new StreamWriter(filePath, false, Encoding.UTF8))
            {
                foreach (var hand in hands)
                {
                    writer.WriteLine(hand.HHString?.Trim());
                    writer.WriteLine();
                    writer.WriteLine();
                    count++;

                    if (exportSummaries && hand.IsTourney && hand.TournamentInfo != null)
                    {
                        var key = new KeyValuePair<long, Poker.Rooms>(hand.TournamentInfo.TournamentId, hand.Room);
                        if (!tournaments.Contains(key))
                            tournaments.Add(key);
                    }
                }

                if (summaries != null)
                {
                    foreach (var tournament in tournaments)
                    {
                        var summary = summaries.FindSummaryText(tournament.Key, tournament.Value);
                        if (string.IsNullOrWhiteSpace(summary))
                            continue;

                        writer.WriteLine(summary.Trim());
                        writer.WriteLine();
                        writer.WriteLine();
                    }
                }
            }

            LogSessions.Replayer.LogMessage($"Exported {count} hands to \"{filePath}\"");

            return count;
        }
    }
}
