using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Common;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.Database;
using ZenreVex.DataModel;
using ZenreVex.Poker;

namespace ZenreVex.DataView
{
    /// <summary>
    /// Tabular winnings report. Hands of the selected player are grouped into rows by the hand
    /// group policy; tournament reports group the player's tournaments by the tournament policy
    /// instead, and the last-tournaments report lists the tournaments one per row.
    /// </summary>
    public class WinningsReportViewModel : ReportViewModel
    {
        private readonly IReportGroupPolicy _reportGroupPolicy;
        private readonly ITournamentSummaryGroupPolicy _tournamentSummaryGroupPolicy;

        private ObservableCollection<WinningsReportRow> _rows;
        private ObservableCollection<TournamentWinningsRow> _tournamentRows;
        private ObservableCollection<LastTournamentsReportRow> _lastTournamentsRows;
        private WinningsData _summary;
        private WinningsReportRow _selectedRow;

        public WinningsReportViewModel(ReportTypes type, IReportGroupPolicy reportGroupPolicy,
            ITournamentSummaryGroupPolicy tournamentSummaryGroupPolicy, bool isTourney, IPlayersProvider players,
            IReportRowTitleConverter rowTitleConverter, ICustomSorter customSorter)
            : base(type, isTourney)
        {
            _reportGroupPolicy = reportGroupPolicy;
            _tournamentSummaryGroupPolicy = tournamentSummaryGroupPolicy;
            Players = players;
            RowTitleConverter = rowTitleConverter;
            CustomSorter = customSorter;
        }

        public IPlayersProvider Players { get; set; }

        /// <summary>
        /// Turns a row's group key into its first-column text; null shows the key's ToString.
        /// </summary>
        public IReportRowTitleConverter RowTitleConverter { get; }

        /// <summary>
        /// Sorter of the first column; null leaves the grid's own sort.
        /// </summary>
        public ICustomSorter CustomSorter { get; }

        public bool IsTournamentsReport => _tournamentSummaryGroupPolicy != null;

        public bool IsLastTournamentsReport => Type == ReportTypes.LastTournaments;

        public ObservableCollection<WinningsReportRow> Rows
        {
            get => _rows;
            set
            {
                _rows = value;
                RaisePropertyChanged(nameof(Rows));
            }
        }

        public ObservableCollection<TournamentWinningsRow> TournamentRows
        {
            get => _tournamentRows;
            set
            {
                _tournamentRows = value;
                RaisePropertyChanged(nameof(TournamentRows));
            }
        }

        public ObservableCollection<LastTournamentsReportRow> LastTournamentsRows
        {
            get => _lastTournamentsRows;
            set
            {
                _lastTournamentsRows = value;
                RaisePropertyChanged(nameof(LastTournamentsRows));
            }
        }

        /// <summary>
        /// Totals of every hand that went into the rows.
        /// </summary>
        public WinningsData Summary
        {
            get => _summary;
            set
            {
                _summary = value;
                RaisePropertyChanged(nameof(Summary));
            }
        }

        public WinningsReportRow SelectedRow
        {
            get => _selectedRow;
            set
            {
                _selectedRow = value;
                RaisePropertyChanged(nameof(SelectedRow));
            }
        }

        /// <summary>
        /// Starts a rebuild and returns at once; UpdateAsync is the awaitable form.
        /// </summary>
        public override async void Update()
        {
            await UpdateAsync();
        }

        /// <summary>
        /// Rebuilds the rows on a worker thread from the player's data, the report's date range
        /// and its active filter. Does nothing without player data. A rebuild cancelled through
        /// CancelUpdating leaves the previous rows in place.
        /// </summary>
        public async Task UpdateAsync()
        {
            var psd = Psd;
            if (psd?.ReportData == null)
                return;

            IsUpdated = false;
            IsUpdating = true;

            CancellationTokenSource?.Cancel();
            var cancellationTokenSource = new CancellationTokenSource();
            CancellationTokenSource = cancellationTokenSource;
            var cancellationToken = cancellationTokenSource.Token;

            ReportDateRange dateRange = DateRangeDialog?.GetModel() ?? new ReportDateRange { AllTime = true };

            if (IsLastTournamentsReport)
            {
                var rows = await Task.Run(() => GetLastTournamentsRows(psd, dateRange, cancellationToken));
                if (rows != null)
                    LastTournamentsRows = new ObservableCollection<LastTournamentsReportRow>(rows);
            }
            else if (IsTournamentsReport)
            {
                var rows = await Task.Run(() => GetTournamentRows(psd, dateRange, cancellationToken));
                if (rows != null)
                    TournamentRows = new ObservableCollection<TournamentWinningsRow>(rows);
            }
            else
            {
                WinningsData summary = null;
                var rows = await Task.Run(() =>
                {
                    lock (psd)
                    {
                        return GetRows(psd.ReportData, cancellationToken, dateRange, _reportGroupPolicy, out summary);
                    }
                });

                if (rows != null)
                {
                    Rows = new ObservableCollection<WinningsReportRow>(rows);
                    Summary = summary;
                }
            }

            // A cancelled rebuild stays not updated, so selecting the report again reloads it.
            IsUpdating = false;
            IsUpdated = !cancellationToken.IsCancellationRequested;
        }

