/*
 * Holds the cash and tournament report lists for the reports window and keeps one report from the
 * active tab as SelectedReport. When a player or alias is chosen in the player dialog, the choice
 * is saved to ConfigReports and the players are resolved into one search parameter. Every report
 * is then marked stale, and only the selected report updates; the others update when they are
 * selected. Changing tab or report cancels the previous report's unfinished update before the new
 * one starts. Auto-imported hands that involve a chosen player set IsRefreshRequired, which
 * enables RefreshCommand to reload the same players.
 */
using Common;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.Database;
using ZenreVex.DataModel;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;
using ZenreVex.Properties;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using System.Windows.Threading;
using ZenreVex.Model;
using ZenreVex.Import;

namespace ZenreVex.DataView
{
    public class ReportsWindowViewModel : ObservableObject, IPlayerDialogObserver
    {
        private readonly TournamentInfoRepository _tournamentInfoRepository;
        private readonly PlayersRepository _playersRepository = PlayersRepository.Instance;

        public ReportsWindowViewModel()
        {
            // Resolved from Workflow so that OnSelectedPlayersChanged can wait for tournament info
            // to finish loading before it builds the search parameter.
            _tournamentInfoRepository = Workflow.Get<TournamentInfoRepository>();

            // Must be created before the report lists: the ObservableCollection constructors
            // enumerate CreateReports at once, and that reads PlayerDialog as each report's
            // players provider.
            PlayerDialog = new PlayerDialogViewModel(this);

            CashReports = new ObservableCollection<ReportViewModel>(CreateReports(false));
            TournamentReports = new ObservableCollection<ReportViewModel>(CreateReports(true));

            // The last chosen tab is restored without loading anything: no player is chosen yet.
            _isCashReportsSelected = ConfigReports.I.IsCashReportsSelected;
            // CreateReports yields reports for both tabs, so First() has an element in each list.
            _selectedCashReport = CashReports.First();
            _selectedTournamentReport = TournamentReports.First();
            // Writing the fields instead of the properties skips UpdateReport and the config save
            // that the setters would trigger.
            _selectedReport = _isCashReportsSelected ? _selectedCashReport : _selectedTournamentReport;

            // CanExecute just reads IsRefreshRequired. The command counts as enabled only after a
            // matching hand was imported, and only until UpdateReportsPlayers clears the flag.
            RefreshCommand = new RelayCommand<object>(RefreshCommandInternal, x => IsRefreshRequiredPredicate());

            // Each auto-imported hand is checked against the chosen players in OnHandChanged.
            Workflow.EventAggregator.GetEvent<HandAutoImported>().Subscribe(OnHandChanged);
        }

        /// <summary>
        /// The reports of one tab, in the order they are listed.
        /// </summary>
        private IEnumerable<ReportViewModel> CreateReports(bool isTourney)
        {
            // The same dialog instance is handed to every report, so all of them read the same
            // player selection.
            var players = (IPlayersProvider)PlayerDialog;

            if (!isTourney)
            {
                // In the cash list, each winnings report gets its policy as the second argument
                // and null as the third. The tournament list mostly uses the third argument
                // instead.
                yield return new WinningsReportViewModel(ReportTypes.Results, new ResultsReportPolicy(), null, false, players, null, new ResultsReportSorter());
                yield return new GraphReportViewModel(ReportTypes.Graphs, false);
                yield return new WinningsReportViewModel(ReportTypes.Positions, new PositionsReportPolicy(), null, false, players, null, new PositionsReportSorter());
                yield return new WinningsReportViewModel(ReportTypes.PositionsFullRing, new PositionsFullRingReportPolicy(), null, false, players, null, new PositionsReportSorter());
                // Each tab builds its stack size policy from its own set of ranges:
                // CashReportStacksizes here and TourneysReportStacksizes in the tournament list.
                yield return new WinningsReportViewModel(ReportTypes.StackSizes, new Reports.Policies.StackSizesReportPolicy(Reports.Policies.StackSizesReportPolicy.CashReportStacksizes), null, false, players, new StacksizeReportRowTitleConverter(), new StacksizeReportSorter());
                yield return new WinningsReportViewModel(ReportTypes.BbAmount, new BbAmountReportPolicy(), null, false, players, null, null);
                yield return new WinningsReportViewModel(ReportTypes.Rooms, new RoomsReportPolicy(), null, false, players, null, null);
                yield return new WinningsReportViewModel(ReportTypes.FishCount, new FishCountReportPolicy(), null, false, players, null, new FishCountReportSorter());
                yield return new MultiTableReportViewModel(false, players);
            }
            else
            {
                yield return new WinningsReportViewModel(ReportTypes.TournamentsResults, null, new TournamentTypeReportGroupPolicy(), true, players, null, new TournamentTypeSorter());
                yield return new TournamentsGraphReportViewModel(ReportTypes.Graphs, true);
                yield return new WinningsReportViewModel(ReportTypes.LastTournaments, null, null, true, players, null, null);
                yield return new WinningsReportViewModel(ReportTypes.BuyIns, null, new BuyInGroupPolicy(), true, players, new BuyinsReportRowTitleConverter(), new BuyinReportSorter());
                yield return new WinningsReportViewModel(ReportTypes.Rooms, null, new RoomsTournamentsReportGroupPolicy(), true, players, null, null);
                yield return new WinningsReportViewModel(ReportTypes.Positions, new PositionsReportPolicy(), null, true, players, null, new PositionsReportSorter());
                yield return new WinningsReportViewModel(ReportTypes.StackSizes, new Reports.Policies.StackSizesReportPolicy(Reports.Policies.StackSizesReportPolicy.TourneysReportStacksizes), null, true, players, new StacksizeReportRowTitleConverter(), new StacksizeReportSorter());
                yield return new MultiTableReportViewModel(true, players);
            }
        }

