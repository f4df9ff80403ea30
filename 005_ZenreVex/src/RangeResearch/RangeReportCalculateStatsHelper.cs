using System.Collections.Generic;
using ZenreVex.Config;
using ZenreVex.DataModel;
using ZenreVex.Import;
using ZenreVex.Import.Entities;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace ZenreVex.RangeResearch
{
    /// <summary>
    /// Counts a range report's own stats (a custom filter or the filters of a custom popup) over
    /// stored hands, for the players of the range only (or for every player), all of them adding
    /// to one statistics record as if the range were one player. Heroes are left out, as when
    /// the players are found. One helper serves one thread.
    /// </summary>
    public class RangeReportCalculateStatsHelper
    {
        private readonly FiltersGraph _filtersGraph;
        private readonly bool _calculateForAllPlayers;
        private readonly HashSet<NicknameRoom> _players;
        private readonly GameTypeOption _gameTypeOption;
        private readonly IActionHitsStatRanges _actionHitsStatRanges = new ActionHitsRanges();

        /// <summary>
        /// filterGroupProxies are the game type's filter groups; the hand analyzer finds the
        /// groups a filter needs itself.
        /// </summary>
        public RangeReportCalculateStatsHelper(FiltersGraph filtersGraph, List<FilterGroupProxy> filterGroupProxies, bool calculateForAllPlayers,
            HashSet<NicknameRoom> players, GameTypeOption gameTypeOption)
        {
            _filtersGraph = filtersGraph;
            _calculateForAllPlayers = calculateForAllPlayers;
            _players = players;
            _gameTypeOption = gameTypeOption;

            Psd.GameTypeDatas.Add(gameTypeOption.Id, new GameTypeStatData { FiltersData = new Dictionary<ushort, StatData>() });
        }

        /// <summary>
        /// The stats counted so far, under the report's game type.
        /// </summary>
        public PlayerStatisticsData Psd { get; } = new PlayerStatisticsData();

        /// <summary>
        /// Checks the stats for the range's players of the hand. Returns the results with an
        /// opportunity, or null when the hand is of another game type or none of its players is
        /// in the range. A hand that can't be read throws.
        /// </summary>
        public List<HitCaseOpp> ProcessHandHistory(HandHistoryFromDb handHistory)
        {
            var hand = Hand.FromDatabaseHh(handHistory.HhDatabaseId, handHistory.Room, handHistory.Hh);

            if (hand.GameTypeOption == null || hand.GameTypeOption.Id != _gameTypeOption.Id)
                return null;

            HandAnalyzer analyzer = null;
            List<HitCaseOpp> result = null;

            foreach (var player in hand.Players)
            {
                if (ConfigHeronames.I.IsHero(player.Nickname, hand.Room))
                    continue;

                if (!_calculateForAllPlayers && !_players.Contains(player.Nickname.ToNicknameRoom(hand.Room)))
                    continue;

                analyzer = analyzer ?? new HandAnalyzer(hand, _actionHitsStatRanges);
                result = result ?? new List<HitCaseOpp>();

                Psd.TotalHandsCount++;
                Psd.GetGameTypeDateOrCreate(_gameTypeOption.Id)
                    .IncrementHandsCount()
                    .IncrementAmountWon(player.AmountWonInHand / hand.BBAmount);

                foreach (var checkData in _filtersGraph.Check(analyzer, player))
                {
                    var fsd = Psd.GetFilterStatDataOrCreate(checkData.Filter.Id, _gameTypeOption.Id);
                    Psd.UpdateFilterStat(fsd, checkData);
                    result.Add(checkData.HitCaseOpp);
                }
            }

            return result;
        }
    }
}
