using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ZenreVex.Common;
using ZenreVex.Database;
using ZenreVex.DataModel;
using ZenreVex.Model;
using ZenreVex.Poker;

namespace ZenreVex.RangeResearch
{
    /// <summary>
    /// Builds a range report: finds the players in the report's range, then either adds up their
    /// stored statistics for the report's game type or, for a report with its own stats (custom
    /// filter or popup), counts those stats over every stored hand for them. Progress goes to the
    /// observer. A cancel ends the running step and the build keeps what was done so far.
    /// </summary>
    public class RangeReportBuilder
    {
        private readonly IRangeReportBuildObserver _observer;

        public RangeReportBuilder(IRangeReportBuildObserver observer)
        {
            _observer = observer;
        }

        /// <summary>
        /// BuildReport off the calling thread.
        /// </summary>
        public Task<RangeReportData> BuildReportAsync(RangeReport report, CancellationToken cancellationToken)
        {
            return Task.Run(() => BuildReport(report, cancellationToken));
        }

        public RangeReportData BuildReport(RangeReport report, CancellationToken cancellationToken)
        {
            LogSessions.RangeResearch.EnterMethod("RangeReportBuilder.BuildReport");

            var gameTypeOption = ConfigGameTypes.I.GetGameTypeOrThrow(report.GameTypeOptionId);
            var data = new RangeReportData { GameTypeOptionId = gameTypeOption.Id };

            // Own stats of a report that narrows no player are counted for every player, so
            // there is nobody to find.
            var calculateForAllPlayers = report.HasStatsToCalculate && report.HitsAllPlayers();

            _observer.OnFindingPlayersStarted();
            if (!calculateForAllPlayers)
            {
                foreach (var player in RangeReportBuildHelper.FindPlayers(report, cancellationToken, _observer))
                {
                    data.Players.Add(player);

                    if (cancellationToken.IsCancellationRequested)
                        break;
                }
            }
            _observer.OnFindingPlayersCompleted();

            if (report.HasStatsToCalculate)
            {
                data.Stats = RangeReportBuildHelper.CalculateStats(report.StatsToCalculate.ToList(), calculateForAllPlayers,
                    new HashSet<NicknameRoom>(data.Players), _observer, gameTypeOption, cancellationToken);
            }
            else
            {
                data.Stats = LoadStats(data.Players, gameTypeOption, cancellationToken);
            }

            LogSessions.RangeResearch.LeaveMethod("RangeReportBuilder.BuildReport");

            return data;
        }

        /// <summary>
        /// The players' stored statistics for the game type, added up.
        /// </summary>
        private GameTypeStatData LoadStats(List<NicknameRoom> players, GameTypeOption gameTypeOption, CancellationToken cancellationToken)
        {
            _observer.OnLoadingDataStarted();

            var stats = new GameTypeStatData { FiltersData = new Dictionary<ushort, StatData>() };
            var psdProvider = new PsdFromDatabaseProvider { IgnoreReportData = true };

            foreach (var player in players)
            {
                if (cancellationToken.IsCancellationRequested)
                    break;

                var gameTypeData = psdProvider.GetPsd(player)?.GetGameTypeData(gameTypeOption.Id);
                if (gameTypeData != null)
                    stats.AddData(gameTypeData);

                _observer.OnPlayersDataLoaded();
            }

            _observer.OnLoadingDataCompleted();

            return stats;
        }
    }
}
