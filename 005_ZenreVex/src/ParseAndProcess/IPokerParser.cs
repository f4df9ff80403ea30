using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using ZenreVex.ParseAndProcess.Interfaces;
using ZenreVex.Poker;

namespace ZenreVex.ParseAndProcess
{
    /// <summary>
    /// Parses iPoker XML hand histories: a session with its general data (hero nickname, stakes,
    /// currency, tournament) and a game with players and rounds of actions:
    /// <code>
    /// &lt;session&gt;&lt;general&gt;&lt;nickname&gt;Hero&lt;/nickname&gt;&lt;gametype&gt;Holdem NL €0.05/€0.10&lt;/gametype&gt;...&lt;/general&gt;
    ///  &lt;game gamecode="123"&gt;&lt;general&gt;&lt;startdate&gt;2020-01-01 12:00:00&lt;/startdate&gt;
    ///   &lt;players&gt;&lt;player seat="1" name="Hero" chips="€10" dealer="1" win="€0.25" /&gt;...&lt;/players&gt;&lt;/general&gt;
    ///   &lt;round no="0"&gt;&lt;action no="1" player="A" type="1" sum="€0.05"/&gt;...&lt;/round&gt;
    ///   &lt;round no="1"&gt;&lt;cards type="Pocket" player="Hero"&gt;H7 C8&lt;/cards&gt;&lt;action .../&gt;&lt;/round&gt;
    ///   &lt;round no="2"&gt;&lt;cards type="Flop"&gt;S2 H5 CQ&lt;/cards&gt;...&lt;/round&gt;
    ///  &lt;/game&gt;&lt;/session&gt;
    /// </code>
    /// Action types: 0 fold, 1 small blind, 2 big blind, 3 call, 4 check, 5 bet, 7 all-in,
    /// 15 ante, 23 raise. A sum is what the action puts in; raises are turned into raise-to
    /// totals here, all-ins are typed by processing.
    /// </summary>
    public class IPokerParser : IHHParser
    {
        private static readonly string[] DateFormats =
        {
            "yyyy-MM-dd HH:mm:ss", "yyyy-MM-dd H:mm:ss", "dd-MM-yyyy HH:mm:ss", "d-M-yyyy H:mm:ss",
            "dd/MM/yyyy HH:mm:ss", "M/d/yyyy h:mm:ss tt", "yyyy/MM/dd HH:mm:ss"
        };

        public bool CanParse(StringBuilder hh, IList<string> strokes)
        {
            string first = strokes.FirstOrDefault(x => !string.IsNullOrWhiteSpace(x))?.TrimStart();
            return first != null && (first.StartsWith("<session") || first.StartsWith("<?xml")) && hh.ToString().Contains("<game");
        }

        public IHHParser Clone()
        {
            return new IPokerParser();
        }

        public HandLightParseResult LightParse(StringBuilder hh, IList<string> strokes)
        {
            return HhParseUtils.ToLight(Parse(hh, strokes));
        }