        public PlayerDialogViewModel PlayerDialog { get; set; }

        /// <summary>
        /// Switches to the cash or tournament list and selects its Graphs report (loaded once a
        /// player is chosen).
        /// </summary>
        public void SelectGraphs(bool isTourney)
        {
            // Switching the tab first makes that tab's current report the SelectedReport, which
            // may start it updating. Assigning Graphs afterwards goes through UpdateReport, which
            // cancels that update if it has not finished.
            IsCashReportsSelected = !isTourney;

            foreach (var report in isTourney ? TournamentReports : CashReports)
            {
                if (report.Type != ReportTypes.Graphs)
                    continue;

                if (isTourney)
                    SelectedTournamentReport = report;
                else
                    SelectedCashReport = report;

                // Stops at the first Graphs report. If a list has none, the tab still switches but
                // the selection is left unchanged.
                return;
            }
        }


        /// <summary>
        /// Used to reset every report in both tabs at once after the players change.
        /// </summary>
        private IEnumerable<ReportViewModel> AllReports => CashReports.Union(TournamentReports);

        public bool IsRefreshRequired
        {
            get => _isRefreshRequired;
            set
            {
                _isRefreshRequired = value;
                RaisePropertyChanged(nameof(IsRefreshRequired));
            }
        }

        public ObservableCollection<ReportViewModel> CashReports
        {
            get => _cashReports;
            set
            {
                _cashReports = value;
                RaisePropertyChanged(nameof(CashReports));
            }
        }

        public ReportViewModel SelectedCashReport
        {
            get => _selectedCashReport;
            set
            {
                _selectedCashReport = value;
                // The selection is forwarded only while the cash tab is active. A choice made in
                // the hidden tab is kept and applied when IsCashReportsSelected switches to it.
                if (SelectedReport != value && IsCashReportsSelected)
                {
                    SelectedReport = value;
                }
                RaisePropertyChanged(nameof(SelectedCashReport));
            }
        }

        public ReportViewModel SelectedTournamentReport
        {
            get => _selectedTournamentReport;
            set
            {
                _selectedTournamentReport = value;
                if (SelectedReport != value && !IsCashReportsSelected)
                {
                    SelectedReport = value;
                }
                RaisePropertyChanged(nameof(SelectedTournamentReport));
            }
        }

        public ObservableCollection<ReportViewModel> TournamentReports
        {
            get => _tournamentReports;
            set
            {
                _tournamentReports = value;
                RaisePropertyChanged(nameof(TournamentReports));
            }
        }

        public bool IsCashReportsSelected
        {
            get => _isCashReportsSelected;
            set
            {
                // Returning early on an unchanged value avoids re-selecting the report and
                // rewriting the config.
                if (_isCashReportsSelected == value)
                {
                    return;
                }
                _isCashReportsSelected = value;
                RaisePropertyChanged(nameof(IsCashReportsSelected));
                SelectedReport = value ? SelectedCashReport : SelectedTournamentReport;

                // The config is written only when it differs from the new value; for example, it
                // already matches when the value came from it at startup.
                if (ConfigReports.I.IsCashReportsSelected != value)
                {
                    ConfigReports.I.IsCashReportsSelected = value;
                    ConfigReports.I.Save();
                }
            }
        }

