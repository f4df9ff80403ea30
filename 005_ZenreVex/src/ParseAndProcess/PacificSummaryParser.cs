/*
 * Reads a Pacific-room tournament summary, given as a list of lines, into a
 * TournamentSummaryParseData. IsTournamentSummary screens file names and CanParse checks the
 * text's header before Parse is used. Parse takes the tournament id from the line that follows the
 * first non-blank one. It then scans every later line for a buy-in line and for a finishing line,
 * and the player on a finishing line is always marked as the hero.
 */
using System;
using ZenreVex.ParseAndProcess.Entities;
using ZenreVex.ParseAndProcess.Parsers;
using ZenreVex.Poker;
using System.Collections.Generic;
using System.Linq;

namespace ZenreVex.ParseAndProcess
{
    /// <summary>
    /// Tournament summary parser
    /// </summary>
    public class PacificSummaryParser : ITournamentSummaryParser
    {
        /// <summary>
        /// Checks filename is tournament summary file
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public bool IsTournamentSummary(string fileName)
        {
            // Only the "summary" test ignores case; the "TS" prefix must match exactly, so a name
            // starting with "ts" does not pass.
            return fileName.ToLower().Contains("summary") || fileName.StartsWith("TS");
        }

        /// <summary>
        /// Checks engine can parse text
        /// </summary>
        /// <param name="text"></param>
        /// <returns></returns>
        public bool CanParse(string text)
        {
            // Leading whitespace is trimmed first, so blank lines before the header still pass.
            return text.Trim().StartsWith("***** Cassava Tournament Summary *****", StringComparison.InvariantCulture);
        }

        /// <summary>
        /// Parses summary
        /// </summary>
        /// <param name="summaryStrokes"></param>
        /// <returns></returns>
        public TournamentSummaryParseData Parse(List<string> summaryStrokes)
        {
            var data = new TournamentSummaryParseData
            {
                Room = Rooms.Pacific
            };

            var reader = new StrokesReader(summaryStrokes);

            reader.SkipUntil(x => !string.IsNullOrWhiteSpace(x));

            // If no long follows the "Tournament ID:" prefix, the whole parse throws instead of
            // returning a summary without an id.
            data.TournamentId = reader.Next().Skip("Tournament ID:".Length).ReadLong() ?? throw new InvalidOperationException($"Failed to read tournament id from \"{reader.Current}\"");
            foreach (var stroke in reader.NextStrokesUntilEnd())
            {
                if (stroke.Stroke.StartsWith("Buy-In:"))
                {
                    stroke.Skip("Buy-In:".Length);
                    if (stroke.ContainsNext("Free"))
                    {
                        data.BuyIn = 0;
                    }
                    else
                    {
                        // Currency, buy-in and rake come in that order from one moving cursor, so
                        // reordering these calls changes which number lands in which field; a free
                        // entry leaves currency and rake unset.
                        data.Currency = stroke.SkipSpaces().ReadCurrencyFromStart() ?? Currencies.Undefined;
                        data.BuyIn = stroke.SkipSpaces().ReadDouble();
                        data.Rake = stroke.SkipSpaces().ReadDouble();
                    }
                }
                else if (stroke.Stroke.Contains("finished"))
                {
                    // The last " finished" is used so that a nickname containing that word stays
                    // whole; for "Hero finished ..." the index is 4, the nickname is "Hero" and
                    // the cursor moves to 13.
                    var finishedIndex = stroke.Stroke.LastIndexOf(" finished", StringComparison.InvariantCulture);
                    var playerData = new PlayerTournamentSummaryParseData
                    {
                        Nickname = stroke.Stroke.Substring(0, finishedIndex) ?? throw new InvalidOperationException("Parsed nickname is null"),
                        Place = stroke.SkipTo(finishedIndex + " finished".Length).ReadInt() ?? throw new InvalidOperationException($"Failed to read player's place from \"{stroke}\""),
                        IsHero = true
                    };

                    // Total players and prize are read from where the place read stopped, so they
                    // must come after it; a missing player count throws.
                    data.TotalPlayers = stroke.ReadInt() ?? throw new InvalidOperationException($"Failed to read total players count from \"{stroke}\"");
                    playerData.Prize = stroke.ReadDouble();

                    data.PlayerDatas.Add(playerData);
                }
            }

            return data;
        }

        /// <summary>
        /// Parses datetime from start of summary file
        /// </summary>
        /// <param name="summaryText"></param>
        /// <returns></returns>
        public DateTime? ParseDateTime(string summaryText)
        {
            return default;
        }
    }
}
