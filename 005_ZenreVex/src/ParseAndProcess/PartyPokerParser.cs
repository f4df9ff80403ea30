using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using ZenreVex.ParseAndProcess.Interfaces;
using ZenreVex.Poker;

namespace ZenreVex.ParseAndProcess
{
    /// <summary>
    /// Parses PartyPoker hand histories:
    /// <code>
    /// #Game No : 19234567890
    /// ***** Hand History for Game 19234567890 *****
    /// $0.05/$0.10 USD NL Texas Hold'em - Monday, March 16, 09:49:46 GMT 2020
    /// Table Ravenna (Real Money)
    /// Seat 1 is the button
    /// Total number of players : 6/6
    /// Seat 1: Nick ( $10 USD )
    /// Nick posts small blind [$0.05 USD].
    /// ** Dealing down cards **
    /// Dealt to Hero [  7h 8c ]
    /// Nick raises [$0.30 USD]
    /// Nick is all-In  [$5 USD]
    /// ** Dealing Flop ** [ 2s, 5h, Qc ]
    /// Nick wins $1.23 USD from the main pot with a pair of Aces.
    /// </code>
    /// Raise amounts are what the action puts in, and the pot won includes the bet returned.
    /// isDynamic reads a hand still being played, which has no results yet.
    /// </summary>
    public class PartyPokerParser : GameNoHhParserBase
    {
        private static readonly Regex DateRegex1 = new Regex(@"(\w+) (\d{1,2}), (\d{1,2}:\d{2}:\d{2}) \w+ (\d{4})", RegexOptions.Compiled);
        private static readonly Regex DateRegex2 = new Regex(@"(\w+) (\d{1,2}), (\d{4}),? (\d{1,2}:\d{2}:\d{2})", RegexOptions.Compiled);
        private static readonly Regex TournamentIdRegex = new Regex(@"Trny:\s*(\d+)", RegexOptions.Compiled);
        private static readonly Regex BlindsAntesRegex = new Regex(@"Blinds(?:-Antes)?\(([\d,\.]+)/([\d,\.]+)(?:\s*-\s*([\d,\.]+))?\)", RegexOptions.Compiled);
        private static readonly Regex PlayersRegex = new Regex(@"Total number of players\s*:\s*(\d+)\s*/\s*(\d+)", RegexOptions.Compiled);

        private readonly bool _isDynamic;

        public PartyPokerParser(bool isDynamic)
        {
            _isDynamic = isDynamic;
        }

        protected override Rooms Room => Rooms.PartyPoker;

        protected override bool RequireResults => !_isDynamic;

        public override bool CanParse(StringBuilder hh, IList<string> strokes)
        {
            // The "#Game No" line may have been dropped when the file was split into hands.
            return HeaderLine(strokes)?.StartsWith("***** Hand History") == true;
        }

        public override IHHParser Clone()
        {
            return new PartyPokerParser(_isDynamic);
        }

        protected override int ReadHeader(IList<string> strokes, int index, HandParseResult result)
        {
            string game = strokes[index].Trim();
            ReadGameKind(game, result);

            Match tournamentId = TournamentIdRegex.Match(game);
            if (tournamentId.Success || game.Contains("Buy-in"))
            {
                result.IsTourney = true;
                result.TournamentInfo = new TournamentInfoParsed
                {
                    TournamentId = tournamentId.Success ? long.Parse(tournamentId.Groups[1].Value) : (long?)null,
                    Currency = HhParseUtils.ReadCurrency(game) ?? Currencies.Dollar
                };
                int buyInIndex = game.IndexOf("Buy-in", StringComparison.Ordinal);
                if (buyInIndex > 0)
                {
                    string beforeBuyIn = game.Substring(0, buyInIndex);
                    string[] amounts = beforeBuyIn.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).Where(x => HhParseUtils.ReadAmount(x) != null && (x.Contains("$") || x.Contains("€") || x.Contains("£") || char.IsDigit(x[0]))).ToArray();
                    string[] plus = (amounts.LastOrDefault() ?? string.Empty).Split('+');
                    result.TournamentInfo.BuyIn = HhParseUtils.ReadAmount(plus[0]) ?? 0;
                    result.TournamentInfo.Rake = plus.Length > 1 ? HhParseUtils.ReadAmount(plus[1]) ?? 0 : 0;
                }

                Match blinds = BlindsAntesRegex.Match(game);
                if (blinds.Success)
                {
                    result.SBAmount = HhParseUtils.ReadAmount(blinds.Groups[1].Value);
                    result.BBAmount = HhParseUtils.ReadAmount(blinds.Groups[2].Value);
                    if (blinds.Groups[3].Success)
                        result.Ante = HhParseUtils.ReadAmount(blinds.Groups[3].Value);
                }
            }
            else
            {
                result.IsTourney = false;
                ReadBlinds(game, result);
                result.Currency = HhParseUtils.ReadCurrency(game);
            }

            Match date1 = DateRegex1.Match(game);
            Match date2 = DateRegex2.Match(game);
            if (date1.Success)
                result.DatePlayed = ParseDate($"{date1.Groups[1].Value} {date1.Groups[2].Value} {date1.Groups[4].Value} {date1.Groups[3].Value}", "MMMM d yyyy H:mm:ss");
            else if (date2.Success)
                result.DatePlayed = ParseDate($"{date2.Groups[1].Value} {date2.Groups[2].Value} {date2.Groups[3].Value} {date2.Groups[4].Value}", "MMMM d yyyy H:mm:ss");

            index++;
            string table = strokes[index].Trim();
            string name = table.StartsWith("Table ") ? table.Substring(6) : table;
            int bracket = name.IndexOf('(');
            result.TableName = (bracket > 0 ? name.Substring(0, bracket) : name).Trim();
            if (result.IsTourney == true)
                result.TableNumber = (int?)HhParseUtils.ReadAmount(result.TableName.Split('#').LastOrDefault());
            result.IsZoom = table.Contains("FastForward") || table.Contains("fastforward");
            if (table.Contains("Play Money"))
                result.Currency = Currencies.PlayMoney;

            for (int i = index + 1; i < strokes.Count && i < index + 4; i++)
            {
                Match players = PlayersRegex.Match(strokes[i]);
                if (players.Success)
                    result.TableSize = int.Parse(players.Groups[2].Value);
            }

            return index + 1;
        }

        protected override bool ReadWinLine(PlayerParsedData player, string rest, HandParseResult result)
        {
            // "wins $1.23 USD from the main pot with ..." at a showdown, "wins $0.45 USD" without.
            if (!rest.StartsWith("wins ") || rest.Length < 6 || !(char.IsDigit(rest[5]) || "$€£₹".IndexOf(rest[5]) >= 0))
                return false;

            player.PotWonAtSd = (player.PotWonAtSd ?? 0) + HhParseUtils.ReadAmountOrZero(rest.Substring(5));
            return true;
        }
    }
}
