/*
 * Builds and keeps up to date the players list and the search-result list. Each entry is a player
 * alias, with its nicknames' hands and base stats summed, or a single player from the repository.
 * UpdateAllPlayers rebuilds the list on a background task, one run at a time under a one-slot
 * semaphore. It filters with the cash or tournament filter of the current mode and can sort by
 * hands count, then swaps in a new collection and view. Repository, import and alias events either
 * trigger a rebuild or only raise IsRefreshRequired. The chosen mode, filters and expanded state
 * are saved in ConfigPlayersList.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;
using Common;
using ZenreVex.Common;
using ZenreVex.Common.SearchDialog;
using ZenreVex.DataModel;
using ZenreVex.DataView;
using ZenreVex.Import;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;
using ZenreVex.ParseAndProcess.Entities;
using ZenreVex.Poker;
using Gurock.SmartInspect;

namespace ZenreVex.Database
{
	/// <summary>
	/// The SearchBoxViewModel it creates gets this object as its observer, so the search callbacks
	/// below land here.
	/// </summary>
	public class PlayersListViewModel : ObservableObject, ISearchBoxObserver
	{
		/// <summary>
		/// A new source is made for every rebuild. ClearPlayersList cancels the current one, which
		/// stops the background loop and makes the rebuild throw its result away.
		/// </summary>
		private CancellationTokenSource _playersUpdatingCancellationTokenSource;
		private PlayersRepository _playersRepository;
		private PlayersBaseStatsRepository _baseStatsRepository;
		private PlayerNotesProvider _playerNotesProvider;
		public static int MaxPlayersToShow = 200;
		/// <summary>
		/// Set only while ClearPlayersList runs. UpdateAllPlayers checks it before the wait, after
		/// the wait and after the background task, and skips its work or drops its result while it
		/// is set. The filter-change handlers also skip their rebuild while it is set.
		/// </summary>
		public bool _isProcessingStatiscsCleared;
		private Repository<PlayerAlias> _repoPlayerAlias;
		private ObservableCollection<PlayerInListViewModel> _filteredPlayers;
		private ListCollectionView _filteredPlayersView;
		private ObservableCollection<PlayerInListViewModel> _foundPlayers;
		private ListCollectionView _foundPlayersView;
		private SearchBoxViewModel _searchBox;
		private int _playersCount;
		private bool _hasPlayers;
		private bool _isSearching;
		private bool _isUpdatingPlayers;
		private bool _isRefreshRequired;
		private PlayersCashFilterViewModel _cashFilter;
		private PlayersTournamentsFilterViewModel _tournamentsFilter;
		private bool _isInCashMode;
		private string _sortingColumnId;
		private bool _isExpanded;
		/// <summary>
		/// UpdateAllPlayers turns this off before it replaces the view and back on afterwards, and
		/// only for sorted rebuilds.
		/// </summary>
		private bool _toSortInUIThread;
		private ICommand _openPlayersPopupCommand;
		private ICommand _refreshCommand;
		/// <summary>
		/// Lets only one UpdateAllPlayers run at a time. A second call waits asynchronously until
		/// the first releases it.
		/// </summary>
		private SemaphoreSlim _updatePlayersSemaphore;

		public PlayersListViewModel()
		{
			_playersRepository = Workflow.Get<PlayersRepository>();
			_baseStatsRepository = Workflow.Get<PlayersBaseStatsRepository>();
			_playerNotesProvider = Workflow.Get<PlayerNotesProvider>();
			_repoPlayerAlias = Workflow.Get<Repository<PlayerAlias>>();
			// The semaphore starts with one free slot and allows at most one.
			_updatePlayersSemaphore = new SemaphoreSlim(1, 1);

			SearchBox = new SearchBoxViewModel(this);
			// Both filters start from the saved config filters. Their FilterRequested events go
			// through the dispatcher to the handlers that save the filter and rebuild the list.
			CashFilter = new PlayersCashFilterViewModel(ConfigPlayersList.I.PlayersCashFilter);
			CashFilter.FilterRequested += OnCashFilterRequested;
			TournamentsFiter = new PlayersTournamentsFilterViewModel(ConfigPlayersList.I.PlayersTournamentsFilter);
			TournamentsFiter.FilterRequested += OnTournamentsFilterRequested;
			_isExpanded = ConfigPlayersList.I.IsExpanded;
			RefreshCommand = new RelayCommand(RefreshExecute);

			_playersRepository.PlayerUpdated += OnPlayerUpdated;
			Workflow.EventAggregator.GetEvent<PlayersrRepositoryReloaded>().Subscribe(OnPlayersLoaded);
			Workflow.EventAggregator.GetEvent<PlayerBaseStatsLoaded>().Subscribe(OnBaseStatsLoaded);
			Workflow.EventAggregator.GetEvent<StatisticsCleared>().Subscribe(OnStatisticsCleared);
			Workflow.EventAggregator.GetEvent<InitialAutoImportIterationCompleted>().Subscribe(OnHandsImported);
			Workflow.EventAggregator.GetEvent<HandAutoImported>().Subscribe(OnHandProcessed);
			Workflow.EventAggregator.GetEvent<TournamentSummaryAutoImported>().Subscribe(OnTournamentSummaryProcessed);
			Workflow.EventAggregator.GetEvent<MultiEntityCreated<PlayerAlias>>().Subscribe(OnAliasAdded);
			Workflow.EventAggregator.GetEvent<MultiEntitySaved<PlayerAlias>>().Subscribe(OnAliasUpdated);
			Workflow.EventAggregator.GetEvent<MultiEntityDeleted<PlayerAlias>>().Subscribe(OnAliasRemoved);

			// The repository may have finished loading before this list was created.
			if (_playersRepository.IsLoaded)
			{
				OnPlayersLoaded(null);
			}
		}

		/// <summary>
		/// The setter raises no change notification. The UI sees new data only when
		/// FilteredPlayersView is replaced afterwards.
		/// </summary>
		public ObservableCollection<PlayerInListViewModel> FilteredPlayers
		{
			get { return _filteredPlayers; }
			set { _filteredPlayers = value; }
		}

		public ListCollectionView FilteredPlayersView
		{
			get { return _filteredPlayersView; }
			set
			{
				_filteredPlayersView = value;
				RaisePropertyChanged("FilteredPlayersView");
			}
		}

		public ObservableCollection<PlayerInListViewModel> FoundPlayers
		{
			get { return _foundPlayers; }
			set { _foundPlayers = value; }
		}

		public ListCollectionView FoundPlayersView
		{
			get { return _foundPlayersView; }
			set
			{
				_foundPlayersView = value;
				RaisePropertyChanged("FoundPlayersView");
			}
		}

		public SearchBoxViewModel SearchBox
		{
			get { return _searchBox; }
			set
			{
				_searchBox = value;
				RaisePropertyChanged("SearchBox");
			}
		}

		/// <summary>
		/// Also keeps HasPlayers in step, so setting 0 makes HasPlayers false.
		/// </summary>
		public int PlayersCount
		{
			get { return _playersCount; }
			set
			{
				_playersCount = value;
				HasPlayers = PlayersCount > 0;
				RaisePropertyChanged("PlayersCount");
			}
		}

		public bool HasPlayers
		{
			get { return _hasPlayers; }
			set
			{
				_hasPlayers = value;
				RaisePropertyChanged("HasPlayers");
			}
		}

		public bool IsSearching
		{
			get { return _isSearching; }
			set
			{
				_isSearching = value;
				RaisePropertyChanged("IsSearching");
			}
		}

		public bool IsUpdatingPlayers
		{
			get { return _isUpdatingPlayers; }
			set
			{
				_isUpdatingPlayers = value;
				RaisePropertyChanged("IsUpdatingPlayers");
			}
		}

		public bool IsRefreshRequired
		{
			get { return _isRefreshRequired; }
			set
			{
				_isRefreshRequired = value;
				RaisePropertyChanged("IsRefreshRequired");
			}
		}

		public PlayersCashFilterViewModel CashFilter
		{
			get { return _cashFilter; }
			set
			{
				_cashFilter = value;
				RaisePropertyChanged("CashFilter");
			}
		}

		public PlayersTournamentsFilterViewModel TournamentsFiter
		{
			get { return _tournamentsFilter; }
			set
			{
				_tournamentsFilter = value;
				RaisePropertyChanged("TournamentsFiter");
			}
		}

		public bool IsInCashMode
		{
			get { return _isInCashMode; }
			set
			{
				_isInCashMode = value;
				RaisePropertyChanged("IsInCashMode");
				// Switching mode also moves the sort column: true gives "HandsCash" and false
				// gives "HandsTournaments".
				SortingColumnId = value ? "HandsCash" : "HandsTournaments";
			}
		}

		public string SortingColumnId
		{
			get { return _sortingColumnId; }
			set
			{
				_sortingColumnId = value;
				// The notification goes through DispatcherHelper.InvokeIfNotSTA with Normal
				// priority, because this setter runs from IsInCashMode, which the event handlers
				// also set.
				DispatcherHelper.InvokeIfNotSTA(() => RaisePropertyChanged("SortingColumnId"), DispatcherPriority.Normal);
			}
		}

		public bool IsExpanded
		{
			get { return _isExpanded; }
			set
			{
				// The config is written only when the value actually changes, but the notification
				// is raised either way.
				bool changed = _isExpanded != value;
				_isExpanded = value;
				if (changed)
				{
					ConfigPlayersList.I.IsExpanded = value;
					ConfigPlayersList.I.Save();
				}
				RaisePropertyChanged("IsExpanded");
			}
		}

		public bool ToSortInUIThread
		{
			get { return _toSortInUIThread; }
			set
			{
				_toSortInUIThread = value;
				RaisePropertyChanged("ToSortInUIThread");
			}
		}

		public ICommand OpenPlayersPopupCommand
		{
			get { return _openPlayersPopupCommand; }
			set { _openPlayersPopupCommand = value; }
		}

		public ICommand RefreshCommand
		{
			get { return _refreshCommand; }
			set { _refreshCommand = value; }
		}

		public ICommand SwitchToCashModeCommand
		{
			// A new command is made on every read. CanExecute allows switching only from the other
			// mode.
			get { return new RelayCommand(SwitchToCashMode, () => !IsInCashMode); }
		}

		public RelayCommand<PlayerInListViewModel> OpenMainPopupCommand
		{
			get { return new RelayCommand<PlayerInListViewModel>(OpenMainPopup); }
		}

		public ICommand SwitchToTrnyModeCommand
		{
			get { return new RelayCommand(SwitchToTournamentsMode, () => IsInCashMode); }
		}

		private void SwitchToTournamentsMode()
		{
			IsInCashMode = false;
			ConfigPlayersList.I.IsCashSelected = false;
			ConfigPlayersList.I.Save();
			// When both filters are default, GetFilterFunc returns null in either mode, so the
			// list is kept as it is and only SortingColumnId changes.
			if (!ConfigPlayersList.I.PlayersTournamentsFilter.IsDefault() || !ConfigPlayersList.I.PlayersCashFilter.IsDefault())
			{
				UpdateAllPlayers(GetFilterFunc(), true);
			}
		}

		/// <summary>
		/// UpdateAllPlayers is async void and is not awaited, so IsRefreshRequired is cleared as
		/// soon as the rebuild starts, not when it finishes. This rebuild clears the search and
		/// does not sort.
		/// </summary>
		public async void RefreshExecute()
		{
			IsSearching = false;
			SearchBox.SearchedText = null;
			UpdateAllPlayers(GetFilterFunc(), false);
			IsRefreshRequired = false;
		}

		/// <summary>
		/// Returns null for a default filter, which UpdateAllPlayers takes as "keep every player".
		/// A non-null delegate reads ConfigPlayersList.I each time it runs, on the background task,
		/// rather than using a filter captured now.
		/// </summary>
		private Func<PlayerInListViewModel, bool> GetFilterFunc()
		{
			if (IsInCashMode)
			{
				if (ConfigPlayersList.I.PlayersCashFilter.IsDefault())
				{
					return null;
				}
				return x => x.HitsFilter(ConfigPlayersList.I.PlayersCashFilter);
			}
			if (ConfigPlayersList.I.PlayersTournamentsFilter.IsDefault())
			{
				return null;
			}
			return x => x.HitsFilter(ConfigPlayersList.I.PlayersTournamentsFilter);
		}

		private void SwitchToCashMode()
		{
			IsInCashMode = true;
			ConfigPlayersList.I.IsCashSelected = true;
			ConfigPlayersList.I.Save();
			if (!ConfigPlayersList.I.PlayersTournamentsFilter.IsDefault() || !ConfigPlayersList.I.PlayersCashFilter.IsDefault())
			{
				UpdateAllPlayers(GetFilterFunc(), true);
			}
		}

		private void OnTournamentsFilterChanged(PlayersTournametnsFilter filter)
		{
			LogSessions.Main.EnterMethod("PlayerListViewModel.OnTournamentsFilterChanged");
			ConfigPlayersList.I.PlayersTournamentsFilter = filter;
			ConfigPlayersList.I.Save();
			// The filter is saved even in cash mode, but the list is rebuilt only when tournaments
			// are shown. The delegate uses the given filter, not the config.
			if (!IsInCashMode && !_isProcessingStatiscsCleared)
			{
				UpdateAllPlayers(filter.IsDefault() ? null : new Func<PlayerInListViewModel, bool>(x => x.HitsFilter(filter)), false);
			}
			LogSessions.Main.LeaveMethod("PlayerListViewModel.OnTournamentsFilterChanged");
		}

		private void OnCashFilterChanged(PlayersCashFilter filter)
		{
			LogSessions.Main.EnterMethod("PlayerListViewModel.OnCashFilterChanged");
			ConfigPlayersList.I.PlayersCashFilter = filter;
			ConfigPlayersList.I.Save();
			// The cash counterpart: the filter is always saved, and the list is rebuilt only in
			// cash mode.
			if (IsInCashMode && !_isProcessingStatiscsCleared)
			{
				UpdateAllPlayers(filter.IsDefault() ? null : new Func<PlayerInListViewModel, bool>(x => x.HitsFilter(filter)), false);
			}
			LogSessions.Main.LeaveMethod("PlayerListViewModel.OnCashFilterChanged");
		}

		private async void UpdateAllPlayers(Func<PlayerInListViewModel, bool> filterFunc, bool toSort = false)
		{
			LogSessions.Main.EnterMethod("PlayerListViewModel.UpdateAllPlayers");
			LogSessions.Main.LogStackTrace("StackTrace", new StackTrace());
			if (!_isProcessingStatiscsCleared)
			{
				await _updatePlayersSemaphore.WaitAsync();
				// Checked again after the wait, because a clear or another rebuild may have run
				// meanwhile. If either repository is not loaded yet, nothing changes;
				// OnPlayersLoaded and OnBaseStatsLoaded rebuild once loading finishes.
				if (_playersRepository.IsLoaded && _baseStatsRepository.IsLoaded && !_isProcessingStatiscsCleared)
				{
					IsUpdatingPlayers = true;
					_playersUpdatingCancellationTokenSource = new CancellationTokenSource();
					var players = await Task.Factory.StartNew(() =>
					{
						var list = new List<PlayerInListViewModel>();
						foreach (var playerInListViewModel in EnumeratePlayers())
						{
							// Cancellation is checked once per player. A cancelled run returns
							// only the players gathered so far, and the check after the await
							// discards them.
							if (_playersUpdatingCancellationTokenSource.IsCancellationRequested)
							{
								break;
							}
							if (filterFunc == null || filterFunc(playerInListViewModel))
							{
								list.Add(playerInListViewModel);
							}
						}
						if (toSort)
						{
							if (IsInCashMode)
							{
								// The key is the negated hands count, so an ascending sort puts
								// the players with most hands first: 500, 120 and 30 hands give
								// the keys -500, -120 and -30.
								list.SortBy(x => -x.HandsData.WinningsSummary.CashWinData.HandsCount);
							}
							else
							{
								list.SortBy(x => -x.HandsData.WinningsSummary.TournamentsWinData.HandsCount);
							}
						}
						return list.ToObservableCollection();
					});
					// The result is dropped if the run was cancelled or a clear began while the
					// task ran. IsUpdatingPlayers is still reset and the semaphore is still
					// released below.
					if (!_playersUpdatingCancellationTokenSource.IsCancellationRequested && !_isProcessingStatiscsCleared)
					{
						FilteredPlayers = players;
						if (toSort)
						{
							ToSortInUIThread = false;
						}
						// When the repository reports no players, the view is bound to a new empty
						// list even if FilteredPlayers has entries.
						if (_playersRepository.GetPlayersCount() > 0)
						{
							LogSessions.Main.LogMessage("Setting FilteredPlayersView. Count = " + FilteredPlayers.Count);
							FilteredPlayersView = new ListCollectionView(FilteredPlayers);
						}
						else
						{
							LogSessions.Main.LogMessage("Setting FilteredPlayerView. Count = 0, because _playersRepository.GetPlayersCount() == 0 and FilteredPlayers.Count = " + FilteredPlayers.Count);
							FilteredPlayersView = new ListCollectionView(new List<PlayerInListViewModel>());
						}
						if (toSort)
						{
							ToSortInUIThread = true;
						}
						// The count comes from the repository total, not from the filtered list.
						PlayersCount = _playersRepository.PlayersCount;
					}
					IsUpdatingPlayers = false;
				}
				_updatePlayersSemaphore.Release();
			}
			LogSessions.Main.LeaveMethod("PlayerListViewModel.UpdateAllPlayers");
		}

		/// <summary>
		/// Yields alias entries first, from a snapshot of the alias list, then one entry for every
		/// player returned by GetAllPlayers. The enumeration is lazy, so it runs on the background
		/// task that consumes it.
		/// </summary>
		private IEnumerable<PlayerInListViewModel> EnumeratePlayers()
		{
			foreach (var alias in _repoPlayerAlias.ListObjects.ToList())
			{
				var playerInListViewModel = CreatePlayerInListViewModel(alias);
				if (playerInListViewModel != null)
				{
					yield return playerInListViewModel;
				}
			}
			foreach (var playerInListViewModel in FilterPlayersFromDictionary(_playersRepository.GetAllPlayers()))
			{
				yield return playerInListViewModel;
			}
		}

		/// <summary>
		/// Sums hands data and base stats over the alias's nickname and room pairs, skipping pairs
		/// the repository has no data for. It returns null when the summed hands count is zero or
		/// less, so aliases without hands drop out; callers skip the nulls.
		/// </summary>
		private PlayerInListViewModel CreatePlayerInListViewModel(PlayerAlias alias)
		{
			if (alias == null)
			{
				throw new ArgumentNullException("alias");
			}
			var handsData = new PlayerHandsData { AliasId = alias.Id };
			var baseStats = new BaseStats();
			foreach (NicknameRoom player in alias.GetPlayers())
			{
				var playerHandsData = _playersRepository.GetPlayer(player);
				if (playerHandsData == null)
				{
					continue;
				}
				handsData.Add(playerHandsData);
				baseStats.Add(_baseStatsRepository.Get(player.Nickname, player.Room));
			}
			if (handsData.HandsCount <= 0)
			{
				return null;
			}
			return new PlayerInListViewModel(handsData, baseStats, false);
		}

		public void OnSearchStarted()
		{
			IsSearching = true;
		}

		public void OnSearchCompleted()
		{
			IsSearching = false;
		}

		/// <summary>
		/// Searches alias names and player titles on a background task. Alias entries with no hands
		/// are removed, and Union keeps each entry once. Unlike UpdateAllPlayers, this method uses
		/// no semaphore or cancellation.
		/// </summary>
		public async void OnSearchedTextChanged(string searchedText)
		{
			IsUpdatingPlayers = true;
			FoundPlayers = await Task.Factory.StartNew(() =>
				SearchHelper.SearchByContain(searchedText, _repoPlayerAlias.ListObjects.ToList(), x => x.Name, int.MaxValue)
					.Select(CreatePlayerInListViewModel)
					.NotNull()
					.Union(FilterPlayersFromDictionary(SearchHelper.SearchByContain(searchedText, _playersRepository.GetAllPlayers(), x => x.PlayerTitle, int.MaxValue)))
					.ToObservableCollection());
			FoundPlayersView = new ListCollectionView(FoundPlayers);
			IsUpdatingPlayers = false;
		}

		private IEnumerable<PlayerInListViewModel> FilterPlayersFromDictionary(IEnumerable<PlayerHandsData> players)
		{
			// Wraps each player with its base stats, looked up by nickname and room. No entries
			// are removed here.
			return players.Select(x => new PlayerInListViewModel(x, _baseStatsRepository.Get(x.Player.Nickname, x.Player.Room), false));
		}

		private void ClearPlayersList()
		{
			// The flag is set first, so a rebuild that is waiting or running skips its work or
			// discards its result. The flag is cleared again at the end.
			_isProcessingStatiscsCleared = true;
			_playersUpdatingCancellationTokenSource?.Cancel();
			FoundPlayers = null;
			FoundPlayersView = null;
			FilteredPlayers = null;
			FilteredPlayersView = null;
			IsSearching = false;
			PlayersCount = 0;
			// Resetting the filters happens while the flag is still set, so any rebuild attempted
			// during the clear does no work.
			CashFilter.ResetExecute();
			TournamentsFiter.ResetExecute();
			_isProcessingStatiscsCleared = false;
		}

		private async void OpenMainPopup(PlayerInListViewModel player)
		{
			LogSessions.UserActions.LogMessage("User opens main popup from players' list \"{0}\", {1}", player.PlayerAliasKey.SinglePlayer.Nickname, player.PlayerAliasKey.SinglePlayer.Room);
			// An alias entry whose alias id no longer passes IsValidEntityId opens nothing.
			if (player.PlayerAliasKey.IsAlias && !player.PlayerAliasKey.AliasId.IsValidEntityId<PlayerAlias>())
			{
				return;
			}
			// The statistics data is read on a background task. A null result throws, and because
			// this method is async void, the exception is not returned to a caller.
			var statisticsData = await Task.Factory.StartNew(() => PsdCacheHelper.GetPsd(player.PlayerAliasKey));
			if (statisticsData == null)
			{
				throw new InvalidOperationException("no data on the player");
			}
			// Prefers the major game type of the mode that is shown (the argument is isTourney),
			// falling back to the other one when there is none.
			var gameTypeOption = statisticsData.GetMajorGameType(!IsInCashMode) ?? statisticsData.GetMajorGameType(IsInCashMode);
			var context = new StatisticsViewContext
			{
				IsOpenedFromPlayersList = true,
				IsPreflopChartsRestricted = LicenseProvider.LicenseInfoAnswer?.SubscriptionInfo(LicenseProvider.Decryptor)?.IsSymmetric != true
			};
			StatisticsPopupService.ShowMainPopup(player.PlayerAliasKey, gameTypeOption, context, null, statisticsData, false);
		}

		private void OnPlayersLoaded(object obj)
		{
			DispatcherHelper.Invoke(() =>
			{
				// A saved mode wins. If none is saved (null), the mode follows whichever hand type
				// the repository holds more of.
				IsInCashMode = ConfigPlayersList.I.IsCashSelected ?? _playersRepository.CashHandsMoreThanTournaments;
				UpdateAllPlayers(GetFilterFunc(), true);
			}, DispatcherPriority.Normal);
		}

		private void OnBaseStatsLoaded(int count)
		{
			// A rebuild also runs here, because UpdateAllPlayers needs both the players and the
			// base stats loaded.
			DispatcherHelper.Invoke(() => UpdateAllPlayers(GetFilterFunc(), true), DispatcherPriority.Normal);
		}

		private void OnStatisticsCleared(object obj)
		{
			ClearPlayersList();
		}

		private void OnPlayerUpdated(PlayerHandsData player)
		{
			// A player update never rebuilds the list; it only flags a refresh. The dispatcher
			// call is skipped once the flag is already set.
			if (!IsRefreshRequired)
			{
				DispatcherHelper.Invoke(() => IsRefreshRequired = true, DispatcherPriority.Normal);
			}
		}

		private void OnCashFilterRequested(PlayersCashFilter filter)
		{
			DispatcherHelper.Invoke(() => OnCashFilterChanged(filter), DispatcherPriority.Normal);
		}

		private void OnTournamentsFilterRequested(PlayersTournametnsFilter filter)
		{
			DispatcherHelper.Invoke(() => OnTournamentsFilterChanged(filter), DispatcherPriority.Normal);
		}

		private void OnHandsImported(int count)
		{
			// Fills the list only when it is empty, no rebuild is running and at least one hand
			// was imported.
			if (PlayersCount == 0 && !IsUpdatingPlayers && count > 0)
			{
				// Cash mode is chosen only when there are more cash hands than tournament hands,
				// so a tie picks tournaments.
				IsInCashMode = _playersRepository.TourneyHandsCount < _playersRepository.CashHandsCount;
				UpdateAllPlayers(GetFilterFunc(), true);
				IsRefreshRequired = false;
			}
		}

		private void OnHandProcessed(Hand hand)
		{
			// While fewer than 20 players are shown, each processed hand rebuilds the list and
			// picks the mode again. IsRefreshRequired is cleared right away, before the rebuild
			// finishes.
			if (PlayersCount < 20 && !IsUpdatingPlayers)
			{
				IsInCashMode = _playersRepository.TourneyHandsCount < _playersRepository.CashHandsCount;
				UpdateAllPlayers(GetFilterFunc(), true);
				IsRefreshRequired = false;
			}
		}

		private void OnTournamentSummaryProcessed(TournamentSummaryParseData summary)
		{
			// Works like OnHandProcessed, but keeps the current mode.
			if (PlayersCount < 20 && !IsUpdatingPlayers)
			{
				UpdateAllPlayers(GetFilterFunc(), true);
				IsRefreshRequired = false;
			}
		}

		private void OnAliasAdded(PlayerAlias alias)
		{
			// While a rebuild is running, only a refresh is flagged, because that rebuild may have
			// read the aliases before this change. Otherwise the list is rebuilt and sorted.
			if (IsUpdatingPlayers)
			{
				IsRefreshRequired = true;
				return;
			}
			UpdateAllPlayers(GetFilterFunc(), true);
			IsRefreshRequired = false;
		}

		private void OnAliasUpdated(PlayerAlias alias)
		{
			// Handled the same way as an added alias.
			if (IsUpdatingPlayers)
			{
				IsRefreshRequired = true;
				return;
			}
			UpdateAllPlayers(GetFilterFunc(), true);
			IsRefreshRequired = false;
		}

		private void OnAliasRemoved(PlayerAlias alias)
		{
			// Handled the same way as an added alias.
			if (IsUpdatingPlayers)
			{
				IsRefreshRequired = true;
				return;
			}
			UpdateAllPlayers(GetFilterFunc(), true);
			IsRefreshRequired = false;
		}
	}
}
