/*
 * Decides, hand by hand, whether a report row passes a ReportFilter. The constructor works out
 * once which checks are active. ProcessReportHandData then keeps a running session clock across
 * calls. For single-session reports it applies the rebuy and tournament checks. It finishes with
 * ReportHandDataFilter.Hits and the session-length range, which Hits itself does not read.
 */
using System;
using Common;
using ZenreVex.Common;
using ZenreVex.Database;
using ZenreVex.DataModel;
using ZenreVex.Poker;

namespace ZenreVex.DataView
{
    public class ReportFilterHelper
    {
        private readonly bool isSingleSession;
        private readonly PlayerStatisticsData playerStatisticsData;
        private ReportFilter reportFilter;
        private bool IsSRL;
        private bool skipZoomCapCheck;
        private bool skipRebuysCheck;
        /// <summary>
        /// Looked up once in the constructor and used only for the tournament check.
        /// </summary>
        private TournamentInfoRepository tournamentInfoRepository;
        /// <summary>
        /// Running session clock: currentSessionLength sums the gaps between consecutive processed
        /// hands, and previousDate holds the last hand's date, default(DateTime) until the first
        /// call.
        /// </summary>
        private TimeSpan currentSessionLength;
        private DateTime previousDate;

        public ReportFilter ReportFilter
        {
            get => reportFilter;
            set => reportFilter = value;
        }

        /// <summary>
        /// Expects hands in ascending date order, because each call adds the gap since the previous
        /// call's hand. The clock is advanced before any rejection, so rejected hands still extend
        /// or reset the session.
        /// </summary>
        public bool ProcessReportHandData(ReportHandData data)
        {
            //session length
            if (!IsSRL)
            {
                // A gap larger than SessionsHelper.MaxInactiveIntervalInSession restarts the
                // session at zero. On the first call previousDate is default(DateTime), so the gap
                // is huge and the clock starts at zero.
                if (data.Date - previousDate > SessionsHelper.MaxInactiveIntervalInSession)
                    currentSessionLength = default(TimeSpan);
                else
                    currentSessionLength += data.Date - previousDate;

                previousDate = data.Date;
            }

            if (isSingleSession)
            {
                if (!skipRebuysCheck)
                {
                    // A tournament without a summary counts as zero rebuys, so it is rejected
                    // whenever RebuysRange excludes 0.
                    var playerSummary = playerStatisticsData.TournamentSummaries.GetSummary(data.TournamentId);
                    if (!ReportFilter.RebuysRange.Contains(playerSummary?.RebuysCount ?? 0, 0.00001))
                        return false;
                }

                if (!skipZoomCapCheck)
                {
                    // A tournament missing from the repository is rejected rather than let
                    // through.
                    var tournament = tournamentInfoRepository.Get(data.TournamentId);
                    if (tournament == null || !ReportFilter.TournamentInfoFilter.Hits(tournament))
                        return false;
                }
            }

            if (!ReportFilter.ReportHandDataFilter.Hits(data))
                return false;

            // With IsSRL set the clock is never advanced and the range is ignored. Otherwise the
            // accumulated minutes must fall in range, e.g. 95 minutes of play with no long gap
            // passes a 60–120 range.
            return IsSRL ||
                   ReportFilter.ReportHandDataFilter.CurrentSessionLengthMinutes.Contains(
                       this.currentSessionLength.TotalMinutes, 0.00001);
        }

        public ReportFilterHelper(ReportFilter filter, bool isSingleSession, PlayerStatisticsData playerStatisticsData)
        {
            this.isSingleSession = isSingleSession;
            this.playerStatisticsData = playerStatisticsData;

            this.ReportFilter = filter;

            // Checks that cannot reject anything are skipped, and the session clock is only kept
            // when the session-length range narrows something.
            skipRebuysCheck = filter.IsRebuysRangeDefault;
            skipZoomCapCheck = filter.TournamentInfoFilter.HitsAllHands();
            IsSRL = filter.ReportHandDataFilter.CurrentSessionLengthMinutes.Overlaps(Range.Infinite, 0.00001);
            tournamentInfoRepository = Workflow.Get<TournamentInfoRepository>();
        }
    }
}
