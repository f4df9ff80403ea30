/*
 * Holds one win graph for a list of hands, together with its summary and options, and rebuilds the
 * graph when the options change. Load passes the current options and the hands to the static
 * GetGraph and publishes Graph, SummaryDetails and IsLoading with change notifications. Option
 * edits go through OnOptionsChanged, which saves them and then either passes the reload to a
 * ReloadRequested handler or loads again itself.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Threading.Tasks;
using Common;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.DataModel;
using ZenreVex.Properties;

namespace ZenreVex.DataView
{
    public class WinGraphReportViewModel : ObservableObject, IRequireLoad
    {
        private readonly List<ReportHandData> graphPointDatas;
        private readonly bool isTourneysGraph;
        private object summaryDetails;
        private bool isLoading;
        private bool isSummaryVisible;
        private WinGraphViewModel graph;

        /// <summary>
        /// When a handler is attached, option changes call it instead of reloading this instance
        /// directly.
        /// </summary>
        public event Action ReloadRequested;

        public WinGraphReportViewModel(List<ReportHandData> graphPointDatas, bool isTourneysGraph)
        {
            // Starting in the loading state makes OnOptionsChanged ignore option changes until the
            // first Load completes.
            IsLoading = true;
            IsSummaryVisible = true;

            if (graphPointDatas == null)
            {
                throw new ArgumentNullException("graphPointDatas");
            }

            this.graphPointDatas = graphPointDatas;
            this.isTourneysGraph = isTourneysGraph;

            // Saved options are read separately for cash and tournament graphs, so each kind keeps
            // its own settings.
            WinGraphOptions = new WinGraphOptionsViewModel(
                ConfigWinGraphOptions.I.GetOptions(isTourneysGraph), isTourneysGraph);

            WinGraphOptions.PropertyChanged += OnOptionsChanged;
        }

        public object SummaryDetails
        {
            get { return summaryDetails; }
            set
            {
                summaryDetails = value;
                RaisePropertyChanged(nameof(SummaryDetails));
            }
        }

        public bool IsLoading
        {
            get { return isLoading; }
            set
            {
                isLoading = value;
                RaisePropertyChanged(nameof(IsLoading));
            }
        }

        public bool IsSummaryVisible
        {
            get { return isSummaryVisible; }
            set { isSummaryVisible = value; }
        }

        public WinGraphOptionsViewModel WinGraphOptions { get; set; }

        public WinGraphViewModel Graph
        {
            get { return graph; }
            set
            {
                graph = value;
                RaisePropertyChanged(nameof(Graph));
            }
        }

        private async void OnOptionsChanged(object sender, PropertyChangedEventArgs e)
        {
            // The IsLoading check stops a second change from starting another save and reload
            // while one is running; changes made during that time are not replayed.
            if (!IsLoading)
            {
                IsLoading = true;

                await Task.Run(() =>
                {
                    WinGraphOptions options = WinGraphOptions.GetModel();

                    // Options are saved only when at least one graph is shown; otherwise the graph
                    // is still reloaded, but the stored options stay unchanged.
                    if (options.IsAnyGraphShown())
                    {
                        ConfigWinGraphOptions.I.SetOptions(options, isTourneysGraph).Save();
                    }
                });

                if (ReloadRequested != null)
                {
                    ReloadRequested();
                }
                else
                {
                    await LoadAsync();
                }

                IsLoading = false;
            }
        }

        public static WinGraphViewModel GetGraph(WinGraphOptions winGraphOptions,
            List<ReportHandData> graphPointDatas, out WinGraphSummary summary)
        {
            WinGraphViewData winGraphViewData = WinGraphHelper.GetWinGraphViewData(
                graphPointDatas, winGraphOptions, out summary, 1000);

            // For big blinds or chips the amount range is used as computed; for any other unit it
            // is divided by 100, so a range of 0 to 5000 becomes 0 to 50.
            Common.Range amountRange = (winGraphOptions.AmountUnits == AmountUnits.BigBlind ||
                winGraphOptions.AmountUnits == AmountUnits.Chip) ?
                winGraphViewData.AmountRange : winGraphViewData.AmountRange.Divide(100);

            // The horizontal axis runs from 0 to the hand count returned by the helper.
            return new WinGraphViewModel(
                winGraphViewData.WinGraphPoints, winGraphViewData.VerticalGridLines,
                winGraphViewData.HorizontalGridLines, Properties.Poker.Hand,
                winGraphOptions.AmountUnits.ToAbbreviation(),
                new Common.Range(0, winGraphViewData.HandsCount), amountRange, winGraphOptions);
        }

        public async Task LoadAsync()
        {
            // StartNew queues Load to the current task scheduler, normally the thread pool, so the
            // change notifications it raises usually come from that thread rather than the
            // caller's.
            await Task.Factory.StartNew(Load);
        }

        public void Load()
        {
            IsLoading = true;

            WinGraphSummary winGraphSummary;
            Graph = GetGraph(WinGraphOptions.GetModel(), graphPointDatas, out winGraphSummary);
            SummaryDetails = winGraphSummary;

            IsLoading = false;
        }

        public void Reload()
        {
            // Unlike LoadAsync, Reload runs on the caller's thread and blocks it until the graph
            // is rebuilt.
            Load();
        }
    }
}
