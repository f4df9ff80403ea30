using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using ZenreVex.ParseAndProcess.Entities;
using ZenreVex.Poker;

namespace ZenreVex.ParseAndProcess
{
    /// <summary>
    /// Tournament summary parser for summaries exported by PokerTracker 4, written as
    /// "Key: Value" lines:
    /// <code>
    /// PokerTracker Tournament Summary
    /// Site: PokerStars
    /// Tournament #: 2148512233
    /// Player: Hero
    /// Started: 2018/01/01 10:00:00
    /// Buy-In: $1.00 + $0.10
    /// Players: 180
    /// Place: 12
    /// Won: $2.50
    /// </code>
    /// The exported player is the user.
    /// </summary>
    public class PokerTrackerSummaryParser : ITournamentSummaryParser
    {
        private static readonly string[] DateFormats =
        {
            "yyyy/MM/dd H:mm:ss", "yyyy-MM-dd H:mm:ss", "yyyy/MM/dd H:mm", "yyyy-MM-dd H:mm", "MM/dd/yyyy H:mm:ss", "M/d/yyyy h:mm:ss tt"
        };

        public bool IsTournamentSummary(string fileName)
        {
            return fileName.ToLower().Contains("summary");
        }

        public bool CanParse(string text)
        {
            string trimmed = text.TrimStart();
            return trimmed.StartsWith("PokerTracker", StringComparison.InvariantCulture)
                   && trimmed.IndexOf("Tournament", StringComparison.InvariantCultureIgnoreCase) >= 0;
        }

        public TournamentSummaryParseData Parse(List<string> strokes)
        {
            var data = new TournamentSummaryParseData { IsImportedFromPT4 = true, Currency = Currencies.Dollar };
            var player = new PlayerTournamentSummaryParseData { IsHero = true, EntriesCount = 1 };

            foreach (string line in strokes.Select(x => x.Trim()))
            {
                int colon = line.IndexOf(':');
                if (colon <= 0)
                    continue;

                string key = line.Substring(0, colon).Trim().ToLowerInvariant();
                string value = line.Substring(colon + 1).Trim();

                switch (key)
                {
                    case "site":
                    case "room":
                        data.Room = ReadRoom(value);
                        break;
                    case "tournament":
                    case "tournament #":
                    case "tournament id":
                    case "tournament number":
                        data.TournamentId = (long)(HhParseUtils.ReadAmount(value.Replace(",", string.Empty).Replace(".", string.Empty)) ?? 0);
                        break;
                    case "name":
                    case "tournament name":
                        data.UniqueTournamentName = value;
                        break;
                    case "player":
                    case "hero":
                    case "nickname":
                        player.Nickname = value;
                        break;
                    case "started":
                    case "start time":
                    case "start date":
                    case "date":
                        data.StartDate = ParseDate(value);
                        break;
                    case "buy-in":
                    case "buyin":
                        string[] parts = value.Split('+');
                        data.Currency = HhParseUtils.ReadCurrency(value) ?? Currencies.Dollar;
                        data.BuyIn = parts.Take(Math.Max(1, parts.Length - 1)).Sum(x => HhParseUtils.ReadAmountOrZero(x));
                        data.Rake = parts.Length > 1 ? HhParseUtils.ReadAmountOrZero(parts.Last()) : 0;
                        break;
                    case "players":
                    case "entrants":
                    case "total players":
                        data.TotalPlayers = (int)HhParseUtils.ReadAmountOrZero(value);
                        break;
                    case "place":
                    case "finish":
                    case "finished":
                    case "position":
                        player.Place = (int)HhParseUtils.ReadAmountOrZero(value);
                        break;
                    case "won":
                    case "winnings":
                    case "prize":
                        player.Prize = HhParseUtils.ReadAmountOrZero(value);
                        break;
                    case "entries":
                    case "re-entries":
                        player.EntriesCount = Math.Max(1, (int)HhParseUtils.ReadAmountOrZero(value));
                        break;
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
            foreach (string line in summaryText.Split('\n'))
            {
                int colon = line.IndexOf(':');
                if (colon > 0 && line.Substring(0, colon).Trim().StartsWith("Start", StringComparison.InvariantCultureIgnoreCase))
                    return ParseDate(line.Substring(colon + 1).Trim());
            }

            return null;
        }

        private static DateTime? ParseDate(string value)
        {
            if (DateTime.TryParseExact(value.Replace(" UTC", string.Empty).Replace(" ET", string.Empty).Trim(), DateFormats, CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime date))
                return date;
            return null;
        }

        /// <summary>
        /// The room named by the site, e.g. "PokerStars", "888poker", "Winamax".
        /// </summary>
        private static Rooms ReadRoom(string site)
        {
            string name = site.Replace(" ", string.Empty);
            if (name.IndexOf("888", StringComparison.Ordinal) >= 0 || name.IndexOf("Pacific", StringComparison.OrdinalIgnoreCase) >= 0)
                return Rooms.Pacific;
            if (name.IndexOf("Party", StringComparison.OrdinalIgnoreCase) >= 0)
                return Rooms.PartyPoker;
            if (name.IndexOf("Winamax", StringComparison.OrdinalIgnoreCase) >= 0)
                return Rooms.Winamax;
            if (name.IndexOf("iPoker", StringComparison.OrdinalIgnoreCase) >= 0)
                return Rooms.IPoker;
            if (name.IndexOf("WPN", StringComparison.OrdinalIgnoreCase) >= 0 || name.IndexOf("Winning", StringComparison.OrdinalIgnoreCase) >= 0)
                return Rooms.WinningPokerNetwork;
            return Enum.TryParse(name, true, out Rooms room) ? room : Rooms.PokerStars;
        }
    }
}
