using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using ZenreVex.Omaha;
using ZenreVex.Poker;

namespace ZenreVex.ParseAndProcess
{
    /// <summary>
    /// Reading helpers shared by the PartyPoker, 888 (Pacific), Winamax and iPoker parsers:
    /// amounts with currency signs, cards in the rooms' spellings, and the light result.
    /// </summary>
    public static class HhParseUtils
    {
        private static readonly Regex NumberRegex = new Regex(@"\d[\d,\.\s]*", RegexOptions.Compiled);

        /// <summary>
        /// The first amount in the text: "$1,234.50" gives 1234.5, "€0,10" 0.1, "1 500" 1500.
        /// Null when the text has no digit.
        /// </summary>
        public static double? ReadAmount(string text)
        {
            if (text == null)
                return null;

            Match match = NumberRegex.Match(text);
            if (!match.Success)
                return null;

            string number = match.Value.Trim().Replace(" ", string.Empty).Replace("\u00A0", string.Empty).TrimEnd('.', ',');
            int lastPoint = number.LastIndexOf('.');
            int lastComma = number.LastIndexOf(',');
            if (lastPoint >= 0 && lastComma >= 0)
            {
                // The separator that comes last marks the decimals.
                if (lastPoint > lastComma)
                    number = number.Replace(",", string.Empty);
                else
                    number = number.Replace(".", string.Empty).Replace(',', '.');
            }
            else if (lastComma >= 0)
            {
                // "1,500" groups thousands; "0,10" has decimals.
                bool thousands = number.Length - lastComma - 1 == 3 && number.Split(',').Skip(1).All(x => x.Length == 3);
                number = thousands ? number.Replace(",", string.Empty) : number.Replace(',', '.');
            }

            return double.TryParse(number, NumberStyles.Float, CultureInfo.InvariantCulture, out double result) ? result : (double?)null;
        }

        public static double ReadAmountOrZero(string text)
        {
            return ReadAmount(text) ?? 0;
        }

        /// <summary>
        /// The currency named by a sign or a code in the text, or null.
        /// </summary>
        public static Currencies? ReadCurrency(string text)
        {
            if (text == null)
                return null;
            if (text.Contains("$") || text.Contains("USD"))
                return Currencies.Dollar;
            if (text.Contains("€") || text.Contains("EUR"))
                return Currencies.Euro;
            if (text.Contains("£") || text.Contains("GBP"))
                return Currencies.Pound;
            if (text.Contains("₹") || text.Contains("INR"))
                return Currencies.IndianRupee;
            return null;
        }

        /// <summary>
        /// One card in any of the rooms' spellings ("Ah", "10h", "H10", "SA") as rank and suit,
        /// e.g. "Th"; null when it is not a card.
        /// </summary>
        public static string NormalizeCard(string token)
        {
            if (string.IsNullOrWhiteSpace(token))
                return null;

            string t = token.Trim().Trim('[', ']', ',');
            if (t.Length < 2 || t.Length > 3)
                return null;

            char first = t[0];
            char last = t[t.Length - 1];
            string rank;
            char suit;
            if ("shdcSHDC".IndexOf(last) >= 0 && "shdcSHDC".IndexOf(first) < 0)
            {
                rank = t.Substring(0, t.Length - 1);
                suit = char.ToLowerInvariant(last);
            }
            else if ("SHDC".IndexOf(first) >= 0)
            {
                rank = t.Substring(1);
                suit = char.ToLowerInvariant(first);
            }
            else
            {
                return null;
            }

            rank = rank.ToUpperInvariant();
            if (rank == "10")
                rank = "T";
            if (rank.Length != 1 || "23456789TJQKA".IndexOf(rank[0]) < 0)
                return null;

            return rank + suit;
        }

