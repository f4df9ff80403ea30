/*
 * Rebuilds a tournament winnings graph in the background. Update reads the active filter and date
 * range first. A worker task then selects tournament summaries and hand data under a lock on the
 * shared data, and builds and loads the graph. The result is published through Graph unless a
 * newer update has superseded it. The graph's amount units decide whether the hand-data filter is
 * shown.
 */
using ZenreVex.DataModel;
using Common;
using ZenreVex.Config;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Threading;
using System.Runtime.CompilerServices;
using System;
using System.Collections.Concurrent;
using ZenreVex.Database;
using ZenreVex.Poker;

namespace ZenreVex.DataView
{
	public class TournamentsGraphReportViewModel : ReportViewModel
	{
		private readonly Currencies m_Currencies;
		private TournamentsWinGraphViewModel graph;
		private TournamentInfoRepository tournamentInfoRepository;

		public TournamentsGraphReportViewModel(ReportTypes type, bool isTourney) : base(type, isTourney)
		{
			tournamentInfoRepository = Workflow.Get<TournamentInfoRepository>();
			m_Currencies = ConfigCurrencies.I.MainCurrency;
		}

		public TournamentsWinGraphViewModel Graph
		{
			get { return graph; }
			set
			{
				graph = value;

				RaisePropertyChanged("Graph");
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override async void Update()
		{
			if (Psd?.TournamentSummaries != null)
			{
				IsUpdated = false;
				IsUpdating = true;

				// Cancelling the previous source only marks an in-flight update as stale. Its task
				// keeps running, and its result is discarded at the token check below.
				CancellationTokenSource?.Cancel();
				CancellationTokenSource = new CancellationTokenSource();
				CancellationToken token = CancellationTokenSource.Token;

				ReportFilter filter = FilterState.ActiveFilter;
				// A null filter counts as hitting everything, so no per-tournament filtering runs.
				bool isFilterHitsAllHands = filter?.HitsAllTournaments() ?? true;
				ReportDateRange dateRange = DateRangeDialog.GetModel();
				bool isAllTime = dateRange.AllTime;

                TournamentsWinGraphViewModel newGraph = await Task<TournamentsWinGraphViewModel>
					.Factory
					.StartNew(() =>
					{
						List<PlayerTournamentSummary> summaries;
						List<ReportHandData> allTournamentHandDatas;
						object upDt = Psd;

						// Locking Psd serialises these reads against other code locking the same
						// object.
						lock (upDt)
						{
							// The unfiltered cases keep the sorted list, narrowed to summaries
							// whose start-to-end span overlaps the range unless all time is
							// chosen. Otherwise each summary must also pass the filter together
							// with its tournament info.
							summaries = isFilterHitsAllHands ?
								isAllTime ?
									Psd.TournamentSummaries.GetAllSummariesSorted() :
									Psd.TournamentSummaries.GetAllSummariesSorted().Where(x => dateRange.Intersects(x.DateStart, x.DateEnd)).ToList() :
								Psd.TournamentSummaries.GetAllSummariesSorted().Where(x => (isAllTime || dateRange.Intersects(x.DateStart, x.DateEnd)) && filter.HitsTournament(x, tournamentInfoRepository.Get(x.TournamentId))).ToList();


							// Hands follow the same pattern using each hand's single Date. The
							// list is null if ReportData or TourneysDatas is null.
							allTournamentHandDatas = filter?.HitsAllHands() ?? true
								? isAllTime
									? Psd.ReportData?.TourneysDatas?.ToList()
									: Psd.ReportData?.TourneysDatas?.Where(x => dateRange.Hits(x.Date)).ToList()
								: Psd.ReportData?.TourneysDatas?.Where(x => (isAllTime || dateRange.Hits(x.Date)) && filter.ReportHandDataFilter.Hits(x)).ToList();
						}

						TournamentsWinGraphViewModel graphViewModel = new TournamentsWinGraphViewModel(summaries, allTournamentHandDatas, m_Currencies, null);
						graphViewModel.Load();

						return graphViewModel;
					});

				// Drops this result when another Update has started meanwhile, so older work never
				// overwrites a newer graph.
				if (token.IsCancellationRequested)
				{
					return;
				}

				Graph = newGraph;
					
				FilterState.ReportFilter.IsReportHandDataFilterVisibble = Graph.Options.AmountUnits == AmountUnits.BigBlind || Graph.Options.AmountUnits == AmountUnits.Chip;

				// Reapplies the same visibility rule whenever this graph's options change.
				Graph.Options.GraphOptionsChanged += () => { FilterState.ReportFilter.IsReportHandDataFilterVisibble = Graph.Options.AmountUnits == AmountUnits.BigBlind || Graph.Options.AmountUnits == AmountUnits.Chip; };

				IsUpdating = false;
				IsUpdated = true;
			}
		}
	}
}
