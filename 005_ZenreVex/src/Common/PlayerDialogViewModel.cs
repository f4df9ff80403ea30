/*
 * View model for a player picker. It lists stored aliases and recently chosen players, and lets
 * the user pick one, search for one, or open the alias editor. A pick first passes
 * CanPlayerBeChanged, which blocks changes while a manual import runs. It then sets
 * SelectedObject, which closes the popup, records the pick in ConfigPlayerDialog.I and saves, and
 * notifies the observer. As an IPlayersProvider, the view model forwards to whatever the selection
 * provides.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Common;
using ZenreVex.Common;
using ZenreVex.Common.SearchDialog;
using ZenreVex.Config;
using ZenreVex.Database;
using ZenreVex.Import;
using ZenreVex.Model;
using ZenreVex.Poker;

namespace ZenreVex.Common
{
	public class PlayerDialogViewModel : ObservableObject, IPlayersProvider
	{
		private readonly IPlayerDialogObserver _observer;
		private PlayersRepository playersRepository = Workflow.Get<PlayersRepository>();
		private ObservableCollection<PlayerAliasViewModel> _aliases;
		private ObservableCollection<NicknameRoom> _lastSelectedPlayers;
		private object _selectedObject;
		private bool _isOpened;
		/// <summary>
		/// Looked up from Workflow on every access, unlike playersRepository, which is fetched once
		/// at construction.
		/// </summary>
		private ImportStateProvider _importStateProvider => Workflow.Get<ImportStateProvider>();

		/// <summary>
		/// Offers the stored aliases and the recently chosen players; nothing is selected until the
		/// user picks, and each pick is reported to the observer.
		/// </summary>
		public PlayerDialogViewModel(IPlayerDialogObserver observer)
		{
			_observer = observer;
			_aliases = Workflow.Get<Repository<PlayerAlias>>().ListObjects
				.Select(x => new PlayerAliasViewModel(x))
				.ToObservableCollection();
			UpdateLastSelectedPlayers();
		}

		public ObservableCollection<PlayerAliasViewModel> Aliases
		{
			get => _aliases;
			set => _aliases = value;
		}

		public ObservableCollection<NicknameRoom> LastSelectedPlayers
		{
			get => _lastSelectedPlayers;
			set
			{
				_lastSelectedPlayers = value;
				RaisePropertyChanged(nameof(LastSelectedPlayers));
			}
		}

		public object SelectedObject
		{
			get => _selectedObject;
			set
			{
				_selectedObject = value;

				// Any assignment closes the popup, including setting the same value again.
				if (IsOpened)
				{
					IsOpened = false;
				}

				RaisePropertyChanged(nameof(SelectedObject));
			}
		}

		/// <summary>
		/// A selection that is itself a provider is used directly, and an alias view model is
		/// unwrapped through GetModel. Anything else yields null.
		/// </summary>
		public IPlayersProvider SelectedPlayersProvider =>
			SelectedObject as IPlayersProvider ?? (SelectedObject as PlayerAliasViewModel)?.GetModel();

		public bool IsOpened
		{
			get => _isOpened;
			set
			{
				_isOpened = value;
				RaisePropertyChanged(nameof(IsOpened));
			}
		}

		public ICommand ChoosePlayerCommand
		{
			get
			{
				return new RelayCommand(() =>
				{
					if (!CanPlayerBeChanged())
					{
						return;
					}

					var playerInfo = SearchPlayerService.ShowSearchPlayerDialog();

					// Checked again after the search dialog returns, because an import can start
					// while the dialog is shown.
					if (!CanPlayerBeChanged())
					{
						return;
					}

					if (playerInfo == null)
					{
						return;
					}

					// Picking the player who is already selected does nothing.
					if (!playerInfo.Value.Equals(SelectedObject))
					{
						SelectPlayer(playerInfo.Value);
					}
				});
			}
		}

		public ICommand EditAliasesCommand
		{
			get
			{
				return new RelayCommand(() =>
				{
					// Opens the config window, or activates it if it is already open, and switches
					// it to the Aliases tab.
					OpenWindowHelper.OpenWindowOrActivate(CreateConfigWindow)
						.Content.Cast<FrameworkElement>()
						.FindChild<ConfigView>().AliasesTab.IsSelected = true;
					IsOpened = false;
				});
			}
		}

		// An instance method, not a static lambda: a cached Func<ConfigWindow> field would make the
		// class unloadable where PresentationFramework is missing (tests under Mono).
		private ConfigWindow CreateConfigWindow() => WindowPositionHelper.SetOpenInCenterMouse(new ConfigWindow());

		public RelayCommand<PlayerAliasViewModel> SelectAliasCommand
		{
			get
			{
				return new RelayCommand<PlayerAliasViewModel>(x =>
				{
					if (!CanPlayerBeChanged())
					{
						return;
					}

					SelectedObject = x;

					ConfigPlayerDialog.I.OnAliasSelected(x.Model.Id);
					ConfigPlayerDialog.I.Save();
					// The observer receives the entity looked up by id, not the view model's Model
					// instance.
					_observer?.OnPlayerAliasSelected(MultyEntityExtensions.GetEntity<PlayerAlias>(x.Model.Id));
				}, IsAliasValid);
			}
		}

		public RelayCommand<NicknameRoom> SelectPlayerCommand
		{
			get
			{
				return new RelayCommand<NicknameRoom>(SelectPlayer, IsPlayerValid);
			}
		}

		private void SelectPlayer(NicknameRoom x)
		{
			// This check comes before CanPlayerBeChanged, so reselecting the current player during
			// an import shows no warning.
			if (object.Equals(x, SelectedObject))
			{
				return;
			}

			if (!CanPlayerBeChanged())
			{
				return;
			}

			SelectedObject = x;

			ConfigPlayerDialog.I.OnPlayerSelected(x);
			ConfigPlayerDialog.I.Save();
			_observer?.OnPlayerSelected(x);

			// The chosen player is dropped from the recent list so it is not shown next to the
			// selection.
			LastSelectedPlayers.RemoveIfExists(x);
		}
		
		public IEnumerable<NicknameRoom> GetSelectedPlayers()
		{
			// Returns null when the selection is not a provider. Aliases are not unwrapped here,
			// unlike in GetPlayers, which returns an empty sequence instead.
			return SelectedObject is IPlayersProvider pp ? pp.GetPlayers() : null;
		}

		private bool CanPlayerBeChanged()
		{
			if (_importStateProvider.IsManualImportRunning)
			{
				Workflow.Get<IMessageDialogService>().ShowOkDialog(Properties.MainWindow.YouCantCangePlayerDuringImport);
				return false;
			}
            
			return true;
		}

		public IEnumerable<NicknameRoom> GetPlayers()
		{
			return SelectedPlayersProvider?.GetPlayers() ?? Enumerable.Empty<NicknameRoom>();
		}

		private bool IsAliasValid(PlayerAliasViewModel x)
		{
			// Reference comparison for alias view models. Players below use Equals, so an equal
			// NicknameRoom counts as already selected.
			return SelectedObject != x;
		}
		
		private bool IsPlayerValid(NicknameRoom x)
		{
			return !Equals(SelectedObject, x);
		}

		private void UpdateLastSelectedPlayers()
		{
			// When called from the constructor, SelectedObject is still null, so only players
			// missing from the repository are filtered out.
			LastSelectedPlayers = ConfigPlayerDialog.I.LastSelectedPlayers
				.Where(lsp => !Equals(lsp, SelectedObject) && playersRepository.ContainsPlayer(lsp))
				.ToObservableCollection();
		}
	}
}