        /// <summary>
        /// Every card found in the text joined without spaces, e.g. "[ 2s, 5h, Qc ]" gives
        /// "2s5hQc". Hidden cards ("X") are skipped.
        /// </summary>
        public static string ReadCards(string text)
        {
            if (text == null)
                return string.Empty;

            var builder = new StringBuilder();
            foreach (string token in text.Split(new[] { ' ', ',', '[', ']', '\t' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string card = NormalizeCard(token);
                if (card != null)
                    builder.Append(card);
            }

            return builder.ToString();
        }

        /// <summary>
        /// Pocket cards from card text: two cards are hold'em, four or more Omaha; null otherwise.
        /// </summary>
        public static IPocketCards ReadPocketCards(string text, bool isOmaha)
        {
            string cards = ReadCards(text);
            if (cards.Length < 4)
                return null;

            List<Card> list = cards.ReadCards();
            if (isOmaha || list.Count >= 4)
                return PocketCardsOmaha.FromCards(list);

            return new PocketCardsHoldem(list[0], list[1]);
        }

        /// <summary>
        /// Text between the first '[' and the last ']', or null.
        /// </summary>
        public static string Bracketed(string line)
        {
            int start = line.IndexOf('[');
            int end = line.LastIndexOf(']');
            if (start < 0 || end <= start)
                return null;
            return line.Substring(start + 1, end - start - 1);
        }

        /// <summary>
        /// The seated player whose nickname starts the line, longest nickname first; null when
        /// the line is about nobody seated.
        /// </summary>
        public static PlayerParsedData FindPlayerAtStart(string line, IEnumerable<PlayerParsedData> players, out string rest)
        {
            foreach (PlayerParsedData player in players.OrderByDescending(x => x.Nickname.Length))
            {
                if (line.StartsWith(player.Nickname + " ", StringComparison.Ordinal) || line.StartsWith(player.Nickname + ":", StringComparison.Ordinal))
                {
                    rest = line.Substring(player.Nickname.Length).TrimStart(':', ' ');
                    return player;
                }
            }

            rest = null;
            return null;
        }

        /// <summary>
        /// The seat before the given one among the seated players, going round the table.
        /// </summary>
        public static int? SeatBefore(IList<PlayerParsedData> players, int seat)
        {
            var seats = players.Select(x => x.SeatNmb).OrderBy(x => x).ToList();
            if (seats.Count == 0)
                return null;
            int? before = seats.LastOrDefault(x => x < seat);
            return before == 0 ? seats.Last() : before;
        }

        /// <summary>
        /// When the button seat is empty, the button is taken to be the seat before the small
        /// blind (or two before the big blind).
        /// </summary>
        public static void FixButtonSeat(HandParseResult result)
        {
            if (result.ButtonSeatNmb.HasValue && result.PlayersParseData.Any(x => x.SeatNmb == result.ButtonSeatNmb))
                return;

            PlayerParsedData sb = result.PlayersParseData.FirstOrDefault(x => x.PostedSmallBlind == true);
            PlayerParsedData bb = result.PlayersParseData.FirstOrDefault(x => x.PostedBigBlind == true);
            if (sb != null)
                result.ButtonSeatNmb = result.PlayersParseData.Count == 2 ? sb.SeatNmb : SeatBefore(result.PlayersParseData, sb.SeatNmb);
            else if (bb != null)
            {
                int? beforeBb = SeatBefore(result.PlayersParseData, bb.SeatNmb);
                result.ButtonSeatNmb = result.PlayersParseData.Count == 2 ? beforeBb : SeatBefore(result.PlayersParseData, beforeBb ?? bb.SeatNmb);
            }
        }

        /// <summary>
        /// The light result of a fully parsed hand: its identity and the players' preflop counts.
        /// </summary>
        public static HandLightParseResult ToLight(HandParseResult result)
        {
            string sbNickname = result.PlayersParseData.FirstOrDefault(x => x.PostedSmallBlind == true)?.Nickname;
            List<ActionParsedData> preflop = result.Actions(Streets.Preflop)?.ToList() ?? new List<ActionParsedData>();

            return new HandLightParseResult(result.Room, result.Hh)
            {
                GameNumber = result.GameNumber,
                DatePlayed = result.DatePlayed,
                HhFormatRoom = result.HhFormatRoom != result.Room ? result.HhFormatRoom : (Rooms?)null,
                PlayersParseData = preflop.GetPlayerLightParseData(sbNickname)
            };
        }
    }
}
