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
    /// Parses Winamax hand histories:
    /// <code>
    /// Winamax Poker - CashGame - HandId: #1234567-123-1577880000 - Holdem no limit (0.05€/0.10€) - 2020/01/01 12:00:00 UTC
    /// Table: 'Nice 05' 6-max (real money) Seat #1 is the button
    /// Seat 1: Nick (10€)
    /// *** ANTE/BLINDS ***
    /// Nick posts small blind 0.05€
    /// Dealt to Hero [7h 8c]
    /// *** PRE-FLOP ***
    /// Nick raises 0.20€ to 0.30€ and is all-in
    /// *** FLOP *** [2s 5h Qc]
    /// *** TURN *** [2s 5h Qc][Ac]
    /// *** SHOW DOWN ***
    /// Nick collected 1.23€ from pot
    /// *** SUMMARY ***
    /// Total pot 1.30€ | Rake 0.07€
    /// </code>
    /// A raise amount is the raise-to total; the pot collected includes the bet returned.
    /// </summary>
    public class WinamaxParser : HhParserBase
    {
        private static readonly Regex HandIdRegex = new Regex(@"HandId: #(\d+)-(\d+)-(\d+)", RegexOptions.Compiled);
        private static readonly Regex StakesRegex = new Regex(@"\(([^()]*\d[^()]*)\)\s*-\s*(\d{4}/\d{2}/\d{2} \d{1,2}:\d{2}:\d{2})", RegexOptions.Compiled);
        private static readonly Regex BuyInRegex = new Regex(@"buyIn:\s*([^\s]+)\s*(?:\+\s*([^\s]+))?(?:\s*\+\s*([^\s]+))?", RegexOptions.Compiled);
        private static readonly Regex TableRegex = new Regex(@"^Table: '(.*)' (\d+)-max .*Seat #(\d+) is the button", RegexOptions.Compiled);
        private static readonly Regex SeatRegex = new Regex(@"^Seat (\d+): (.+) \(([^)]*)\)\s*$", RegexOptions.Compiled);
        private static readonly Regex TournamentTableRegex = new Regex(@"\((\d+)\)#(\d+)", RegexOptions.Compiled);

        public override bool CanParse(StringBuilder hh, IList<string> strokes)
        {
            return strokes.Count > 0 && strokes[0].StartsWith("Winamax Poker");
        }

        public override IHHParser Clone()
        {
            return new WinamaxParser();
        }

        public override HandParseResult Parse(StringBuilder hh, IList<string> strokes)
        {
            var result = new HandParseResult(Rooms.Winamax, hh);
            string header = strokes[0];

            Match handId = HandIdRegex.Match(header);
            if (!handId.Success)
                throw new InvalidOperationException("Can't read HandId");
            // The table id and the hand's number at the table make the game number.
            result.GameNumber = long.Parse(handId.Groups[1].Value + handId.Groups[2].Value);

            result.IsOmaha = header.IndexOf("omaha", StringComparison.OrdinalIgnoreCase) >= 0;
            result.IsPotLimit = header.IndexOf("pot limit", StringComparison.OrdinalIgnoreCase) >= 0;
            result.IsLimit = !result.IsPotLimit.Value && header.IndexOf(" fixed limit", StringComparison.OrdinalIgnoreCase) >= 0;
            result.IsZoom = header.Contains("Go Fast");
            result.IsTourney = header.Contains("Tournament");

            Match stakes = StakesRegex.Match(header);
            if (stakes.Success)
            {
                string[] blinds = stakes.Groups[1].Value.Split('/');
                // Tournaments write ante/small/big when there is an ante.
                if (blinds.Length == 3)
                {
                    result.Ante = HhParseUtils.ReadAmount(blinds[0]);
                    result.SBAmount = HhParseUtils.ReadAmount(blinds[1]);
                    result.BBAmount = HhParseUtils.ReadAmount(blinds[2]);
                }
                else if (blinds.Length == 2)
                {
                    result.SBAmount = HhParseUtils.ReadAmount(blinds[0]);
                    result.BBAmount = HhParseUtils.ReadAmount(blinds[1]);
                }

                if (DateTime.TryParseExact(stakes.Groups[2].Value, "yyyy/MM/dd H:mm:ss", CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime date))
                    result.DatePlayed = date;

                if (result.IsTourney != true)
                    result.Currency = HhParseUtils.ReadCurrency(stakes.Groups[1].Value) ?? Currencies.Euro;
            }

            if (result.IsTourney == true)
            {
                result.TournamentInfo = new TournamentInfoParsed { Currency = Currencies.Euro };
                int nameStart = header.IndexOf('"');
                int nameEnd = nameStart >= 0 ? header.IndexOf('"', nameStart + 1) : -1;
                if (nameEnd > nameStart)
                    result.TournamentInfo.UniqueTournamentName = header.Substring(nameStart + 1, nameEnd - nameStart - 1);

                Match buyIn = BuyInRegex.Match(header);
                if (buyIn.Success)
                {
                    // "buyIn: 4.50€ + 0.50€" is buy-in and rake; a third part is the bounty.
                    double first = HhParseUtils.ReadAmountOrZero(buyIn.Groups[1].Value);
                    double second = buyIn.Groups[2].Success ? HhParseUtils.ReadAmountOrZero(buyIn.Groups[2].Value) : 0;
                    if (buyIn.Groups[3].Success)
                    {
                        double third = HhParseUtils.ReadAmountOrZero(buyIn.Groups[3].Value);
                        result.TournamentInfo.HasBounty = true;
                        result.TournamentInfo.Bounty = second;
                        result.TournamentInfo.BuyIn = first + second;
                        result.TournamentInfo.Rake = third;
                    }
                    else
                    {
                        result.TournamentInfo.BuyIn = first;
                        result.TournamentInfo.Rake = second;
                    }
                }
                else
                {
                    result.TournamentInfo.BuyIn = 0;
                    result.TournamentInfo.Rake = 0;
                }
            }

            Match table = TableRegex.Match(strokes[1]);
            if (!table.Success)
                throw new InvalidOperationException("Can't read the table line");
            result.TableName = table.Groups[1].Value;
            result.TableSize = int.Parse(table.Groups[2].Value);
            result.ButtonSeatNmb = int.Parse(table.Groups[3].Value);
            if (strokes[1].Contains("(play money)"))
                result.Currency = Currencies.PlayMoney;

            if (result.IsTourney == true)
            {
                Match tournamentTable = TournamentTableRegex.Match(result.TableName);
                if (tournamentTable.Success)
                {
                    result.TournamentInfo.TournamentId = long.Parse(tournamentTable.Groups[1].Value);
                    result.TableNumber = int.Parse(tournamentTable.Groups[2].Value);
                }
            }

            int index = 2;
            for (; index < strokes.Count; index++)
            {
                Match seat = SeatRegex.Match(strokes[index]);
                if (!seat.Success)
                    break;

                result.PlayersParseData.Add(new PlayerParsedData
                {
                    SeatNmb = int.Parse(seat.Groups[1].Value),
                    Nickname = seat.Groups[2].Value,
                    Stacksize = HhParseUtils.ReadAmountOrZero(seat.Groups[3].Value.Split(',')[0])
                });
            }

            var preflop = new StreetParsedData { Street = Streets.Preflop };
            result.StreetsParseData.Add(preflop);
            StreetParsedData street = preflop;

            bool smallBlindPosted = false, bigBlindPosted = false, readWinners = false, summary = false;
            for (; index < strokes.Count; index++)
            {
                string line = strokes[index].Trim();
                if (line.StartsWith("*** "))
                {
                    if (line.StartsWith("*** FLOP"))
                        street = result.AddStreet(Streets.Flop, HhParseUtils.ReadCards(line.Substring(8)), null);
                    else if (line.StartsWith("*** TURN") || line.StartsWith("*** RIVER"))
                        street = result.AddNextStreet(HhParseUtils.ReadCards(line.Substring(line.LastIndexOf('['))));
                    else if (line.StartsWith("*** SUMMARY"))
                        summary = true;
                    continue;
                }

                if (summary)
                {
                    if (line.StartsWith("Total pot") && line.Contains("Rake"))
                        result.Rake = HhParseUtils.ReadAmount(line.Substring(line.IndexOf("Rake", StringComparison.Ordinal)));
                    continue;
                }

                if (ReadDealtTo(line, result))
                    continue;

                PlayerParsedData player = HhParseUtils.FindPlayerAtStart(line, result.PlayersParseData, out string text);
                if (player == null)
                    continue;

                if (text.StartsWith("posts "))
                {
                    double amount = HhParseUtils.ReadAmountOrZero(text);
                    if (text.StartsWith("posts ante"))
                    {
                        if (result.Ante == null || amount > result.Ante)
                            result.Ante = amount;
                    }
                    else if (text.StartsWith("posts small blind"))
                    {
                        if (!smallBlindPosted && !bigBlindPosted)
                        {
                            smallBlindPosted = true;
                            player.PostedSmallBlind = true;
                        }
                        else
                        {
                            player.PostedSmallBlindOutOfQueue = true;
                        }
                    }
                    else if (text.StartsWith("posts big blind"))
                    {
                        if (!bigBlindPosted)
                        {
                            bigBlindPosted = true;
                            player.PostedBigBlind = true;
                        }
                        else
                        {
                            player.PostedBigBlindOutOfQueue = true;
                        }
                    }
                    continue;
                }

                if (text.StartsWith("shows") || text.StartsWith("mucks"))
                {
                    player.PocketCards = player.PocketCards ?? HhParseUtils.ReadPocketCards(HhParseUtils.Bracketed(text), result.IsOmaha == true);
                    continue;
                }

                if (text.StartsWith("collected"))
                {
                    player.PotWonAtSd = (player.PotWonAtSd ?? 0) + HhParseUtils.ReadAmountOrZero(text);
                    readWinners = true;
                    continue;
                }

                if (text.Contains("sits out") || text.Contains("is sitting out"))
                {
                    player.IsSittingOut = true;
                    continue;
                }

                ActionParsedData action = ReadAction(player, text);
                if (action != null)
                    street.AddAction(action);
            }

            if (!readWinners)
                throw new InvalidOperationException("Hand History is incomplete");

            HhParseUtils.FixButtonSeat(result);
            return result;
        }

        private static ActionParsedData ReadAction(PlayerParsedData player, string text)
        {
            var action = new ActionParsedData { Nickname = player.Nickname, IsAllin = text.Contains("and is all-in"), Type = ReadActionType(text) };
            if (action.Type == null)
                return null;

            if (action.Type == ActionTypes.Raise)
            {
                int to = text.IndexOf(" to ", StringComparison.Ordinal);
                action.Amount = HhParseUtils.ReadAmountOrZero(to >= 0 ? text.Substring(to + 4) : text);
            }
            else if (action.Type != ActionTypes.Fold && action.Type != ActionTypes.Check)
            {
                action.Amount = HhParseUtils.ReadAmountOrZero(text);
            }

            player.IsSittingOut = false;
            return action;
        }
    }
}
