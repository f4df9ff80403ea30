/*
 * Drives a poker hand replay for a view. The constructor builds the hand's ordered list of states
 * and applies the first one. After that, the navigation methods step through the list by index.
 * SetHandState copies a state's pot, board, pot odds, seats and run-it-twice board into bindable
 * properties, and it can also run seat animations. The two AddAnimations methods add street-change
 * effects: chips slide to the pot, and board-card events fire. OnReplayerSizeChanged turns the
 * profile's fractional layout values into pixel positions and sizes for the current replayer size.
 */
using Common;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.DataView;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;
using ZenreVex.Replayer.Chips;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;


namespace ZenreVex.Replayer
{
    /// <summary>
    /// Represents hand for replayer with all its states.
    /// </summary>
    public class ReplayerHandViewModel : ObservableObject, 
        IReplayerHandNavigationStateProvider, 
        IReplayerHandNavigationObserver
    {
        /// <summary>
        /// Backing fields for the bindable properties below; each setter stores the value and
        /// raises PropertyChanged with the property's name.
        /// </summary>
        private Size m_replayerSize;
        private Point m_playingAreaVerticalOffset;
        private Point m_boardCardsStartPoint;
        private Point m_potStartPoint;
        private Point m_potChipsStartPoint;
        private double m_potFontSize;
        private double m_boardCardWidth;
        private double m_boardCardHeight;
        private List<Card> m_boardCards;
        private double m_pot;
        private List<List<ReplayerChip>> m_potChipHeaps;
        private double m_initialPot;
        private double m_chipWidth;
        private double m_colorMarkerWidth;
        private PotOdds m_potOdds;
        private bool m_isRunningTwice;
        private ReplayerRunItTwiceBoardViewModel m_runItTwiceBoard;

        /// <summary>
        /// Builds every state of the hand (see ReplayHandStatesHelper) and shows the first one.
        /// The look is the replayer profile chosen for the hand's room.
        /// </summary>
        public ReplayerHandViewModel(Hand hand, string nicknameOnPrefferedSeat, bool isMini)
        {
            Hand = hand;
            NicknameOnPrefferedSeat = nicknameOnPrefferedSeat;
            IsMini = isMini;
            TableSize = hand.TableSize;
            ReplayerProfile = ReplayerProfile.GetProfileForRoom(hand.Room);
            // The list must hold at least one state, because index 0 is read right away. Seats is
            // still null here, so this first SetHandState call creates the seat view models.
            HandStates = ReplayHandStatesHelper.GetStates(hand, nicknameOnPrefferedSeat);
            CurrentHandStateIndex = 0;
            SetHandState(HandStates[0], false);
        }

        public Hand Hand { get; set; }

        public string NicknameOnPrefferedSeat { get; set; }

        public bool IsMini { get; }

        public event Action<Streets> StreetCardsAnimated;
        public event Action<Streets> StreetCardsBackAnimated;

        public event Action<ReplayerHandViewModel, ReplayerHandStateChangedEventArgs> HandStateChanged;

        public ReplayerHandState CurrentHandState => HandStates[CurrentHandStateIndex];

        public List<ReplayerHandState> HandStates { get; set; }

        /// <summary>
        /// Table size passed to every seat view model and to each Arrange call when seats are laid
        /// out.
        /// </summary>
        public int TableSize;

        public ReplayerProfile ReplayerProfile { get; set; }

        public BitmapImage TableImage { get; set; }

        public List<ReplayerSeatViewModel> Seats { get; set; }

        /// <summary>
        /// Setting the size recomputes every scaled position and size before PropertyChanged fires,
        /// so handlers see a consistent layout.
        /// </summary>
        public Size ReplayerSize
        {
            get { return m_replayerSize; }
            set
            {
                m_replayerSize = value;
                OnReplayerSizeChanged();
                RaisePropertyChanged(nameof(ReplayerSize));
            }
        }

        public Point PlayingAreaVerticalOffset
        {
            get { return m_playingAreaVerticalOffset; }
            set
            {
                m_playingAreaVerticalOffset = value;
                RaisePropertyChanged(nameof(PlayingAreaVerticalOffset));
            }
        }

        public Point BoardCardsStartPoint
        {
            get { return m_boardCardsStartPoint; }
            set
            {
                m_boardCardsStartPoint = value;
                RaisePropertyChanged(nameof(BoardCardsStartPoint));
            }
        }

        public Point PotStartPoint
        {
            get { return m_potStartPoint; }
            set
            {
                m_potStartPoint = value;
                RaisePropertyChanged(nameof(PotStartPoint));
            }
        }

        public Point PotChipsStartPoint
        {
            get { return m_potChipsStartPoint; }
            set
            {
                m_potChipsStartPoint = value;
                RaisePropertyChanged(nameof(PotChipsStartPoint));
            }
        }

        public double PotFontSize
        {
            get { return m_potFontSize; }
            set
            {
                m_potFontSize = value;
                RaisePropertyChanged(nameof(PotFontSize));
            }
        }

        public double BoardCardWidth
        {
            get { return m_boardCardWidth; }
            set
            {
                m_boardCardWidth = value;
                RaisePropertyChanged(nameof(BoardCardWidth));
            }
        }

        public double BoardCardHeight
        {
            get { return m_boardCardHeight; }
            set
            {
                m_boardCardHeight = value;
                RaisePropertyChanged(nameof(BoardCardHeight));
            }
        }

        public List<Card> BoardCards
        {
            get { return m_boardCards; }
            set
            {
                m_boardCards = value;
                RaisePropertyChanged(nameof(BoardCards));
            }
        }

        public double Pot
        {
            get { return m_pot; }
            set
            {
                m_pot = value;
                RaisePropertyChanged(nameof(Pot));
            }
        }

        public List<List<ReplayerChip>> PotChipHeaps
        {
            get { return m_potChipHeaps; }
            set
            {
                m_potChipHeaps = value;
                RaisePropertyChanged(nameof(PotChipHeaps));
            }
        }

        public double InitialPot
        {
            get { return m_initialPot; }
            set
            {
                m_initialPot = value;
                RaisePropertyChanged(nameof(InitialPot));
            }
        }

        /// <summary>
        /// Callers update this only after SetHandState and the animation methods return, so during
        /// those calls it still points at the state being left.
        /// </summary>
        public int CurrentHandStateIndex { get; set; }

        public double ChipWidth
        {
            get { return m_chipWidth; }
            set
            {
                m_chipWidth = value;
                RaisePropertyChanged(nameof(ChipWidth));
            }
        }

        public double ColorMarkerWidth
        {
            get { return m_colorMarkerWidth; }
            set
            {
                m_colorMarkerWidth = value;
                RaisePropertyChanged(nameof(ColorMarkerWidth));
            }
        }

        public PotOdds PotOdds
        {
            get { return m_potOdds; }
            set
            {
                m_potOdds = value;
                RaisePropertyChanged(nameof(PotOdds));
            }
        }

        public bool IsRunningTwice
        {
            get { return m_isRunningTwice; }
            set
            {
                m_isRunningTwice = value;
                RaisePropertyChanged(nameof(IsRunningTwice));
            }
        }

        public ReplayerRunItTwiceBoardViewModel RunItTwiceBoard
        {
            get { return m_runItTwiceBoard; }
            set
            {
                m_runItTwiceBoard = value;
                RaisePropertyChanged(nameof(RunItTwiceBoard));
            }
        }

        /// <summary>
        /// Applies a state to every displayed property. When animated is true, it also animates
        /// each seat from the current state to the new one. Errors are logged and swallowed, so a
        /// failed step leaves the properties partly updated.
        /// </summary>
        public void SetHandState(ReplayerHandState handState, bool animated)
        {
            try
            {
                // Shows big blinds or amounts depending on the config, rounded to two decimals
                // before the Rounded extension is applied.
                Pot = (ConfigReplayer.I.ShowBbsInsteadOfAmounts ? Math.Round(handState.PotInBB, 2) : Math.Round(handState.Pot, 2)).Rounded();

                // Chip heaps always come from the raw InitialPot amount, not the big-blind figure,
                // and are capped by the profile's heap and chip limits.
                PotChipHeaps = ChipHelper.GetChipHeaps(ChipHelper.GetChips(handState.InitialPot.Rounded(), this.ReplayerProfile.Chips), this.ReplayerProfile.MaxChipHeapsInPot, this.ReplayerProfile.MaxChipsInHeap);
                InitialPot = (ConfigReplayer.I.ShowBbsInsteadOfAmounts ? Math.Round(handState.InitialPotInBB, 2) : Math.Round(handState.InitialPot, 2)).Rounded();
                // The board is copied into a new list, so the view never holds the state's own
                // list; a null board stays null.
                BoardCards = handState.BoardCards != null ? handState.BoardCards.ToList() : null;
                PotOdds = handState.PotOdds;

                // Seat view models are created once, from the first state applied. Later states
                // update them by position, which assumes every state lists seats in the same order
                // and count.
                if (Seats == null)
                {
                    Seats = handState.Seats.Select(a => new ReplayerSeatViewModel(a, this.ReplayerProfile, this.TableSize, this)).ToList();
                }
                else
                {
                    for (var i = 0; i < handState.Seats.Count; i++)
                    {
                        Seats[i].SetState(handState.Seats[i]);

                        if (animated)
                        {
                            // CurrentHandStateIndex still refers to the old state here. Comparing
                            // StateIndex values picks the forward or backward animation: for
                            // example, old 3 against new 4 runs AnimateStateSwitchToNext.
                            if (HandStates[CurrentHandStateIndex].StateIndex < handState.StateIndex)
                            {
                                Seats[i].AnimateStateSwitchToNext(HandStates[CurrentHandStateIndex].Seats[i],
                                    handState.Seats[i]);
                            }
                            else
                            {
                                Seats[i].AnimateStateSwitchToPrevious(HandStates[CurrentHandStateIndex].Seats[i],
                                    handState.Seats[i]);
                            }
                        }
                    }
                }

                IsRunningTwice = handState.IsRunningTwice;
                // A fresh run-it-twice board is built for each such state and sized at once with
                // the current ReplayerSize. When the flag is false, the existing board object is
                // not replaced.
                if (IsRunningTwice)
                {
                    RunItTwiceBoard = new ReplayerRunItTwiceBoardViewModel(handState.RunItTwiceBoardState);
                    RunItTwiceBoard?.OnReplayerSizeChanged(this.ReplayerSize, this.ReplayerProfile);
                }

                // Event arguments carry the previous state (null if the index is out of range),
                // the new state, and whether navigation moved forward by StateIndex.
                HandStateChanged?.Invoke(this, new ReplayerHandStateChangedEventArgs(
                    CurrentHandStateIndex >= 0 && CurrentHandStateIndex < HandStates.Count
                        ? HandStates[CurrentHandStateIndex]
                        : null,
                    handState,
                    HandStates[CurrentHandStateIndex].StateIndex < handState.StateIndex));
            }
            catch (Exception exception)
            {
                LogSessions.Main.LogException("in ReplayerHandViewModel.SetHandState", exception);
            }
        }

        /// <summary>
        /// Runs the extra forward effects after SetHandState: when the street advances, bets move
        /// to the pot and the street-cards event fires. It also empties the pot display on the
        /// final state. It expects the previous state to contain a seat state for every displayed
        /// nickname.
        /// </summary>
        public void AddAnimationsToNextState(ReplayerHandState prevHandState, ReplayerHandState newHandState)
        {
            try
            {
                if (newHandState != null && prevHandState != null)
                {
                    // Comparison is on the Streets enum's order, so chips move to the pot only
                    // when a new street begins, not on every action.
                    if (newHandState.Street > prevHandState.Street)
                    {
                        Seats?.NotNull().ForEach(
                            x =>
                            {
                                var seat = prevHandState.GetSeatState(x.Nickname);
                                // A seat animates chips into the pot if its last action on the old
                                // street involved money, or if it still has chips shown in front
                                // of it.
                                if (seat.Action == PlayerAction.Call ||
                                    seat.Action == PlayerAction.Bet ||
                                    seat.Action == PlayerAction.RaiseCallTo ||
                                    seat.Action == PlayerAction.ShowDown ||
                                    seat.Action == PlayerAction.CollectFromSidepot ||
                                    seat.Action == PlayerAction.CollectFromPot ||
                                    seat.Action == PlayerAction.Refund ||
                                    seat.Action == PlayerAction.Win ||
                                    x.ChipsAmount > 0)
                                {
                                    // The previous street's bet is restored as the chip amount
                                    // first, so the animation moves the right stack toward
                                    // PotChipsStartPoint.
                                    x.ChipsAmount = seat.BetAmount.Rounded();
                                    x.RaiseChipsToPotAnimated(this.PotChipsStartPoint);
                                }
                                // Applied to every seat, not only to seats that animated, and uses
                                // the same big-blind or amount switch and two-decimal rounding as
                                // the pot.
                                x.BetAmount = (ConfigReplayer.I.ShowBbsInsteadOfAmounts
                                    ? Math.Round(seat.BetAmountInBB, 2)
                                    : Math.Round(seat.BetAmount, 2)).Rounded();
                            });
                        // Raised with the new street so the view can deal that street's board
                        // cards.
                        this.StreetCardsAnimated?.Invoke(newHandState.Street);
                    }
                }

                // On the final state the pot text and chips are cleared, presumably because the
                // pot has been paid out to the winners.
                if (newHandState != null && newHandState.IsFinalState)
                {
                    Pot = 0;
                    InitialPot = 0;
                    PotChipHeaps = null;
                }
            }
            catch (Exception exception)
            {
                LogSessions.Replayer.LogException("in Replayer.AddAnimationsToNextState", exception);
            }
        }

        /// <summary>
        /// Runs the backward effect after SetHandState when stepping back to an earlier street. It
        /// puts back the later street's board so the view can animate those cards away.
        /// prevHandState is the state being left, not the earlier one.
        /// </summary>
        public void AddAnimationsToPreviosState(ReplayerHandState prevHandState, ReplayerHandState newHandState)
        {
            try
            {
                if (prevHandState != null && newHandState.Street < prevHandState.Street)
                {
                    // This replaces the board SetHandState just set from the earlier state. The
                    // cards stay visible until the view handles StreetCardsBackAnimated.
                    BoardCards = prevHandState.BoardCards.ToList();
                    // The event carries the street being left, so the view knows which cards to
                    // take back.
                    StreetCardsBackAnimated?.Invoke(prevHandState.Street);
                }
            }
            catch (Exception exception)
            {
                LogSessions.Replayer.LogException("in Replayer.AddAnimationsToPreviosState", exception);
            }
        }

        /// <summary>
        /// Profile layout values are fractions of the replayer size. For example, a width of 800
        /// and a profile ChipWidth of 0.03 give ChipWidth 24.
        /// </summary>
        public void OnReplayerSizeChanged()
        {
            try
            {
                var size = ReplayerSize;

                PotStartPoint = this.ReplayerProfile.PotTopLeftCorner.Scale(size.Width, size.Height);
                PotChipsStartPoint = this.ReplayerProfile.PotChipsStartPoint.Scale(size.Width, size.Height);
                ChipWidth = size.Width * this.ReplayerProfile.ChipWidth;
                ColorMarkerWidth = size.Width * this.ReplayerProfile.ColorMarkerWidth;
                // Seats and the run-it-twice board get the same size and profile, so every element
                // scales together.
                RunItTwiceBoard?.OnReplayerSizeChanged(size, this.ReplayerProfile);

                // Passes whether the hand is Omaha to each seat's Arrange call, along with the
                // size, profile and table size.
                Seats?.ForEach(x => x?.Arrange(size, this.ReplayerProfile, this.TableSize, this.Hand.IsOmaha));
                if (this.ReplayerProfile != null)
                {
                    BoardCardWidth = this.ReplayerProfile.BoardCardWidth * size.Width;
                    // The height comes from the scaled width times CardView's fixed ratio, so
                    // board cards keep their proportions whatever the window shape.
                    BoardCardHeight = this.BoardCardWidth * CardView.HeightToWidthRatio;
                    BoardCardsStartPoint = this.ReplayerProfile.BoardTopLeftCorner.Scale(size.Width, size.Height);
                }
            }
            catch (Exception exception)
            {
                LogSessions.Main.LogException("in ReplayerHandViewModel.OnReplayerSizeChanged", exception);
            }
        }

        #region IReplayerHandNavigationStateProvider implementation

        public Streets CurrentStreet => this.CurrentHandState.Street;
        /// <summary>
        /// With five states, valid indexes are 0 to 4, so this is true while the index is below 4.
        /// </summary>
        public bool IsNextActionAvailable => this.CurrentHandStateIndex < this.HandStates.Count - 1;
        public bool IsPreviousActionAvailable => this.CurrentHandStateIndex > 0;
        public Streets LastStreet => this.Hand.LastStreet;

        public event Action StateUpdated;

        #endregion


        #region IReplayerHandNavigationObserver implementation

        /// <summary>
        /// Callers should check IsNextActionAvailable first; reading index plus one past the end
        /// throws outside any try block. The old index is still in use while animations run, so
        /// both methods see the state being left before the increment.
        /// </summary>
        public void OnNextAction()
        {
            var newState = this.HandStates[this.CurrentHandStateIndex + 1];
            this.SetHandState(newState, true);
            this.AddAnimationsToNextState(this.HandStates[this.CurrentHandStateIndex], newState);
            this.CurrentHandStateIndex++;
        }

        /// <summary>
        /// Mirror of OnNextAction. It needs IsPreviousActionAvailable, and it decrements the index
        /// only after the animation methods compare the old and new states.
        /// </summary>
        public void OnPreviousAction()
        {
            var newState = this.HandStates[this.CurrentHandStateIndex - 1];
            this.SetHandState(newState, true);
            this.AddAnimationsToPreviosState(this.HandStates[this.CurrentHandStateIndex], newState);
            this.CurrentHandStateIndex--;
        }

        /// <summary>
        /// Jumps without animation to the first state of the requested street. If no state has that
        /// street, nothing changes.
        /// </summary>
        public void OnSwitchStreet(Streets street)
        {
            var state = this.HandStates.FirstOrDefault(x => x.Street == street);
            if (state != null)
            {
                this.SetHandState(state, false);
                // IndexOf finds the same state FirstOrDefault returned, because both scan the list
                // from the start.
                this.CurrentHandStateIndex = this.HandStates.IndexOf(state);
            }
        }

        /// <summary>
        /// Applies the last state without animation. The final-state pot clearing in
        /// AddAnimationsToNextState does not run on this path.
        /// </summary>
        public void OnSkipToEnd()
        {
            this.SetHandState(this.HandStates.Last(), false);
            this.CurrentHandStateIndex = this.HandStates.Count - 1;
        }

        /// <summary>
        /// Returns to the first state without animation. The seat view models are reused, not
        /// rebuilt.
        /// </summary>
        public void OnReset()
        {
            this.SetHandState(this.HandStates[0], false);
            this.CurrentHandStateIndex = 0;
        }

        #endregion
    }
}
