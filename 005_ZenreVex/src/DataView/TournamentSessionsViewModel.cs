using System.Collections.Generic;
using System.Linq;
using Common;
using ZenreVex.Common;
using ZenreVex.DataModel;

namespace ZenreVex.DataView
{
    /// <summary>
    /// Sessions of tournament play, split from the player's tournament hands the same way as cash
    /// sessions.
    /// </summary>
    public class TournamentSessionsViewModel : SessionsViewModel<CashSessionViewModel, SessionsSummary>
    {
        public IPlayersProvider Players;

        /// <summary>
        /// Sessions whose hands fall in ReportDateRange, newest first.
        /// </summary>
        protected override IEnumerable<CashSessionViewModel> GetSessions(PlayerStatisticsData psd, out SessionsSummary summary)
        {
            lock (LockObject)
            {
                lock (psd)
                {
                    if (psd.ReportData?.TourneysDatas == null)
                    {
                        summary = null;
                        return new List<CashSessionViewModel>();
                    }

                    return SessionsHelper.GetSessions(psd.ReportData.TourneysDatas
                                .Where(a => ReportDateRange == null || ReportDateRange.Hits(a.Date)),
                            out summary)
                        .Select(x => new CashSessionViewModel(x, Players))
                        .ToList()
                        .SortBy(a => -a.DateStarts.Ticks);
                }
            }
        }

        protected override async void SelectedSessionChangedHandler(CashSessionViewModel selectedSession)
        {
            if (selectedSession?.Graph == null)
                return;

            await selectedSession.Graph.LoadAsync();
        }
    }
}