        private void UpdateReportsPlayers()
        {
            // Clearing the flag first disables the refresh command even when no players provider
            // is set and nothing reloads.
            IsRefreshRequired = false;

            if (PlayerDialog.SelectedPlayersProvider == null)
            {
                return;
            }

            OnSelectedPlayersChanged(PlayerDialog.SelectedPlayersProvider.GetPlayers());
        }

        public ReportViewModel SelectedReport
        {
            get => _selectedReport;

            set
            {
                // Assigning the same instance skips UpdateReport but still raises PropertyChanged.
                if (SelectedReport != value)
                {
                    UpdateReport(_selectedReport, value);
                }
                _selectedReport = value;
                RaisePropertyChanged(nameof(SelectedReport));
            }
        }

        /// <summary>
        /// Builds a new menu view model on every read.
        /// </summary>
        public NavigationMenuViewModel NavigationMenu => new NavigationMenuViewModel(Properties.Common.Reports);

        public bool IsLoading
        {
            get => _isLoading;
            set
            {
                _isLoading = value;
                RaisePropertyChanged(nameof(IsLoading));
            }
        }

        private static void UpdateReport(ReportViewModel prevReport, ReportViewModel report)
        {
            // Only an unfinished update is cancelled. A report that finished keeps its data, so
            // switching back to it does not reload it.
            if (prevReport != null && !prevReport.IsUpdated)
            {
                prevReport.CancelUpdating();
            }

            if (report != null && !report.IsUpdated)
            {
                report.Update();
            }
        }

        public async void OnSelectedPlayersChanged(IEnumerable<NicknameRoom> players)
        {
            // IsLoading stays true until every report holds the new search parameter.
            IsLoading = true;

            if (_tournamentInfoRepository.IsLoading)
            {
                await _tournamentInfoRepository.WaitUntilLoadedAsync();
            }

            var playerSearchParameter = await AliasHelper.GetPlayersPsdAsync(players.ToList());

            // When the players have tournament data but no cash data, the view switches to the
            // tournament tab. A null parameter leaves the tab as it is and is still assigned to
            // every report.
            if (playerSearchParameter != null && !playerSearchParameter.HasCashDatas() && playerSearchParameter.HasTourneyDatas())
            {
                IsCashReportsSelected = false;
            }

            foreach (var report in AllReports)
            {
                // Marking every report stale lets UpdateReport reload each one with the new
                // parameter the next time it is selected.
                report.IsUpdated = false;
                report.Psd = playerSearchParameter;
            }

            IsLoading = false;

            // Only the visible report loads now; the rest wait until they are selected.
            SelectedReport?.Update();

        }

        public PlayerReportData PlayerReportData { get; set; }

        public void OnPlayerAliasSelected(PlayerAlias alias)
        {
            // The alias and the single player are stored as alternatives: choosing an alias clears
            // the last player, and choosing a player resets the alias id to 0.
            ConfigReports.I.LastSelectedPlayer = null;

            Config.ConfigReports.I.LastSelectedAliasId = alias.Id;

            ConfigReports.I.Save();

            OnSelectedPlayersChanged(alias.GetPlayers());
        }

        public void OnPlayerSelected(NicknameRoom player)
        {
            ConfigReports.I.LastSelectedPlayer = player;

            ConfigReports.I.LastSelectedAliasId = 0;

            ConfigReports.I.Save();

            OnSelectedPlayersChanged(player.GetPlayers());
        }

        #region PlayersChanged part
        private void OnHandChanged(Hand hand)
        {
            // The flag is set only when some chosen player sits in the hand's room and the hand
            // contains that nickname. With no provider the expression is null, and comparing it
            // with true gives false. The flag is never cleared here.
            if (PlayerDialog.SelectedPlayersProvider?.GetPlayers().Any(x => x.Room == hand.Room
                && hand.FindPlayer(x.Nickname) != null) == true)
            {
                IsRefreshRequired = true;
            }
        }

        private bool IsRefreshRequiredPredicate()
        {
            return IsRefreshRequired;
        }

        #endregion

        public ICommand RefreshCommand { get; set; }

        private void RefreshCommandInternal(object obj)
        {
            // The reload runs through DispatcherHelper at Normal priority rather than being called
            // directly.
            DispatcherHelper.InvokeIfNotSTA(UpdateReportsPlayers, DispatcherPriority.Normal);
        }

        private ReportViewModel _selectedCashReport;
        private ReportViewModel _selectedTournamentReport;
        private ObservableCollection<ReportViewModel> _cashReports;
        private bool _isCashReportsSelected;
        private ReportViewModel _selectedReport;
        private bool _isLoading;
        private bool _isRefreshRequired;
        private ObservableCollection<ReportViewModel> _tournamentReports;
    }
}
