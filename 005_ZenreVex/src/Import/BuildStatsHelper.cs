using System;
using System.Collections.Generic;
using Common;
using ZenreVex.Common;
using ZenreVex.Database;
using ZenreVex.DataModel;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace ZenreVex.Import
{
    /// <summary>
    /// Adds processed hands to the statistics of their players: the hand counts per game type,
    /// the amounts won, the report rows and the tournament data. One helper serves one thread.
    /// </summary>
    public class BuildStatsHelper
    {
        public BuildStatsHelper(PsdCache psdCache)
        {
            PsdCache = psdCache;
        }

        public PsdCache PsdCache { get; }

        /// <summary>
        /// Hands this helper was given, including those that failed.
        /// </summary>
        public int HandsBuiltCount { get; set; }

        /// <summary>
        /// The largest database id of the hands built.
        /// </summary>
        public int MaxImportedHandId { get; private set; }

        /// <summary>
        /// A new, empty statistics record of the player.
        /// </summary>
        public static PlayerStatisticsData CreatePsd(NicknameRoom player)
        {
            return new PlayerStatisticsData
            {
                Player = player,
                GameTypeDatas = new Dictionary<int, GameTypeStatData>(),
                HerosGameTypeDatas = new Dictionary<HerosGameTypeDataKey, GameTypeStatData>(),
                WinnningsSummary = new PlayerWinningsSummary(),
                TournamentSummaries = new PlayerTournamentSummaries()
            };
        }

        /// <summary>
        /// Adds the hand to every player's statistics. The hand is processed first when it is
        /// not yet. markChangedByAutoImport flags the changed players so auto import saves them.
        /// </summary>
        public void HandleHand(Hand hand, bool isAutoImport, bool markChangedByAutoImport = false)
        {
            if (!hand.IsProcessed)
                hand.Process(Workflow.Get<IRegHelper>() ?? new RegHelper_EveryoneFish());

            if (hand.GameTypeOption == null)
                throw new HandHandlingException(hand, new InvalidOperationException("Hand has no game type"));

            try
            {
                foreach (PlayerInHand player in hand.Players)
                {
                    NicknameRoom nicknameRoom = player.Nickname.ToNicknameRoom(hand.Room);
                    PlayerStatisticsData psd = PsdCache.GetPsd(nicknameRoom);
                    if (psd == null)
                    {
                        psd = CreatePsd(nicknameRoom);
                        PsdCache.AddToCache(nicknameRoom, psd);
                    }

                    PlayerWinningsSummary winnings = PlayerWinningsSummary.FromPlayerInHand(player, hand);
                    ReportHandData reportHandData = ReportHandData.FromHand(hand, player, hand.IdInDatabase, PlayersBaseStatsRepository.Instance);

                    lock (psd)
                    {
                        psd.TotalHandsCount++;
                        psd.GetGameTypeDateOrCreate(hand.GameTypeOption.Id)
                            .IncrementHandsCount()
                            .IncrementAmountWon(player.AmountWonInHand / hand.BBAmount);

                        if (psd.WinnningsSummary == null)
                        {
                            psd.WinnningsSummary = winnings;
                        }
                        else
                        {
                            psd.WinnningsSummary.CashWinData.Add(winnings.CashWinData);
                            psd.WinnningsSummary.TournamentsWinData.Add(winnings.TournamentsWinData);
                        }

                        psd.Add(reportHandData);

                        if (markChangedByAutoImport)
                            psd.IsChangedByAutoImport = true;
                    }
                }

                // The filters of the game type's HUD and popup profiles, checked for every player.
                var filtersGraph = Workflow.Get<PreparedFiltersRepository>()?.GetFiltersGraphToImport(hand.GameType);
                if (filtersGraph != null)
                {
                    var handAnalyzer = new HandAnalyzer(hand, new ActionHitsRanges());
                    filtersGraph.BuildStats(handAnalyzer, player => PsdCache.GetPsd(player.Nickname.ToNicknameRoom(hand.Room)));
                }

                if (hand.IsTourney)
                    Workflow.Get<TournamentInfoRepository>().ImportHand(hand);
            }
            catch (Exception ex) when (!(ex is HandHandlingException))
            {
                throw new HandHandlingException(hand, ex);
            }

            if (hand.IdInDatabase > MaxImportedHandId)
                MaxImportedHandId = hand.IdInDatabase;
        }

        /// <summary>
        /// Writes the statistics changed by auto import.
        /// </summary>
        public void SaveProgress()
        {
            PsdCache.FlushChangedByAutoImport();
        }
    }
}
