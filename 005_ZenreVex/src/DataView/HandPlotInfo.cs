using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Common;
using ZenreVex.Common;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace ZenreVex.DataView
{
    /// <summary>
    /// Everything the hand plot window shows of one hand: game, players, streets, showdown and the
    /// hand history text.
    /// </summary>
    public class HandPlotInfo
    {
        public string GameTypeString;
        public int PlayersCount;
        public DateTime DatePlayed;
        public GameTypeHandPlotInfo GameType;
        public Rooms Room;
        public Currencies Currency;
        public List<PlayerHandPlotInfo> Players;
        public List<StreetHandPlotInfo> StreetInfos;
        public RunItTwiceHandPlotInfo RunItTwiceInfo;
        public ShowdownHandPlotInfo Showdown;
        public string HandHistory;

        public bool IsRunItTwice => RunItTwiceInfo != null;

        /// <summary>
        /// Builds the plot of a hand. Streets the hand did not reach are left out; VPIP and PFR come
        /// from the base stats provider when one is given.
        /// </summary>
        public static HandPlotInfo FromHand(Hand hand, IBaseStatsProvider baseStatsProvider)
        {
            if (hand == null)
                throw new ArgumentNullException(nameof(hand));

            var heroName = hand.HeroPlayerByConfig?.Nickname ?? hand.Heroname;

            var info = new HandPlotInfo
            {
                PlayersCount = hand.Players.Count,
                DatePlayed = hand.DatePlayed,
                Room = hand.Room,
                Currency = hand.Currency,
                HandHistory = hand.HHString,
                GameType = new GameTypeHandPlotInfo
                {
                    IsTourney = hand.IsTourney,
                    IsZoom = hand.IsZoom,
                    IsOmaha = hand.IsOmaha,
                    IsLimit = hand.IsLimit,
                    IsPotLimit = hand.IsPotLimit,
                    TableSize = hand.TableSize,
                    BBAmount = hand.BBAmount
                },
                Players = hand.Players.Select(x =>
                {
                    var baseStats = baseStatsProvider?.Get(x.Nickname, hand.Room);
                    return new PlayerHandPlotInfo
                    {
                        Nickname = x.Nickname,
                        Position = x.Position,
                        IsHero = x.Nickname == heroName,
                        Stacksize = x.InitialStacksize,
                        StacksizeInBb = hand.BBAmount > 0 ? x.InitialStacksize / hand.BBAmount : 0,
                        Vpip = baseStats?.Vpip ?? 0,
                        Pfr = baseStats?.Pfr ?? 0,
                        PocketCards = GetCards(x)
                    };
                }).ToList(),
                StreetInfos = (hand.StreetDatas ?? new List<StreetData>())
                    .Where(x => x.Street <= hand.LastStreet || x.Street == Streets.Preflop)
                    .Select(StreetHandPlotInfo.FromStreetData)
                    .ToList(),
                RunItTwiceInfo = hand.ContainsRunItTwice ? RunItTwiceHandPlotInfo.FromRunItTwiceBoard(hand.RunItTwiceBoard) : null
            };

            info.GameTypeString = GetGameTypeString(hand);

            var board = hand.StreetDatas?.LastOrDefault(x => x.BoardCards != null && x.BoardCards.Count > 0)?.BoardCards;
            info.Showdown = new ShowdownHandPlotInfo
            {
                HasShowdown = hand.HasShowDown,
                PlayerResults = hand.Players
                    .Where(x => x.WentToSd || x.IsWinner || Math.Abs(x.AmountWonInHand) > 1e-9)
                    .OrderByDescending(x => x.AmountWonInHand)
                    .Select(x => new PlayerResultHandPlotInfo
                    {
                        Nickname = x.Nickname,
                        IsWinner = x.IsWinner,
                        AmountWon = x.AmountWonInHand,
                        PocketCards = x.WentToSd ? GetCards(x) : null,
                        HandValue = x.WentToSd && !hand.IsOmaha ? GetHandValue(GetCards(x), board) : null
                    })
                    .ToList()
            };

            return info;
        }

        public PlayerHandPlotInfo GetPlayer(string nickname)
        {
            return Players.FirstOrDefault(x => x.Nickname == nickname);
        }

        /// <summary>
        /// Hero's hole cards as text such as "AhKd", or null when unknown.
        /// </summary>
        public string GetHerosCards()
        {
            return Players.FirstOrDefault(x => x.IsHero)?.PocketCards;
        }

        private static string GetCards(PlayerInHand player)
        {
            if (!player.IsCardsKnown || player.PocketCards?.Cards == null)
                return null;

            return player.PocketCards.Cards.AggregateToStr(c => c.Abbreviation);
        }

        /// <summary>
        /// Made hand of five or more known cards: two pocket cards and at least three board cards.
        /// </summary>
        private static HoldemHand.Hand.HandTypes? GetHandValue(string pocketCards, List<Card> board)
        {
            if (pocketCards == null || board == null || board.Count < 3)
                return null;

            var mask = HoldemHand.Hand.ParseHand(pocketCards + board.AggregateToStr(c => c.Abbreviation));
            return HoldemHand.Hand.EvaluateType(mask);
        }

        /// <summary>
        /// For example "NL Hold'em $0.5/$1" for cash and "Tournament, Hold'em 100/200" for a
        /// tournament.
        /// </summary>
        private static string GetGameTypeString(Hand hand)
        {
            var limit = hand.IsLimit ? "Limit" : hand.IsPotLimit ? "PL" : "NL";
            var game = hand.IsOmaha ? "Omaha" : "Hold'em";

            if (hand.IsTourney)
            {
                return string.Format(CultureInfo.InvariantCulture, "Tournament, {0} {1} {2}/{3}", limit, game,
                    BigNumberHelper.GetFormatted((int)Math.Round(hand.BBAmount / 2)), BigNumberHelper.GetFormatted((int)Math.Round(hand.BBAmount)));
            }

            var currency = hand.Currency.ToAbbreviation();
            return string.Format(CultureInfo.InvariantCulture, "{0} {1} {2}{3}/{2}{4}", limit, game, currency,
                (hand.BBAmount / 2).Rounded(2), hand.BBAmount.Rounded(2));
        }
    }
}
