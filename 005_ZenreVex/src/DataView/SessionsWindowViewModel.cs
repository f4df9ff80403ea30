/*
 * Backs the sessions window: it restores the saved date range and cash/tournament mode from
 * ConfigSessions, then waits for the player dialog to report a chosen player or alias. That choice
 * loads the player's data once and hands it to both the cash and tournament session models, and
 * only the model for the current mode is loaded. Changes of player, date range or mode are written
 * back to ConfigSessions at once. Both child models carry an IsLoaded flag, so switching modes
 * loads a model only after its data or range has changed.
 */
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.Database;
using ZenreVex.DataModel;
using ZenreVex.Model;
using ZenreVex.Poker;
using System;
using System.Linq;

// ReSharper disable BadChildStatementIndent

namespace ZenreVex.DataView
{
	//____________________________________________________________________________________________

	public class SessionsWindowViewModel : global::Common.ObservableObject, IPlayerDialogObserver, IDisposable
	{
		#region Private Fields

		PlayersRepository _playersRepository;

		ReportDateRangeViewModel _dateRange;
		CashSessionsViewModel _cashSessions;
		TournamentSessionsViewModel _tournamentSessions;

		PlayerDialogViewModel _playerDialog;
		NavigationMenuViewModel _navigationMenu;

		bool _isLoading;
		bool _isTourneysMode;

		#region Constructor

		/// <summary>
		/// Restores the saved date range and mode; nothing loads until a player is chosen.
		/// </summary>
		public SessionsWindowViewModel()
		{
			_playersRepository = PlayersRepository.Instance;

			// With no saved range, all time is used; the same range object becomes the applied
			// range and both child models' range.
			var dateRange = ConfigSessions.I.DateRange ?? new ReportDateRange { AllTime = true };
			DateRange = new ReportDateRangeViewModel();
			DateRange.SetModel(dateRange);
			DateRange.LastAppliedDateRange = dateRange;
			DateRange.DateRangeChanged += DateRange_DateRangeChanged;

			CashSessions = new CashSessionsViewModel { ReportDateRange = dateRange };
			TournamentSessions = new TournamentSessionsViewModel { ReportDateRange = dateRange };

			PlayerDialog = new PlayerDialogViewModel(this);
			NavigationMenu = new NavigationMenuViewModel(Properties.Common.Sessions);

			// Assigns the field rather than the property, so building the window neither raises
			// change events nor starts a Load.
			_isTourneysMode = ConfigSessions.I.IsTourniesSessionsSelected;
		}

		#endregion

		//________________________________________________________________________________________

		#endregion

		//________________________________________________________________________________________

		#region Properties

		public ReportDateRangeViewModel DateRange
		{
			get { return _dateRange; }
			set
			{
				_dateRange = value;
				RaisePropertyChanged("DateRange");
			}
		}

		public CashSessionsViewModel CashSessions
		{
			get { return _cashSessions; }
			set
			{
				_cashSessions = value;
				RaisePropertyChanged("CashSessions");
			}
		}

		public TournamentSessionsViewModel TournamentSessions
		{
			get { return _tournamentSessions; }
			set
			{
				_tournamentSessions = value;
				RaisePropertyChanged("TournamentSessions");
			}
		}

		public PlayerDialogViewModel PlayerDialog
		{
			get { return _playerDialog; }
			set
			{
				_playerDialog = value;
				RaisePropertyChanged("PlayerDialog");
			}
		}

		public NavigationMenuViewModel NavigationMenu
		{
			get { return _navigationMenu; }
			set
			{
				_navigationMenu = value;
				RaisePropertyChanged("NavigationMenu");
			}
		}

		public bool IsLoading
		{
			get { return _isLoading; }
			set
			{
				_isLoading = value;
				RaisePropertyChanged("IsLoading");
			}
		}

		public bool IsTourneysMode
		{
			get { return _isTourneysMode; }
			set
			{
				// Setting the current value again does nothing; a real change tells the view that
				// SelectedSessions now points elsewhere, then loads it.
				if (_isTourneysMode != value)
				{
					_isTourneysMode = value;
					RaisePropertyChanged("IsTourneysMode");
					RaisePropertyChanged("SelectedSessions");

					Load();
				}
			}
		}

		public ISessionsViewModel SelectedSessions
		{
			get
			{
				if (IsTourneysMode)
					return TournamentSessions;

				return CashSessions;
			}
		}

		#endregion

		//________________________________________________________________________________________

		#region private methods

		async void OnSessionsSelected(IPlayersProvider playersProvider)
		{
			// IsLoading covers only fetching the player data, not the session load that follows.
			IsLoading = true;
			var psd = await playersProvider.GetPlayers().ToList().GetPlayersPsdAsync();
			IsLoading = false;

			// A null result leaves the previously shown player's sessions in place.
			if (psd == null)
				return;

			CashSessions.Psd = psd;
			CashSessions.IsLoaded = false;
			TournamentSessions.IsLoaded = false;
			TournamentSessions.Psd = psd;

			CashSessions.Players = playersProvider;
			TournamentSessions.Players = playersProvider;

			// Only a player with tournament data and no cash data switches to tournaments, for
			// example cash empty and tournaments present; the setter's Load also persists the new
			// mode.
			if (!psd.HasCashDatas() && psd.HasTourneyDatas())
				IsTourneysMode = true;

			await SelectedSessions.Load();
		}

		async void Load()
		{
			// A model already loaded for the current player and range is reused; the mode is saved
			// either way.
			if (!SelectedSessions.IsLoaded)
				await SelectedSessions.Load();

			ConfigSessions.I.IsTourniesSessionsSelected = IsTourneysMode;
			ConfigSessions.I.Save();
		}

		#endregion

		//________________________________________________________________________________________

		#region IPlayerDialogObserver implementation

		public void OnPlayerAliasSelected(PlayerAlias alias)
		{
			// Alias and single player are stored as alternatives: saving one clears the other,
			// with 0 and null meaning none.
			ConfigSessions.I.LastSelectedAliasId = alias.Id;
			ConfigSessions.I.LastSelectedPlayer = null;

			ConfigSessions.I.Save();
			OnSessionsSelected(alias);
		}

		public void OnPlayerSelected(NicknameRoom player)
		{
			ConfigSessions.I.LastSelectedAliasId = 0;
			ConfigSessions.I.LastSelectedPlayer = player;
			ConfigSessions.I.Save();

			OnSessionsSelected(player);
		}

		#endregion

		//________________________________________________________________________________________

		#region Date range handling

		async void DateRange_DateRangeChanged(ReportDateRange dateRange)
		{
			ConfigSessions.I.DateRange = dateRange;
			ConfigSessions.I.Save();
			// Both models are marked stale, but only the visible one reloads now; the other
			// reloads when the mode switches to it.
			CashSessions.IsLoaded = false;
			TournamentSessions.IsLoaded = false;
			CashSessions.ReportDateRange = dateRange;
			TournamentSessions.ReportDateRange = dateRange;

			await SelectedSessions.Load();
		}

		#endregion

		/// <summary>
		/// Disposes only the two session models.
		/// </summary>
		public void Dispose()
		{
			_cashSessions?.Dispose();
			_tournamentSessions?.Dispose();
		}
	}
}
