using System;
using Common;
using ZenreVex.Common;
using ZenreVex.Database;
using ZenreVex.DataModel;
using ZenreVex.Import.Helpers;
using ZenreVex.ParseAndProcess.Entities;

namespace ZenreVex.Import
{
    /// <summary>
    /// Adds a tournament summary to the statistics of its players: the prize and buy-in of each
    /// player who has statistics.
    /// </summary>
    public class TournamentSummaryBuildHelper
    {
        private readonly IPsdForTournamentSummaryProvider _psdProvider;

        public TournamentSummaryBuildHelper(IPsdForTournamentSummaryProvider psdProvider)
        {
            _psdProvider = psdProvider;
        }

        public void BuildTournamentSummary(TournamentSummaryParseData summary, bool markPsdAsChangedByAutoImport)
        {
            // The reports take the buy-in, rake and field of a tournament from its summary.
            Workflow.Get<TournamentInfoRepository>().ImportTournamentSummary(summary, out _);

            foreach (PlayerTournamentSummaryParseData playerData in summary.PlayerDatas)
            {
                if (string.IsNullOrEmpty(playerData.Nickname))
                    continue;

                PlayerStatisticsData psd = _psdProvider.GetPsd(playerData.Nickname, summary.Room, summary.TournamentId);
                if (psd == null)
                    continue;

                PlayerWinningsSummary winnings = PlayerWinningsSummary.FromTournamentSummary(playerData, summary);
                lock (psd)
                {
                    if (psd.WinnningsSummary == null)
                        psd.WinnningsSummary = winnings;
                    else
                        psd.WinnningsSummary.TournamentsWinData.Add(winnings.TournamentsWinData);

                    // The player's place and prize, which the tournament reports and graphs read.
                    if (psd.TournamentSummaries.GetSummary(summary.TournamentId) == null)
                        psd.TournamentSummaries.Summaries.Add(new PlayerTournamentSummary
                        {
                            TournamentId = summary.TournamentId,
                            DateStart = summary.StartDate ?? default(DateTime),
                            DateEnd = summary.StartDate ?? default(DateTime),
                            Place = playerData.Place,
                            Prize = playerData.Prize
                        });

                    if (markPsdAsChangedByAutoImport)
                        psd.IsChangedByAutoImport = true;
                }
            }
        }

        /// <summary>
        /// A summary that fails to build is logged and skipped.
        /// </summary>
        public void BuildTournamentSummaryOrCatch(TournamentSummaryParseData summary, bool markPsdAsChangedByAutoImport)
        {
            try
            {
                BuildTournamentSummary(summary, markPsdAsChangedByAutoImport);
            }
            catch (Exception ex)
            {
                LogSessions.Import.LogExceptionUnique("in TournamentSummaryBuildHelper.BuildTournamentSummaryOrCatch", ex);
            }
        }
    }
}
