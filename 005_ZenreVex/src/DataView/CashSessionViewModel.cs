using System;
using System.Linq;
using System.Windows.Input;
using Common;
using ZenreVex.Common;
using ZenreVex.DataView.HandList;

namespace ZenreVex.DataView
{
    /// <summary>
    /// One row of the sessions list with the session's win graph and hand tabs.
    /// </summary>
    public class CashSessionViewModel : ObservableObject
    {
        private readonly IPlayersProvider _players;
        private WinGraphReportViewModel _graph;
        private HandsTabsViewModel _hands;
        private bool _isRefreshRequired;

        public CashSessionViewModel(CashSession cashSession, IPlayersProvider players)
        {
            CashSession = cashSession;
            _players = players;
            RefreshCommand = new RelayCommand(Refresh);
            Build();
        }

        /// <summary>
        /// Raised after the session's graph and hands were rebuilt.
        /// </summary>
        public event Action<CashSessionViewModel> CashSessionChanged;

        public CashSession CashSession { get; }

        public DateTime DateStarts => CashSession.DateStarts;

        public DateTime DateEnds => CashSession.DateEnds;

        public TimeSpan Length => CashSession.Length;

        public WinningsData WinningsData => CashSession.WinningsData;

        public WinGraphReportViewModel Graph
        {
            get => _graph;
            set
            {
                _graph = value;
                RaisePropertyChanged(nameof(Graph));
            }
        }

        public HandsTabsViewModel Hands
        {
            get => _hands;
            set
            {
                _hands = value;
                RaisePropertyChanged(nameof(Hands));
            }
        }

        /// <summary>
        /// Set when hands were added to the session after it was built; Refresh clears it.
        /// </summary>
        public bool IsRefreshRequired
        {
            get => _isRefreshRequired;
            set
            {
                _isRefreshRequired = value;
                RaisePropertyChanged(nameof(IsRefreshRequired));
            }
        }

        public ICommand RefreshCommand { get; }

        private void Build()
        {
            var hands = CashSession.ReportHandDatas.ToList();
            Graph = new WinGraphReportViewModel(hands, CashSession.IsTourney);
            Hands = new HandsTabsViewModel(hands, new FirstHitePlayerProvider(_players),
                CashSession.IsTourney ? (IBigPotPolicy)new BigPotPolicyTournaments() : new BitPotPolicyByPotSize());
        }

        private async void Refresh()
        {
            IsRefreshRequired = false;
            Build();
            RaisePropertyChanged(nameof(DateEnds));
            RaisePropertyChanged(nameof(Length));
            RaisePropertyChanged(nameof(WinningsData));
            CashSessionChanged?.Invoke(this);
            await Graph.LoadAsync();
        }
    }
}
