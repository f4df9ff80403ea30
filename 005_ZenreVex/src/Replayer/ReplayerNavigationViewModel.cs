using System;
using System.Windows.Input;
using System.Windows.Threading;
using Common;
using ZenreVex.Config;
using ZenreVex.Poker;

namespace ZenreVex.Replayer
{
    /// <summary>
    /// The replayer's playback controls: steps through the current hand (next, previous, street,
    /// end, reset), plays it one action per ConfigReplayer.AutoPlayActionIntervalMs, and moves
    /// through the hand list. The hand and the list are switched in with the On...Changed
    /// methods, which return this so they can be chained.
    /// </summary>
    public class ReplayerNavigationViewModel : ObservableObject
    {
        private IReplayerHandNavigationObserver _handObserver;
        private IReplayerHandNavigationStateProvider _handStateProvider;
        private IReplayerHandListNavigationObserver _handListObserver;
        private IReplayerHandListNavigationStateProvider _handListStateProvider;
        private DispatcherTimer _playTimer;
        private bool _isPlaying;

        public bool IsPlaying
        {
            get => _isPlaying;
            private set
            {
                _isPlaying = value;
                RaisePropertyChanged(nameof(IsPlaying));
            }
        }

        public bool IsNextActionAvailable => _handStateProvider?.IsNextActionAvailable ?? false;

        public bool IsPreviousActionAvailable => _handStateProvider?.IsPreviousActionAvailable ?? false;

        public bool IsNextHandAvailable => _handListStateProvider?.IsNextHandAvailable ?? false;

        public bool IsPreviousHandAvailable => _handListStateProvider?.IsPreviousHandAvailable ?? false;

        public Streets CurrentStreet => _handStateProvider?.CurrentStreet ?? Streets.Preflop;

        public Streets LastStreet => _handStateProvider?.LastStreet ?? Streets.Preflop;

        public ICommand NextActionCommand => new RelayCommand(OnNextAction, () => IsNextActionAvailable);

        public ICommand PreviousActionCommand => new RelayCommand(OnPreviousAction, () => IsPreviousActionAvailable);

        public ICommand SkipToEndCommand => new RelayCommand(OnSkipToEnd, () => IsNextActionAvailable);

        public ICommand ResetCommand => new RelayCommand(OnReset, () => IsPreviousActionAvailable);

        /// <summary>
        /// Takes the street to jump to; streets the hand never reached are refused.
        /// </summary>
        public ICommand SwitchStreetCommand => new RelayCommand<Streets>(OnSwitchStreet, x => _handObserver != null && x <= LastStreet);

        public ICommand PlayCommand => new RelayCommand(OnPlay, () => !IsPlaying && IsNextActionAvailable);

        public ICommand StopCommand => new RelayCommand(OnStop, () => IsPlaying);

        public ICommand NextHandCommand => new RelayCommand(OnNextHand, () => IsNextHandAvailable);

        public ICommand PreviousHandCommand => new RelayCommand(OnPreviousHand, () => IsPreviousHandAvailable);

        public ReplayerNavigationViewModel OnHandNavigationObserverChanged(IReplayerHandNavigationObserver observer)
        {
            _handObserver = observer;
            return this;
        }

        public ReplayerNavigationViewModel OnHandNavigationStateProviderChanged(IReplayerHandNavigationStateProvider stateProvider)
        {
            if (_handStateProvider != null)
                _handStateProvider.StateUpdated -= OnStateUpdated;

            _handStateProvider = stateProvider;

            if (_handStateProvider != null)
                _handStateProvider.StateUpdated += OnStateUpdated;

            OnStateUpdated();
            return this;
        }

        public ReplayerNavigationViewModel OnHandListNavigationObserverChanged(IReplayerHandListNavigationObserver observer)
        {
            _handListObserver = observer;
            return this;
        }

        public ReplayerNavigationViewModel OnHandListNavigationStateProviderChanged(IReplayerHandListNavigationStateProvider stateProvider)
        {
            _handListStateProvider = stateProvider;
            OnStateUpdated();
            return this;
        }

        public void OnNextAction()
        {
            if (!IsNextActionAvailable)
                return;

            _handObserver?.OnNextAction();
            OnStateUpdated();
        }

        public void OnPreviousAction()
        {
            if (!IsPreviousActionAvailable)
                return;

            _handObserver?.OnPreviousAction();
            OnStateUpdated();
        }

        public void OnSwitchStreet(Streets street)
        {
            _handObserver?.OnSwitchStreet(street);
            OnStateUpdated();
        }

        public void OnSkipToEnd()
        {
            OnStop();
            _handObserver?.OnSkipToEnd();
            OnStateUpdated();
        }

        public void OnReset()
        {
            OnStop();
            _handObserver?.OnReset();
            OnStateUpdated();
        }

        public void OnNextHand()
        {
            if (!IsNextHandAvailable)
                return;

            _handListObserver?.OnNextHand();
            OnStateUpdated();
        }

        public void OnPreviousHand()
        {
            if (!IsPreviousHandAvailable)
                return;

            _handListObserver?.OnPreviousHand();
            OnStateUpdated();
        }

        /// <summary>
        /// Plays the hand from its current state, one action per interval; stops by itself at
        /// the last state.
        /// </summary>
        public void OnPlay()
        {
            if (IsPlaying)
                return;

            _playTimer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(Math.Max(1, ConfigReplayer.I.AutoPlayActionIntervalMs)) };
            _playTimer.Tick += OnPlayTimerTick;
            IsPlaying = true;
            _playTimer.Start();
        }

        public void OnStop()
        {
            if (_playTimer != null)
            {
                _playTimer.Stop();
                _playTimer.Tick -= OnPlayTimerTick;
                _playTimer = null;
            }

            if (IsPlaying)
                IsPlaying = false;
        }

        private void OnPlayTimerTick(object sender, EventArgs e)
        {
            if (IsNextActionAvailable)
                OnNextAction();

            if (!IsNextActionAvailable)
                OnStop();
        }

        private void OnStateUpdated()
        {
            RaisePropertyChanged(nameof(IsNextActionAvailable));
            RaisePropertyChanged(nameof(IsPreviousActionAvailable));
            RaisePropertyChanged(nameof(IsNextHandAvailable));
            RaisePropertyChanged(nameof(IsPreviousHandAvailable));
            RaisePropertyChanged(nameof(CurrentStreet));
            RaisePropertyChanged(nameof(LastStreet));
            CommandManager.InvalidateRequerySuggested();
        }
    }
}
