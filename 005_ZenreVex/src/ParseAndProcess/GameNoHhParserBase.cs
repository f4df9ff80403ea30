using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using ZenreVex.ParseAndProcess.Interfaces;
using ZenreVex.Poker;

namespace ZenreVex.ParseAndProcess
{
    /// <summary>
    /// Common reading of the hand histories that begin with "#Game No :" (888/Pacific and
    /// PartyPoker): seats, blinds, actions, streets and results. The header lines differ per room
    /// and are read by the subclass.
    /// </summary>
    public abstract class GameNoHhParserBase : HhParserBase
    {
        protected static readonly Regex SeatRegex = new Regex(@"^Seat (\d+): (.+) \( *([^)]*?) *\)\s*(.*)$", RegexOptions.Compiled);
        protected static readonly Regex BlindsRegex = new Regex(@"([^\s/]*\d[\d,\.]*)\s*/\s*([^\s/]*\d[\d,\.]*)", RegexOptions.Compiled);

        protected abstract Rooms Room { get; }

        /// <summary>
        /// Index of the "***** ... Hand History for Game N *****" line: the first line, or the
        /// second after a "#Game No : N" line; -1 when neither.
        /// </summary>
        protected static int HeaderIndex(IList<string> strokes)
        {
            for (int i = 0; i < strokes.Count && i < 2; i++)
            {
                if (strokes[i].StartsWith("*****") && strokes[i].Contains("Hand History"))
                    return i;
            }

            return -1;
        }

        protected static string HeaderLine(IList<string> strokes)
        {
            int index = HeaderIndex(strokes);
            return index >= 0 ? strokes[index] : null;
        }

        /// <summary>
        /// The game number after "for Game" on the header line.
        /// </summary>
        protected static long ReadGameNumber(string header)
        {
            Match match = Regex.Match(header, @"Game (\d+)");
            if (!match.Success)
                throw new InvalidOperationException("Can't read the game number");
            return long.Parse(match.Groups[1].Value);
        }

        /// <summary>
        /// Reads the header lines after the game number's (stakes, date, table), from the given
        /// index, and gives the index of the first line after them.
        /// </summary>
        protected abstract int ReadHeader(IList<string> strokes, int index, HandParseResult result);

        /// <summary>
        /// Reads a result line of the summary ("collected", "wins"); true when it was one.
        /// </summary>
        protected abstract bool ReadWinLine(PlayerParsedData player, string rest, HandParseResult result);

        /// <summary>
        /// A hand read from the table while it is played has no summary yet.
        /// </summary>
        protected virtual bool RequireResults => true;

