using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using ZenreVex.ParseAndProcess.Entities;
using ZenreVex.Poker;

namespace ZenreVex.ParseAndProcess
{
    /// <summary>
    /// Tournament summary parser for Winamax summary files:
    /// <code>
    /// Winamax Poker - Tournament summary : Freeroll(123456789)
    /// Player : Hero
    /// Buy-In : 4.50€ + 0.50€
    /// Registered players : 120
    /// Tournament started 2020/01/01 20:00:00 UTC
    /// You finished in 15th place
    /// You won 12€
    /// </code>
    /// Only the user's own result is written, so the one player read is the hero.
    /// </summary>
    public class WinamaxSummaryParser : ITournamentSummaryParser
    {
        private static readonly Regex IdRegex = new Regex(@"Tournament summary\s*:\s*(.*)\((\d+)\)\s*$", RegexOptions.Compiled);
        private static readonly Regex DateRegex = new Regex(@"Tournament started (\d{4}/\d{2}/\d{2} \d{1,2}:\d{2}:\d{2})", RegexOptions.Compiled);

        public bool IsTournamentSummary(string fileName)
        {
            return fileName.ToLower().Contains("summary");
        }

        public bool CanParse(string text)
        {
            return text.Trim().StartsWith("Winamax Poker - Tournament summary", StringComparison.InvariantCulture);
        }

        public TournamentSummaryParseData Parse(List<string> strokes)
        {
            var data = new TournamentSummaryParseData
            {
                Room = Rooms.Winamax,
                Currency = Currencies.Euro
            };

            var player = new PlayerTournamentSummaryParseData { IsHero = true, EntriesCount = 1 };

            foreach (string line in strokes.Select(x => x.Trim()).Where(x => x.Length > 0))
            {
                Match id = IdRegex.Match(line);
                if (id.Success)
                {
                    data.UniqueTournamentName = id.Groups[1].Value.Trim();
                    data.TournamentId = long.Parse(id.Groups[2].Value);
                }
                else if (line.StartsWith("Player :"))
                {
                    player.Nickname = line.Substring("Player :".Length).Trim();
                }
                else if (line.StartsWith("Buy-In :"))
                {
                    // "4.50€ + 0.50€" is buy-in and rake; with a bounty, "2€ + 2€ + 0.50€".
                    string[] parts = line.Substring("Buy-In :".Length).Split('+');
                    data.Currency = HhParseUtils.ReadCurrency(line) ?? Currencies.Euro;
                    data.BuyIn = parts.Take(Math.Max(1, parts.Length - 1)).Sum(x => HhParseUtils.ReadAmountOrZero(x));
                    data.Rake = parts.Length > 1 ? HhParseUtils.ReadAmountOrZero(parts.Last()) : 0;
                }
                else if (line.StartsWith("Registered players"))
                {
                    data.TotalPlayers = (int)HhParseUtils.ReadAmountOrZero(line);
                }
                else if (line.StartsWith("Tournament started"))
                {
                    data.StartDate = ParseDate(line);
                }
                else if (line.StartsWith("You finished in"))
                {
                    player.Place = (int)HhParseUtils.ReadAmountOrZero(line);
                }
                else if (line.StartsWith("You won"))
                {
                    player.Prize = HhParseUtils.ReadAmountOrZero(line);
                }
            }

            if (data.TournamentId == 0)
                throw new InvalidOperationException("Can't read tournament id");

            if (player.Nickname != null)
                data.PlayerDatas.Add(player);

            return data;
        }

        public DateTime? ParseDateTime(string summaryText)
        {
            return ParseDate(summaryText);
        }

        private static DateTime? ParseDate(string text)
        {
            Match match = DateRegex.Match(text);
            if (match.Success && DateTime.TryParseExact(match.Groups[1].Value, "yyyy/MM/dd H:mm:ss", CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime date))
                return date;
            return null;
        }
    }
}
