using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using Common;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.Database;
using ZenreVex.DataModel;
using ZenreVex.Poker;

namespace ZenreVex.DataView
{
    /// <summary>
    /// Tournament results graph. In a currency it draws the running net won tournament after
    /// tournament; in chips or big blinds it draws the win graph of the tournament hands.
    /// </summary>
    public class TournamentsWinGraphViewModel : ObservableObject, IRequireLoad
    {
        private readonly List<PlayerTournamentSummary> _summaries;
        private readonly List<ReportHandData> _handDatas;
        private readonly Currencies _currency;
        private readonly TournamentInfoRepository _tournamentInfoRepository;
        private GraphViewModel _graph;
        private object _summary;
        private bool _isLoading;

        public TournamentsWinGraphViewModel(List<PlayerTournamentSummary> summaries, List<ReportHandData> handDatas,
            Currencies currency, TournamentInfoRepository tournamentInfoRepository = null)
        {
            _summaries = summaries ?? new List<PlayerTournamentSummary>();
            _handDatas = handDatas ?? new List<ReportHandData>();
            _currency = currency;
            _tournamentInfoRepository = tournamentInfoRepository ?? Workflow.Get<TournamentInfoRepository>();

            Options = new WinGraphOptionsViewModel(ConfigWinGraphOptions.I.GetOptions(true), true);
            Options.GraphOptionsChanged += OnOptionsChanged;
        }

        public WinGraphOptionsViewModel Options { get; }

        public GraphViewModel Graph
        {
            get => _graph;
            set
            {
                _graph = value;
                RaisePropertyChanged(nameof(Graph));
            }
        }

        /// <summary>
        /// TournamentWinGraphSummary in a currency, WinGraphSummary of the hands otherwise.
        /// </summary>
        public object Summary
        {
            get => _summary;
            set
            {
                _summary = value;
                RaisePropertyChanged(nameof(Summary));
            }
        }

        public bool IsLoading
        {
            get => _isLoading;
            set
            {
                _isLoading = value;
                RaisePropertyChanged(nameof(IsLoading));
            }
        }

        public Task LoadAsync()
        {
            return Task.Run(() => Load());
        }

        public void Load()
        {
            IsLoading = true;

            var options = Options.GetModel();
            if (options.AmountUnits.IsCurrency())
            {
                TournamentWinGraphSummary summary;
                Graph = GetTournamentsGraph(options.AmountUnits, out summary);
                Summary = summary;
            }
            else
            {
                WinGraphSummary summary;
                Graph = WinGraphReportViewModel.GetGraph(options, _handDatas, out summary);
                Summary = summary;
            }

            IsLoading = false;
        }

        private async void OnOptionsChanged()
        {
            var options = Options.GetModel();
            if (options.IsAnyGraphShown())
                ConfigWinGraphOptions.I.SetOptions(options, true).Save();

            if (!IsLoading)
                await LoadAsync();
        }

        /// <summary>
        /// One point per tournament in date order, starting at zero. Points tournaments and
        /// tournaments missing from the repository are left out.
        /// </summary>
        private GraphViewModel GetTournamentsGraph(AmountUnits units, out TournamentWinGraphSummary summary)
        {
            var currency = units.ToCurrencyOrCatch();
            summary = new TournamentWinGraphSummary { Currency = currency };

            var values = new List<double> { 0 };
            double netWon = 0;
            foreach (var tournament in _summaries.OrderBy(x => x.DateStart))
            {
                var info = _tournamentInfoRepository?.Get(tournament.TournamentId);
                if (info == null || info.Currency == Currencies.Points)
                    continue;

                var prize = ((double)tournament.Prize).ConvertCurrencies(info.Currency, currency);
                var buyIn = ((double)(info.BuyInWithRake ?? 0)).ConvertCurrencies(info.Currency, currency);

                if (values.Count == 1)
                    summary.DateStarts = tournament.DateStart;
                summary.DateEnds = tournament.DateEnd;
                summary.IncrementWinnings(prize, buyIn);

                netWon += prize - buyIn;
                values.Add(netWon);
            }

            var min = System.Math.Min(0, values.Min());
            var max = System.Math.Max(0, values.Max());
            if (max - min < 1e-9)
                max = min + 1;

            var count = values.Count - 1;
            var line = new GraphLineData
            {
                Brush = "#11bb73",
                GraphName = "Net won",
                Points = values.Select((x, i) => new Point(count == 0 ? 0 : i / (double)count, 1 - (x - min) / (max - min))).ToList()
            };

            return new GraphViewModel(new List<GraphLineViewModel> { new GraphLineViewModel(line) },
                WinGraphHelper.GetGridLines(0, System.Math.Max(1, count), false, 1),
                WinGraphHelper.GetGridLines(min, max, true, 1),
                Properties.Poker.Tournaments, units.ToAbbreviation(),
                new Range(0, count), new Range(min, max));
        }
    }
}