        public HandParseResult Parse(StringBuilder hh, IList<string> strokes)
        {
            var result = new HandParseResult(Rooms.IPoker, hh);
            XElement session = XDocument.Parse(hh.ToString().Trim()).Root;
            XElement general = session.Element("general");
            XElement game = session.Element("game") ?? throw new InvalidOperationException("No game in the session");
            XElement gameGeneral = game.Element("general");

            result.GameNumber = long.Parse(game.Attribute("gamecode").Value);
            result.ClientVersion = general?.Element("client_version")?.Value;
            result.PotWonIncludesReturnedBet = true;

            string gameType = general?.Element("gametype")?.Value ?? string.Empty;
            result.IsOmaha = gameType.IndexOf("Omaha", StringComparison.OrdinalIgnoreCase) >= 0;
            result.IsPotLimit = gameType.Contains(" PL") || gameType.Contains("Pot Limit");
            result.IsLimit = !result.IsPotLimit.Value && (gameType.Contains(" FL") || gameType.Contains(" L ") || gameType.EndsWith(" L"));
            result.TableName = general?.Element("tablename")?.Value;
            result.HeroName = general?.Element("nickname")?.Value;

            string tournamentCode = general?.Element("tournamentcode")?.Value;
            result.IsTourney = !string.IsNullOrEmpty(tournamentCode) || gameType.Contains("Tournament");
            if (result.IsTourney == true)
            {
                result.TournamentInfo = new TournamentInfoParsed
                {
                    TournamentId = long.TryParse(tournamentCode, out long id) ? id : (long?)null,
                    UniqueTournamentName = general?.Element("tournamentname")?.Value,
                    Currency = HhParseUtils.ReadCurrency(general?.Element("buyin")?.Value) ?? Currencies.Dollar
                };
                string[] buyIn = (general?.Element("buyin")?.Value ?? string.Empty).Split('+');
                result.TournamentInfo.BuyIn = HhParseUtils.ReadAmount(buyIn[0]) ?? 0;
                result.TournamentInfo.Rake = buyIn.Length > 1 ? HhParseUtils.ReadAmount(buyIn[buyIn.Length - 1]) ?? 0 : 0;
            }
            else
            {
                string currency = general?.Element("currency")?.Value ?? general?.Element("tablecurrency")?.Value;
                result.Currency = HhParseUtils.ReadCurrency(currency) ?? HhParseUtils.ReadCurrency(gameType);
                if (general?.Element("mode")?.Value == "play")
                    result.Currency = Currencies.PlayMoney;
            }

            result.SBAmount = HhParseUtils.ReadAmount(general?.Element("smallblind")?.Value);
            result.BBAmount = HhParseUtils.ReadAmount(general?.Element("bigblind")?.Value);
            if (result.BBAmount == null)
            {
                // "Holdem NL €0.05/€0.10" carries the stakes when the blinds are not written.
                string[] stakes = gameType.Split(' ').LastOrDefault()?.Split('/') ?? new string[0];
                if (stakes.Length == 2)
                {
                    result.SBAmount = HhParseUtils.ReadAmount(stakes[0]);
                    result.BBAmount = HhParseUtils.ReadAmount(stakes[1]);
                }
            }

            string tableSize = general?.Element("tablesize")?.Value;
            if (int.TryParse(tableSize, out int size))
                result.TableSize = size;

            string startDate = gameGeneral?.Element("startdate")?.Value ?? general?.Element("startdate")?.Value;
            if (startDate != null && DateTime.TryParseExact(startDate, DateFormats, CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime date))
                result.DatePlayed = date;

            foreach (XElement player in gameGeneral?.Element("players")?.Elements("player") ?? Enumerable.Empty<XElement>())
            {
                var data = new PlayerParsedData
                {
                    SeatNmb = int.Parse(player.Attribute("seat").Value),
                    Nickname = player.Attribute("name").Value,
                    Stacksize = HhParseUtils.ReadAmountOrZero(player.Attribute("chips")?.Value),
                    PotWonAtSd = HhParseUtils.ReadAmountOrZero(player.Attribute("win")?.Value)
                };
                data.IsHero = data.Nickname == result.HeroName;
                if (player.Attribute("dealer")?.Value == "1")
                    result.ButtonSeatNmb = data.SeatNmb;
                result.PlayersParseData.Add(data);
            }

            if (result.PlayersParseData.Count == 0)
                throw new InvalidOperationException("No players in the game");

            if (result.HeroName != null && result.PlayersParseData.All(x => x.Nickname != result.HeroName))
                result.HeroName = null;

            bool smallBlindPosted = false, bigBlindPosted = false;
            foreach (XElement round in game.Elements("round").OrderBy(x => int.Parse(x.Attribute("no").Value)))
            {
                int roundNo = int.Parse(round.Attribute("no").Value);
                StreetParsedData street = null;
                var streetBets = new Dictionary<string, double>();

                if (roundNo == 1)
                {
                    street = new StreetParsedData { Street = Streets.Preflop };
                    result.StreetsParseData.Add(street);
                    // The blinds count toward the preflop bets that raises are measured from.
                    foreach (PlayerParsedData p in result.PlayersParseData)
                    {
                        double posted = (p.PostedBigBlind == true ? result.BBAmount ?? 0 : 0) + (p.PostedSmallBlind == true ? result.SBAmount ?? 0 : 0)
                                        + (p.PostedBigBlindOutOfQueue == true ? result.BBAmount ?? 0 : 0);
                        streetBets[p.Nickname] = posted;
                    }
                }

                foreach (XElement cards in round.Elements("cards"))
                {
                    string type = cards.Attribute("type")?.Value;
                    if (type == "Pocket")
                    {
                        PlayerParsedData owner = result.GetPlayerData(cards.Attribute("player")?.Value);
                        IPocketCards pocketCards = HhParseUtils.ReadPocketCards(cards.Value, result.IsOmaha == true);
                        if (owner != null && pocketCards != null)
                            owner.PocketCards = pocketCards;
                    }
                    else if (type == "Flop" || type == "Turn" || type == "River")
                    {
                        string board = HhParseUtils.ReadCards(cards.Value);
                        street = type == "Flop"
                            ? result.AddStreet(Streets.Flop, board, null)
                            : result.AddNextStreet(board.Length >= 2 ? board.Substring(board.Length - 2) : board);
                    }
                }

                foreach (XElement element in round.Elements("action").OrderBy(x => int.Parse(x.Attribute("no").Value)))
                {
                    PlayerParsedData player = result.GetPlayerData(element.Attribute("player")?.Value);
                    if (player == null)
                        continue;

                    int type = int.Parse(element.Attribute("type").Value);
                    double sum = HhParseUtils.ReadAmountOrZero(element.Attribute("sum")?.Value);

                    if (roundNo == 0)
                    {
                        switch (type)
                        {
                            case 1:
                                if (!smallBlindPosted)
                                {
                                    smallBlindPosted = true;
                                    player.PostedSmallBlind = true;
                                }
                                else
                                {
                                    player.PostedSmallBlindOutOfQueue = true;
                                }
                                break;
                            case 2:
                                if (!bigBlindPosted)
                                {
                                    bigBlindPosted = true;
                                    player.PostedBigBlind = true;
                                }
                                else
                                {
                                    player.PostedBigBlindOutOfQueue = true;
                                }
                                break;
                            case 15:
                                if (result.Ante == null || sum > result.Ante)
                                    result.Ante = sum;
                                break;
                            case 8:
                                player.IsSittingOut = true;
                                break;
                        }
                        continue;
                    }

                    if (street == null)
                        continue;

                    var action = new ActionParsedData { Nickname = player.Nickname, IsAllin = type == 7 };
                    switch (type)
                    {
                        case 0:
                            action.Type = ActionTypes.Fold;
                            break;
                        case 3:
                            action.Type = ActionTypes.Call;
                            action.Amount = sum;
                            break;
                        case 4:
                            action.Type = ActionTypes.Check;
                            break;
                        case 5:
                            action.Type = ActionTypes.Bet;
                            action.Amount = sum;
                            break;
                        case 7:
                            action.Amount = sum;
                            break;
                        case 23:
                            action.Type = ActionTypes.Raise;
                            action.Amount = Math.Round(sum + (streetBets.TryGetValue(player.Nickname, out double betBefore) ? betBefore : 0), 2);
                            break;
                        default:
                            continue;
                    }

                    streetBets[player.Nickname] = (streetBets.TryGetValue(player.Nickname, out double bet) ? bet : 0) + sum;
                    player.IsSittingOut = false;
                    street.AddAction(action);
                }
            }

            if (result.StreetsParseData.Count == 0)
                result.StreetsParseData.Add(new StreetParsedData { Street = Streets.Preflop });

            HhParseUtils.FixButtonSeat(result);
            return result;
        }
    }
}
