/*
 * Builds the win graph for the report from the player's hand data. Update picks the cash or
 * tournament hands that pass the active report filter and the chosen date range. It then builds
 * and loads a WinGraphReportViewModel on a worker task and publishes it through WinGraph. Each
 * call cancels the token of the call before it, so a run that finishes after a newer one started
 * drops its graph.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using ZenreVex.Common;
using ZenreVex.DataModel;

namespace ZenreVex.DataView
{
    public class GraphReportViewModel : ReportViewModel
    {
        private WinGraphReportViewModel winGraph;

        public GraphReportViewModel(ReportTypes type, bool isTourney) : base(type, isTourney)
        {
        }

        public WinGraphReportViewModel WinGraph
        {
            get => winGraph;
            set
            {
                winGraph = value;

                RaisePropertyChanged(nameof(WinGraph));
            }
        }
        
        /// <summary>
        /// Does nothing, not even changing the flags, when Psd or its ReportData is null.
        /// </summary>
        public override async void Update()
        {
            if (Psd?.ReportData != null)
            {
                IsUpdated = false;
                IsUpdating = true;

                // Cancelling the previous source makes an earlier Update still awaiting its task
                // see IsCancellationRequested and return. That leaves WinGraph and the flags to
                // the newest call.
                CancellationTokenSource?.Cancel();
                CancellationTokenSource = new CancellationTokenSource();
                CancellationToken token = CancellationTokenSource.Token;

                
                ReportFilter reportFilter = FilterState.ActiveFilter;
                // With no filter, or one that hits all hands, filterHelper stays null. The
                // short-circuit in the Where lambda then never calls ProcessReportHandData on it.
                bool isFilterHitsAllHands = reportFilter == null || (IsTourney ? reportFilter.HitsAllHands() : reportFilter.ReportHandDataFilter.HitsAllHands());
                ReportFilterHelper filterHelper = isFilterHitsAllHands ? null : new ReportFilterHelper(reportFilter, IsTourney, Psd);
                
                ReportDateRange dateRange = DateRangeDialog.GetModel();
                
                WinGraphReportViewModel graph = await Task<WinGraphReportViewModel>.Factory.StartNew(() =>
                {
                    List<ReportHandData> handDatas;
                    PlayerStatisticsData data = Psd;
                    // Locking Psd while the list is read keeps the read from overlapping any other
                    // code that locks the same object. The loading of the graph happens outside
                    // the lock.
                    lock (data)
                    {
                        handDatas = (IsTourney ? Psd.ReportData.TourneysDatas : Psd.ReportData.CashDatas).Where(
                            x => (isFilterHitsAllHands || filterHelper.ProcessReportHandData(x)) && dateRange.Hits(x.Date)).ToList();
                    }

                    WinGraphReportViewModel winGraphReportViewModel = new WinGraphReportViewModel(handDatas, IsTourney);
                    winGraphReportViewModel.Load();
                    return winGraphReportViewModel;
                });

                // Checked on the calling context after the await. A newer Update may have
                // cancelled this token while the task ran.
                if (token.IsCancellationRequested)
                {
                    return;
                }

                WinGraph = graph;

                IsUpdating = false;
                IsUpdated = true;
            }
        }
    }
}
