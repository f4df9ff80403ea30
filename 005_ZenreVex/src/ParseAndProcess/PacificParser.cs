using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using ZenreVex.ParseAndProcess.Interfaces;
using ZenreVex.Poker;

namespace ZenreVex.ParseAndProcess
{
    /// <summary>
    /// Parses 888poker (Pacific) hand histories:
    /// <code>
    /// #Game No : 1234567890
    /// ***** 888poker Hand History for Game 1234567890 *****
    /// $0.01/$0.02 Blinds No Limit Holdem - *** 14 03 2020 08:09:25
    /// Table Athens 6 Max (Real Money)
    /// Seat 1 is the button
    /// Total number of players : 6
    /// Seat 1: Nick ( $1.64 )
    /// Nick posts small blind [$0.01]
    /// ** Dealing down cards **
    /// Dealt to Hero [ 7h, 8c ]
    /// Nick raises [$0.06]
    /// ** Dealing flop ** [ 2s, 5h, Qc ]
    /// ** Summary **
    /// Nick collected [ $0.10 ]
    /// </code>
    /// Raise amounts are what the action puts in; processing turns them into raise-to totals.
    /// </summary>
    public class PacificParser : GameNoHhParserBase
    {
        private static readonly Regex DateRegex = new Regex(@"\*\*\* (\d{2} \d{2} \d{4} \d{1,2}:\d{2}:\d{2})", RegexOptions.Compiled);
        private static readonly Regex TournamentRegex = new Regex(@"Tournament #(\d+)\s*(.*?)\s*-\s*Table #?(\d+)", RegexOptions.Compiled);
        private static readonly Regex MaxRegex = new Regex(@"(\d+) Max", RegexOptions.Compiled);

        protected override Rooms Room => Rooms.Pacific;

        public override bool CanParse(StringBuilder hh, IList<string> strokes)
        {
            // The "#Game No" line may have been dropped when the file was split into hands.
            string header = HeaderLine(strokes);
            return header != null && (header.Contains("888") || header.Contains("Pacific") || header.Contains("Cassava"));
        }

        public override IHHParser Clone()
        {
            return new PacificParser();
        }

        protected override int ReadHeader(IList<string> strokes, int index, HandParseResult result)
        {
            string stakes = strokes[index].Trim();
            ReadBlinds(stakes, result);
            ReadGameKind(stakes, result);
            result.Currency = HhParseUtils.ReadCurrency(stakes.Split('/').FirstOrDefault());
            Match date = DateRegex.Match(stakes);
            if (date.Success)
                result.DatePlayed = ParseDate(date.Groups[1].Value, "dd MM yyyy H:mm:ss", "dd MM yyyy HH:mm:ss");

            index++;
            string table = strokes[index].Trim();
            Match tournament = TournamentRegex.Match(table);
            if (tournament.Success)
            {
                result.IsTourney = true;
                result.Currency = null;
                result.TournamentInfo = new TournamentInfoParsed { TournamentId = long.Parse(tournament.Groups[1].Value) };
                string buyIn = tournament.Groups[2].Value;
                if (buyIn.Length > 0)
                {
                    string[] parts = buyIn.Split('+');
                    result.TournamentInfo.Currency = HhParseUtils.ReadCurrency(buyIn) ?? Currencies.Dollar;
                    result.TournamentInfo.BuyIn = HhParseUtils.ReadAmount(parts[0]) ?? 0;
                    result.TournamentInfo.Rake = parts.Length > 1 ? HhParseUtils.ReadAmount(parts[1]) ?? 0 : 0;
                }
                else
                {
                    result.TournamentInfo.BuyIn = 0;
                    result.TournamentInfo.Rake = 0;
                }
                result.TableNumber = int.Parse(tournament.Groups[3].Value);
                result.TableName = result.TournamentInfo.TournamentId + " " + result.TableNumber;
            }
            else
            {
                result.IsTourney = false;
                string name = table.StartsWith("Table ") ? table.Substring(6) : table;
                Match max = MaxRegex.Match(name);
                result.TableName = (max.Success ? name.Substring(0, max.Index) : name.Split('(')[0]).Trim();
                result.IsZoom = table.Contains("Snap");
                if (table.Contains("Play Money"))
                    result.Currency = Currencies.PlayMoney;
            }

            Match size = MaxRegex.Match(table);
            if (size.Success)
                result.TableSize = int.Parse(size.Groups[1].Value);

            return index + 1;
        }

        protected override bool ReadWinLine(PlayerParsedData player, string rest, HandParseResult result)
        {
            if (!rest.StartsWith("collected"))
                return false;

            player.PotWonAtSd = (player.PotWonAtSd ?? 0) + HhParseUtils.ReadAmountOrZero(HhParseUtils.Bracketed(rest) ?? rest);
            return true;
        }
    }
}