        /// <summary>
        /// Groups the hands within the date range that pass the filter. The same hand id is
        /// counted once, and a hand whose group key is null belongs to no row. Returns null when
        /// cancelled.
        /// </summary>
        protected virtual List<WinningsReportRow> GetRows(PlayerReportData playerReportData,
            CancellationToken cancellationToken,
            ReportDateRange dateRange,
            IReportGroupPolicy reportGroupPolicy,
            out WinningsData summary)
        {
            summary = new WinningsData(IsTourney, ConfigCurrencies.I.MainCurrency);

            var usedHandIds = new HashSet<long>();
            var rowsDic = new Dictionary<object, WinningsReportRow>();

            var filter = FilterState?.ActiveFilter;
            var filterHit = filter == null || (IsTourney ? filter.HitsAllHands() : filter.ReportHandDataFilter.HitsAllHands());
            var filterHelper = filterHit ? null : new ReportFilterHelper(filter, IsTourney, Psd);

            foreach (var handData in (IsTourney ? playerReportData.TourneysDatas : playerReportData.CashDatas)
                .Where(x => dateRange.Hits(x.Date)))
            {
                if (cancellationToken.IsCancellationRequested)
                    return null;

                if (!usedHandIds.Add(handData.HandId))
                    continue;

                if (!filterHit && !filterHelper.ProcessReportHandData(handData))
                    continue;

                var group = reportGroupPolicy.GetGroup(handData);
                if (group == null)
                    continue;

                if (rowsDic.TryGetValue(group, out var row))
                {
                    row.WinningsData.Add(handData);
                    row.ReportHandDatas.Add(handData);
                }
                else
                {
                    rowsDic.Add(group, new WinningsReportRow
                    {
                        Title = group,
                        ReportHandDatas = new List<ReportHandData> { handData },
                        WinningsData = new WinningsData(handData)
                    });
                }

                summary.Add(handData);
            }

            return rowsDic.Values.ToList();
        }

        /// <summary>
        /// Player's tournaments that started within the date range and pass the tournament part of
        /// the filter, newest first. A tournament missing from the repository is left out.
        /// </summary>
        private List<Tuple<PlayerTournamentSummary, TournamentInfo>> GetTournaments(PlayerStatisticsData psd,
            ReportDateRange dateRange, CancellationToken cancellationToken)
        {
            if (psd.TournamentSummaries == null)
                return new List<Tuple<PlayerTournamentSummary, TournamentInfo>>();

            var repository = Workflow.Get<TournamentInfoRepository>();
            var filter = FilterState?.ActiveFilter;
            var hitsAll = filter == null || filter.HitsAllTournaments();

            List<PlayerTournamentSummary> summaries;
            lock (psd)
            {
                summaries = psd.TournamentSummaries.GetAllSummariesSorted().ToList();
            }

            var result = new List<Tuple<PlayerTournamentSummary, TournamentInfo>>();
            foreach (var summary in summaries)
            {
                if (cancellationToken.IsCancellationRequested)
                    return null;

                if (!dateRange.AllTime && !dateRange.Intersects(summary.DateStart, summary.DateEnd))
                    continue;

                var info = repository.Get(summary.TournamentId);
                if (info == null)
                    continue;

                if (!hitsAll && !filter.HitsTournament(summary, info))
                    continue;

                result.Add(Tuple.Create(summary, info));
            }

            result.Reverse();
            return result;
        }

        /// <summary>
        /// One row per group key of the tournament policy, with the prizes, buy-ins and places of
        /// its tournaments. Returns null when cancelled.
        /// </summary>
        protected virtual List<TournamentWinningsRow> GetTournamentRows(PlayerStatisticsData psd,
            ReportDateRange dateRange, CancellationToken cancellationToken)
        {
            var tournaments = GetTournaments(psd, dateRange, cancellationToken);
            if (tournaments == null)
                return null;

            var rowsDic = new Dictionary<object, TournamentWinningsRow>();
            foreach (var tournament in tournaments)
            {
                var summary = tournament.Item1;
                var info = tournament.Item2;

                var group = _tournamentSummaryGroupPolicy.GetGroup(summary, info);
                if (group == null)
                    continue;

                if (!rowsDic.TryGetValue(group, out var row))
                {
                    row = new TournamentWinningsRow
                    {
                        Title = group,
                        TounamentsIds = new List<long>(),
                        WinningsData = new TournamentsWinData { Currency = info.Currency },
                        PlacesData = new TournamentsPlacesData { PlaceCounts = new int[12] },
                        Currency = info.Currency
                    };
                    rowsDic.Add(group, row);
                }

                row.TounamentsIds.Add(summary.TournamentId);
                row.WinningsData.OnFinishedTournament(summary.Prize.ConvertCurrencies(info.Currency, row.Currency),
                    ((double)(info.BuyInWithRake ?? 0)).ConvertCurrencies(info.Currency, row.Currency));
                if (summary.Place > 0)
                    row.PlacesData.AddPlace(summary.Place);
            }

            return rowsDic.Values.ToList();
        }

        /// <summary>
        /// One row per tournament, newest first, with the player's net result in it. Returns null
        /// when cancelled.
        /// </summary>
        protected virtual List<LastTournamentsReportRow> GetLastTournamentsRows(PlayerStatisticsData psd,
            ReportDateRange dateRange, CancellationToken cancellationToken)
        {
            var tournaments = GetTournaments(psd, dateRange, cancellationToken);

            return tournaments?.Select(x => new LastTournamentsReportRow
            {
                Summary = x.Item1,
                TournamentInfo = x.Item2,
                Type = TournamentType.FromTournamentInfo(x.Item2),
                NetWon = x.Item1.Prize - (double)(x.Item2.BuyInWithRake ?? 0)
            }).ToList();
        }
    }
}