        public override HandParseResult Parse(StringBuilder hh, IList<string> strokes)
        {
            var result = new HandParseResult(Room, hh);
            int index = HeaderIndex(strokes);
            result.GameNumber = ReadGameNumber(strokes[index]);
            index = ReadHeader(strokes, index + 1, result);

            bool smallBlindPosted = false, bigBlindPosted = false, readWinners = false;
            StreetParsedData street = null;

            for (; index < strokes.Count; index++)
            {
                string line = strokes[index].Trim();
                if (line.Length == 0)
                    continue;

                if (line.StartsWith("Seat ") && line.Contains(" is the button"))
                {
                    result.ButtonSeatNmb = HhParseUtils.ReadAmount(line.Substring(5)) is double seat ? (int)seat : (int?)null;
                    continue;
                }

                Match seatMatch = SeatRegex.Match(line);
                if (seatMatch.Success && street == null)
                {
                    var player = new PlayerParsedData
                    {
                        SeatNmb = int.Parse(seatMatch.Groups[1].Value),
                        Nickname = seatMatch.Groups[2].Value.Trim(),
                        Stacksize = HhParseUtils.ReadAmountOrZero(seatMatch.Groups[3].Value)
                    };
                    if (result.Currency == null && !result.IsTourney.GetValueOrDefault())
                        result.Currency = HhParseUtils.ReadCurrency(seatMatch.Groups[3].Value);
                    result.PlayersParseData.Add(player);
                    continue;
                }

                if (line.StartsWith("**"))
                {
                    string lower = line.ToLowerInvariant();
                    if (lower.Contains("dealing down cards"))
                    {
                        street = street ?? AddPreflop(result);
                    }
                    else if (lower.Contains("dealing flop"))
                    {
                        street = street ?? AddPreflop(result);
                        street = result.AddStreet(Streets.Flop, HhParseUtils.ReadCards(line.Substring(line.IndexOf("**", 2, StringComparison.Ordinal) + 2)), null);
                    }
                    else if (lower.Contains("dealing turn") || lower.Contains("dealing river"))
                    {
                        string card = HhParseUtils.ReadCards(line.Substring(line.IndexOf("**", 2, StringComparison.Ordinal) + 2));
                        string card1 = card.Length >= 2 ? card.Substring(card.Length - 2) : card;
                        street = result.AddNextStreet(card1);
                    }
                    continue;
                }

                if (ReadDealtTo(line, result))
                    continue;

                PlayerParsedData actor = HhParseUtils.FindPlayerAtStart(line, result.PlayersParseData, out string text);
                if (actor == null)
                    continue;

                string t = text.ToLowerInvariant();
                if (t.StartsWith("posts "))
                {
                    double amount = HhParseUtils.ReadAmountOrZero(HhParseUtils.Bracketed(text) ?? text);
                    if (t.Contains("ante"))
                    {
                        if (result.Ante == null || amount > result.Ante)
                            result.Ante = amount;
                    }
                    else if (t.Contains("small blind") && !smallBlindPosted && !bigBlindPosted)
                    {
                        smallBlindPosted = true;
                        actor.PostedSmallBlind = true;
                        if (result.SBAmount == null || result.SBAmount == 0)
                            result.SBAmount = amount;
                    }
                    else if (t.Contains("big blind") && !bigBlindPosted && !t.Contains("dead"))
                    {
                        bigBlindPosted = true;
                        actor.PostedBigBlind = true;
                        if (result.BBAmount == null || result.BBAmount == 0)
                            result.BBAmount = amount;
                    }
                    else if (t.Contains("small") && t.Contains("big") || t.Contains("dead"))
                    {
                        actor.PostedBigBlindOutOfQueue = true;
                        actor.PostedSmallBlindOutOfQueue = t.Contains("small") || t.Contains("dead blind");
                    }
                    else if (t.Contains("big blind"))
                    {
                        actor.PostedBigBlindOutOfQueue = true;
                    }
                    else if (t.Contains("small blind"))
                    {
                        actor.PostedSmallBlindOutOfQueue = true;
                    }
                    continue;
                }

                if (t.Contains("sitting out") || t.StartsWith("sits out"))
                {
                    actor.IsSittingOut = true;
                    continue;
                }

                if (t.StartsWith("shows") || t.StartsWith("mucks") || t.StartsWith("doesn't show") || t.StartsWith("does not show"))
                {
                    var pocketCards = HhParseUtils.ReadPocketCards(HhParseUtils.Bracketed(text), result.IsOmaha == true);
                    if (pocketCards != null && actor.PocketCards == null)
                        actor.PocketCards = pocketCards;
                    continue;
                }

                if (ReadWinLine(actor, text, result))
                {
                    readWinners = true;
                    continue;
                }

                ActionParsedData action = ReadAction(actor, text);
                if (action != null)
                {
                    street = street ?? AddPreflop(result);
                    street.AddAction(action);
                    actor.IsSittingOut = false;
                }
            }

            if (result.PlayersParseData.Count == 0)
                throw new InvalidOperationException("No players in the hand history");

            if (RequireResults && !readWinners)
                throw new InvalidOperationException("Hand History is incomplete");

            if (result.StreetsParseData.Count == 0)
                AddPreflop(result);

            if (result.TableSize == null)
                result.TableSize = result.PlayersParseData.Count;

            HhParseUtils.FixButtonSeat(result);
            result.CheckPlanetConverter();
            return result;
        }

        private static StreetParsedData AddPreflop(HandParseResult result)
        {
            var preflop = result.GetStreetData(Streets.Preflop);
            if (preflop != null)
                return preflop;

            preflop = new StreetParsedData { Street = Streets.Preflop };
            result.StreetsParseData.Add(preflop);
            return preflop;
        }

        /// <summary>
        /// An action line after the nickname: "folds", "checks", "calls [x]", "bets [x]",
        /// "raises [x]" or "is all-In [x]"; null for any other line.
        /// </summary>
        protected virtual ActionParsedData ReadAction(PlayerParsedData player, string text)
        {
            string t = text.ToLowerInvariant();
            var action = new ActionParsedData { Nickname = player.Nickname, IsAllin = t.Contains("all-in"), Type = ReadActionType(t) };

            // "is all-In [x]" is an action whose type processing works out.
            if (action.Type == null && !t.StartsWith("is all-in") && !t.StartsWith("all-in"))
                return null;

            if (action.Type != ActionTypes.Fold && action.Type != ActionTypes.Check)
                action.Amount = HhParseUtils.ReadAmountOrZero(HhParseUtils.Bracketed(text) ?? text);

            return action;
        }

        /// <summary>
        /// Reads "x/y" stakes from a header line into the blinds, unless posts set them first.
        /// </summary>
        protected static void ReadBlinds(string line, HandParseResult result)
        {
            Match match = BlindsRegex.Match(line);
            if (!match.Success)
                return;

            result.SBAmount = HhParseUtils.ReadAmount(match.Groups[1].Value);
            result.BBAmount = HhParseUtils.ReadAmount(match.Groups[2].Value);
        }

        protected static void ReadGameKind(string line, HandParseResult result)
        {
            result.IsOmaha = line.IndexOf("Omaha", StringComparison.OrdinalIgnoreCase) >= 0;
            result.IsPotLimit = line.Contains("Pot Limit") || Regex.IsMatch(line, @"\bPL\b");
            result.IsLimit = !result.IsPotLimit.Value && (line.Contains("Fix Limit") || line.Contains("Fixed Limit") || Regex.IsMatch(line, @"\bFL\b") || (line.Contains(" Limit") && !line.Contains("No Limit")));
        }

        protected static DateTime? ParseDate(string text, params string[] formats)
        {
            if (DateTime.TryParseExact(text, formats, CultureInfo.InvariantCulture, DateTimeStyles.AllowWhiteSpaces, out DateTime date))
                return date;
            return null;
        }
    }
}
