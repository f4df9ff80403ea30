/*
 * Drives the replayer window's state. The constructor reads the card-visibility settings, picks a
 * profile for the hand's room, builds a hand list when the hand's context offers a list provider,
 * and then sets CurrentHand. Every hand switch goes through the CurrentHand setter, which rewires
 * navigation, raises CurrentHandChanged and rebuilds the title. Hand view models are cached per
 * Hand. Changing a visibility toggle or the profile saves config and rebuilds the current hand
 * through the recached path.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Common;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.DataView;
using ZenreVex.ParseAndProcess;
using ZenreVex.PopupHudEditor;
using ZenreVex.Poker;
using ZenreVex.Replayer.Helpers;


#nullable enable

namespace ZenreVex.Replayer
{
	public partial class ReplayerViewModel : ObservableObject
	{
		/// <summary>
		/// Raised by the CurrentHand setter after navigation has been rewired, with the new hand
		/// view model as argument.
		/// </summary>
		public event Action<ReplayerHandViewModel>? CurrentHandChanged = delegate { };

		private readonly ReplayerViewProps _props;
		/// <summary>
		/// Stays unset when the hand has no list provider, and is cleared when a custom hand
		/// history is loaded.
		/// </summary>
		public List<HandIdViewProps> Hands;

		/// <summary>
		/// One view model per Hand, so reselecting a hand returns the same instance with its replay
		/// position kept. GetHandViewModelRecached drops an entry to force a fresh build.
		/// </summary>
		private readonly Dictionary<Hand, ReplayerHandViewModel> _currentHandByHand = new Dictionary<Hand, ReplayerHandViewModel>();

		/// <summary>
		/// Opens on the hand of props with its focused player on the preferred seat. When the
		/// hand comes from a list, the list's loaded hands are offered in the hand list.
		/// </summary>
		public ReplayerViewModel(ReplayerViewProps props)
		{
			_props = props;
			_showHerosCards = ConfigReplayer.I.ShowHerosCards;
			_showOpponentsCards = ConfigReplayer.I.ShowOpponentsCards;

			var hand = props.CurrentHand.Hand;

			AvailableProfiles = ReplayerProfile.AvailableProfiles;
			CurrentReplayerProfile = ReplayerProfile.GetProfileForRoom(hand.Room);
			SwitchProfileCommand = new RelayCommand<ReplayerProfile>(SwitchProfile, CanSwitchProfile);

			Navigation = new ReplayerNavigationViewModel();
			ShowNavigation = true;

			var handListProvider = props.CurrentHand.Context?.ReplayerHandListProvider;
			if (handListProvider != null)
			{
				Hands = handListProvider.GetReplayerHandList(hand);

				// A copy, so the provider's own list is not changed; the replayed hand leads the
				// list when the provider has not loaded it.
				var initialHands = (handListProvider.GetReplayerInitialHands(hand) ?? new List<HandViewProps>()).ToList();
				if (!initialHands.Any(x => x.Hand == hand))
				{
					initialHands.Insert(0, props.CurrentHand);
				}

				var items = initialHands.Select(x =>
				{
					// The focused player is looked up in each hand by the nickname that
					// ProvidePlayerInFocus returns.
					var item = ReplayerHandListItemHelper.Convert(x.Hand, x.Hand.Heroname);
					item.FocusedPlayer = x.Hand.FindPlayer(x.ProvidePlayerInFocus());
					return item;
				}).ToList();

				// First always finds a match here, because the replayed hand was inserted above
				// when the provider's list lacked it.
				HandList = new ReplayerHandListViewModel(Hands, items, items.First(x => x.Hand == hand));
				// Selections in the list flow through OnHandSelected into the CurrentHand setter.
				HandList.SelectedHandChanged += OnHandSelected;
				ShowHandList = true;

				Navigation
					.OnHandListNavigationObserverChanged(HandList)
					.OnHandListNavigationStateProviderChanged(HandList);
			}

			// Set last, so that Navigation and HandList already exist when the setter wires
			// navigation to the first hand.
			CurrentHand = GetHandViewModel(hand, props.CurrentHand.ProvidePlayerInFocus());
		}

		private List<ReplayerProfile> _availableProfiles;
		public List<ReplayerProfile> AvailableProfiles
		{
			get => _availableProfiles;
			set => _availableProfiles = value;
		}

		private bool _showNavigation;
		public bool ShowNavigation
		{
			get => _showNavigation;
			set => _showNavigation = value;
		}

		private bool _showHandList;
		public bool ShowHandList
		{
			get => _showHandList;
			set => _showHandList = value;
		}

		private ReplayerNavigationViewModel? _navigation;

		public ReplayerNavigationViewModel? Navigation
		{
			get => _navigation;
			set
			{
				_navigation = value;
				RaisePropertyChanged(nameof(Navigation));
			}
		}

		private ReplayerHandListViewModel? _handList;

		public ReplayerHandListViewModel? HandList
		{
			get => _handList;
			set
			{
				_handList = value;
				RaisePropertyChanged(nameof(HandList));
			}
		}

		private ReplayerHandViewModel _currentHand;

		public ReplayerHandViewModel CurrentHand
		{
			get => _currentHand;
			set
			{
				// Reselecting the hand already shown, for example a cached instance, raises no
				// events and leaves the title unchanged.
				if (_currentHand == value)
				{
					return;
				}

				_currentHand = value;
				Navigation?
					// Do it before OnHandNavigationStateProviderChanged
					.OnHandNavigationObserverChanged(value)
					.OnHandNavigationStateProviderChanged(value);

				CurrentHandChanged?.Invoke(value);

				// The title is built as SB/BB, then /straddle only when there is a straddle, then
				// " - table" only when the table name is not blank, then " - date".
				Title = $"{value.Hand.SBAmount.RoundDeviation()}/{value.Hand.BBAmount.RoundDeviation()}{(value.Hand.HasStraddle ? $"/{value.Hand.Straddle.RoundDeviation()}" : null)}{(string.IsNullOrWhiteSpace(value.Hand.TableName) ? null : $" - {value.Hand.TableName}")} - {value.Hand.DatePlayed}";
				if (!string.IsNullOrWhiteSpace(value.NicknameOnPrefferedSeat)) Title += " - " + value.NicknameOnPrefferedSeat;

				RaisePropertyChanged(nameof(CurrentHand));

				LogSessions.Replayer.LogMessage("CurrentHand changed. CurrentHand=\n" + CurrentHand?.Hand?.HH);

				if (_currentHand == null)
				{
					LogSessions.Replayer.LogError("CurrentHand becomes null");
				}
			}
		}

		private bool _showHerosCards;
		public bool ShowHerosCards
		{
			get => _showHerosCards;
			set
			{
				// An unchanged value returns early, so config is not saved and the hand is not
				// rebuilt.
				if (_showHerosCards == value)
				{
					return;
				}

				_showHerosCards = value;
				// The setting is stored and saved before ReloadShowHand, so the rebuilt hand view
				// model is created after the new value is persisted.
				ConfigReplayer.I.ShowHerosCards = value;
				ConfigReplayer.I.Save();
				ReloadShowHand();
				RaisePropertyChanged(nameof(ShowHerosCards));
			}
		}

		private bool _showOpponentsCards;
		public bool ShowOpponentsCards
		{
			get => _showOpponentsCards;
			set
			{
				if (_showOpponentsCards == value)
				{
					return;
				}

				_showOpponentsCards = value;
				// The same order applies as for the hero toggle: save the setting first, then
				// rebuild.
				ConfigReplayer.I.ShowOpponentsCards = value;
				ConfigReplayer.I.Save();
				ReloadShowHand();
				RaisePropertyChanged(nameof(ShowOpponentsCards));
			}
		}

		private string _title;
		public string Title
		{
			get => _title;
			set
			{
				_title = value;
				RaisePropertyChanged(nameof(Title));
			}
		}

		private ReplayerProfile _currentReplayerProfile;
		public ReplayerProfile CurrentReplayerProfile
		{
			get => _currentReplayerProfile;
			set => _currentReplayerProfile = value;
		}

		private RelayCommand<ReplayerProfile> _switchProfileCommand;
		public RelayCommand<ReplayerProfile> SwitchProfileCommand
		{
			get => _switchProfileCommand;
			set => _switchProfileCommand = value;
		}

		/// <summary>
		/// Each read of the property creates a new command instance.
		/// </summary>
		public ICommand SetHandCommand => new RelayCommand(ShowSetHandDialog);

		private void ShowSetHandDialog()
		{
			var vm = new HandHistoryDialogViewModel { HandHistory = ConfigPopupHudEditor.I.PreviewedHandHistory };
			var view = new HandHistoryDialogView();
			var outerView = new OkCancelDialogView { Content = view };

			string q = new DialogService().ShowDialog<string>(vm, outerView, null);

			// A blank result is stored as the previewed history and the current hand is kept.
			if (string.IsNullOrWhiteSpace(q))
			{
				ConfigPopupHudEditor.I.PreviewedHandHistory = q;
				ConfigPopupHudEditor.I.Save();
				return;
			}

			LogSessions.Replayer.LogMessage("Switching to CUSTOM HH \n" + q);

			// When parsing yields null, nothing changes and the text is not saved.
			var hand = Hand.FromHandHistory(q, null, null);
			if (hand == null)
			{
				return;
			}

			Hands = null;
			// This view model bypasses _currentHandByHand, so a later profile switch or toggle
			// will cache it then.
			CurrentHand = new ReplayerHandViewModel(hand, hand.HeroPlayerByConfig?.Nickname, this._props.Options.IsMini);

			// The text is saved only after it parsed into a hand.
			ConfigPopupHudEditor.I.PreviewedHandHistory = q;
			ConfigPopupHudEditor.I.Save();
		}

		private void SwitchProfile(ReplayerProfile profile)
		{
			if (CurrentReplayerProfile == profile)
			{
				return;
			}

			LogSessions.UserActions.LogMessage("Replayer: Switch profile. profile.RootDir = " + profile.RootDir);
			CurrentReplayerProfile = profile;

			// Remembers this profile's root directory for the current hand's room, so
			// GetProfileForRoom can pick it next time.
			ConfigReplayer.I.ReplayersForRooms.AddOrSet(CurrentHand.Hand.Room, profile.RootDir);
			ConfigReplayer.I.Save();

			// The hand is rebuilt rather than taken from the cache, so the new profile takes
			// effect on it.
			CurrentHand = this.GetHandViewModelRecached(CurrentHand.Hand, CurrentHand.NicknameOnPrefferedSeat);
		}

		public void OnReplayerClosed()
		{
			Navigation?.OnStop();
		}

		private void ReloadShowHand()
		{
			if (CurrentHand != null)
			{
				// The step index is read from the old view model and reapplied to the one rebuilt
				// from the same Hand. For example, a replay on step 5 stays on step 5.
				var curStateIndex = CurrentHand.CurrentHandStateIndex;
				// Navigation is stopped before the hand view model is replaced.
				Navigation?.OnStop();
				this.CurrentHand = this.GetHandViewModelRecached(CurrentHand.Hand, CurrentHand.NicknameOnPrefferedSeat);
				this.CurrentHand.SetHandState(CurrentHand.HandStates[curStateIndex], false);

				CurrentHand.OnReplayerSizeChanged();
			}
		}

		private void OnHandSelected(ReplayerHandListItem handListItem)
		{
			// When the item has no focused player, the hand opens with no preferred-seat player.
			CurrentHand = this.GetHandViewModel(handListItem.Hand, handListItem.FocusedPlayer?.Nickname);
		}

		public ReplayerHandViewModel GetHandViewModelRecached(Hand hand, string? playerOnPreferredSeat)
		{
			_currentHandByHand.RemoveIfExists(hand);
			return GetHandViewModel(hand, playerOnPreferredSeat);
		}

		/// <summary>
		/// playerOnPreferredSeat is used only when the entry is first created. Later calls for a
		/// cached hand ignore it.
		/// </summary>
		public ReplayerHandViewModel GetHandViewModel(Hand hand, string? playerOnPreferredSeat)
		{
			if (!_currentHandByHand.ContainsKey(hand))
			{
				var handVm = new ReplayerHandViewModel(hand, playerOnPreferredSeat, this._props.Options.IsMini);
				_currentHandByHand.Add(hand, handVm);
			}

			return _currentHandByHand[hand];
		}

		private bool CanSwitchProfile(ReplayerProfile profile)
		{
			// The command is disabled for the profile already in use, matching the early return in
			// SwitchProfile.
			return profile != CurrentReplayerProfile;
		}
	}
}
