/*
 * Holds the displayed state of one seat in a hand replayer, raises property-change notifications
 * for data binding, and raises events that tell the view which chip, action and fold animations to
 * play. The constructor copies a ReplayerSeatState in through SetState. Arrange then turns the
 * profile's fractional seat coordinates into pixel bounds for cards, chips, dealer chip and colour
 * marker, and sets font sizes. AnimateStateSwitchToNext and AnimateStateSwitchToPrevious compare
 * two seat states and choose which events to fire. Setting ChipsAmount rebuilds the chip heaps
 * from the profile's chip set, so ReplayerProfile must already be assigned when a bet is set.
 */
#pragma warning disable SA1402
namespace ZenreVex.Replayer
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.CompilerServices;
    using System.Windows;

    using global::Common;

    using DataView;

    using ZenreVex.Poker;
    using ZenreVex.Replayer.Chips;
    using Config;

    public class ReplayerSeatViewModel: ObservableObject
    {
        #region Chips amount animation

        /// <summary>
        /// Raised by AnimateStateSwitchToNext when the seat's bet goes from zero to a nonzero
        /// amount.
        /// </summary>
        public event System.Action ChipsAnimated;

        /// <summary>
        /// Raised when stepping back to a state with no bet, after SetBetAmount has restored the
        /// bet of the state being left.
        /// </summary>
        public event System.Action ChipsBackAnimated;

        /// <summary>
        /// Raised only through RaiseChipsToPotAnimated, which passes the pot centre the chips
        /// travel to.
        /// </summary>
        public event System.Action<Point> ChipsToPotAnimated;

        /// <summary>
        /// Raised when stepping back out of a board-dealing state while the seat still has a bet;
        /// it receives the parent hand's PotChipsStartPoint.
        /// </summary>
        public event System.Action<Point> ChipsToPotBackAnimated;

        /// <summary>
        /// In this class the winner event is always raised with the rounded won-pot amount as
        /// wonChips and 0 as wonAmount.
        /// </summary>
        public delegate void OnChipsToWinnerAnimated(double wonChips, double wonAmount);

        /// <summary>
        /// Shared by both extra-chips events. deltaChipsAmount is the raw difference between two
        /// bet amounts. deltaBetAmount is either SetBetAmount's return value or 0.
        /// </summary>
        public delegate void OnExtraChipsAnimated(double deltaChipsAmount, double deltaBetAmount);

        public event OnExtraChipsAnimated ExtraChipsAnimated;

        public event OnExtraChipsAnimated ExtraChipsBackAnimated;

        public event OnChipsToWinnerAnimated ChipsToWinnerAnimated;

        #endregion

        #region State change animation

        /// <summary>
        /// Receives the LastActionType of whichever state has DidActionLast set, in either
        /// direction of stepping.
        /// </summary>
        public event System.Action<ActionTypes> ActionAnimated;

        /// <summary>
        /// Carries no value and fires in both directions whenever the two states differ in
        /// IsActive.
        /// </summary>
        public event System.Action IsActiveAnimated;

        /// <summary>
        /// Fires only on the change from not folded to folded; FoldBackAnimated covers the reverse.
        /// </summary>
        public event System.Action FoldAnimated;

        public event System.Action FoldBackAnimated;

        #endregion


        #region Instance fields

        /// <summary>
        /// Used by AnimateStateSwitchToPrevious to get the pot's chip start point.
        /// </summary>
        private ReplayerHandViewModel parentHandViewModel;

        /// <summary>
        /// Public field with no change notification. SetState assigns it, and Arrange uses it as
        /// the key for profile.GetSeatData, so it must be set before Arrange runs.
        /// </summary>
        public int SeatNmb;

        /// <summary>
        /// Supplies the chip denominations and the heap limits that the ChipsAmount setter uses to
        /// build ChipHeaps.
        /// </summary>
        private ReplayerProfile replayerProfile;

        private bool isBetAmountToTheLeftOfChips;

        private Common.RectViewModel seatBounds;

        private List<ReplayerCardViewModel> hiddenCards;

        private List<ReplayerCardViewModel> visibleCards;

        private Point chipsLeftBottomCorner;

        private Point dealerChipPoint;

        private double chipWidth;

        private double cardWidth;

        private double nicknameFontSize;

        private double stacksizeFontSize;

        private double actionFontSize;

        private double positionFontSize;

        private string stacksizeForeground;

        private double stacksize;

        private string nickname;

        private double betAmount;

        private double chipsAmount;

        /// <summary>
        /// Outer list is the heaps and each inner list is the chips stacked in one heap; the
        /// ChipsAmount setter replaces the whole structure.
        /// </summary>
        private List<List<ReplayerChip>> chipHeaps;

        private Positions position;

        private bool isDealer;

        private bool isFolded;

        private bool isActive;

        private bool isCardsVisible;

        private bool isCardsHidden;

        private List<Card> pocketCards;

        private string colorMarker;

        private Point colorMarkerTopLeft;

        /// <summary>
        /// Null when the state carries no equity value.
        /// </summary>
        private double? equity;

        #endregion

        #region Constructor

        /// <summary>
        /// A seat shown from the given state with the profile's chips; Arrange lays it out once
        /// the replayer size is known.
        /// </summary>
        public ReplayerSeatViewModel(ReplayerSeatState state, ReplayerProfile replayerProfile, int tableSize, ReplayerHandViewModel parentHandViewModel)
        {
            // The profile is assigned before SetState because SetState reaches the ChipsAmount
            // setter, which reads ReplayerProfile.Chips and the heap limits.
            this.ReplayerProfile = replayerProfile;
            this.ParentHandViewModel = parentHandViewModel;
            this.SetState(state);
        }

        #endregion

        #region Instance properties

        public ReplayerHandViewModel ParentHandViewModel
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => this.parentHandViewModel;

            [MethodImpl(MethodImplOptions.NoInlining)]
            set => this.parentHandViewModel = value;
        }

        public ReplayerProfile ReplayerProfile
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => this.replayerProfile;

            [MethodImpl(MethodImplOptions.NoInlining)]
            set => this.replayerProfile = value;
        }

        public bool IsBetAmountToTheLeftOfChips
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => this.isBetAmountToTheLeftOfChips;

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.isBetAmountToTheLeftOfChips = value;
                this.RaisePropertyChanged(nameof(this.IsBetAmountToTheLeftOfChips));
            }
        }

        public Common.RectViewModel SeatBounds
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => this.seatBounds;

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.seatBounds = value; this.RaisePropertyChanged(nameof(this.SeatBounds));
            }
        }

        public List<ReplayerCardViewModel> HiddenCards
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => this.hiddenCards;

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.hiddenCards = value; this.RaisePropertyChanged(nameof(this.HiddenCards));
            }
        }

        public List<ReplayerCardViewModel> VisibleCards
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => this.visibleCards;

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.visibleCards = value; this.RaisePropertyChanged(nameof(this.VisibleCards));
            }
        }

        public Point ChipsLeftBottomCorner
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => this.chipsLeftBottomCorner;

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.chipsLeftBottomCorner = value; this.RaisePropertyChanged(nameof(this.ChipsLeftBottomCorner));
            }
        }

        public Point DealerChipPoint
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => this.dealerChipPoint;

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.dealerChipPoint = value; this.RaisePropertyChanged(nameof(this.DealerChipPoint));
            }
        }

        public double ChipWidth
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => this.chipWidth;

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.chipWidth = value; this.RaisePropertyChanged(nameof(this.ChipWidth));
            }
        }

        public double CardWidth
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => this.cardWidth;

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.cardWidth = value; this.RaisePropertyChanged(nameof(this.CardWidth));
            }
        }

        public double NicknameFontSize
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => this.nicknameFontSize;

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.nicknameFontSize = value; this.RaisePropertyChanged(nameof(this.NicknameFontSize));
            }
        }

        public double StacksizeFontSize
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => this.stacksizeFontSize;

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.stacksizeFontSize = value; this.RaisePropertyChanged(nameof(this.StacksizeFontSize));
            }
        }

        public double ActionFontSize
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => this.actionFontSize;

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.actionFontSize = value; this.RaisePropertyChanged(nameof(this.ActionFontSize));
            }
        }

        public double PositionFontSize
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => this.positionFontSize;

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.positionFontSize = value; this.RaisePropertyChanged(nameof(this.PositionFontSize));
            }
        }

        public string StacksizeForeground
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => this.stacksizeForeground;

            // Stores the value without raising PropertyChanged, so a change made after a binding
            // has read it is not announced.
            [MethodImpl(MethodImplOptions.NoInlining)]
            set => this.stacksizeForeground = value;
        }

        public double Stacksize
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => this.stacksize;

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Compared with tolerance: a value almost equal to the old one is still stored,
                // but no notification is raised, so tiny rounding changes do not trigger UI
                // updates.
                bool raisePropertyChangedNeeded = !this.stacksize.IsAlmostEqual(value);
                this.stacksize = value;

                if (raisePropertyChangedNeeded)
                    this.RaisePropertyChanged(nameof(this.Stacksize));
            }
        }

        public string Nickname
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => this.nickname;

            // Like StacksizeForeground and IsDealer, this setter raises no notification.
            [MethodImpl(MethodImplOptions.NoInlining)]
            set => this.nickname = value;
        }

        public double BetAmount
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => this.betAmount;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Same tolerance rule as Stacksize: the value is stored either way, and
                // notification happens only on a real change.
                bool raisePropertyChangedNeeded = !this.betAmount.IsAlmostEqual(value);
                this.betAmount = value;
                
                if (raisePropertyChangedNeeded) 
                    this.RaisePropertyChanged(nameof(this.BetAmount));
            }
        }

        public double ChipsAmount
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => this.chipsAmount;

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // A near-equal amount returns early, before the expensive heap rebuild and before
                // any notification.
                bool raisePropertyChangedNeeded = !this.chipsAmount.IsAlmostEqual(value);
                this.chipsAmount = value;
                if (!raisePropertyChangedNeeded) return;

                // Splits the amount into chips of the profile's denominations, then groups them
                // into at most MaxChipHeapsInBet heaps of at most MaxChipsInHeap chips. The
                // ChipHeaps setter raises its own notification before ChipsAmount's.
                this.ChipHeaps = ChipHelper.GetChipHeaps(ChipHelper.GetChips(value, this.ReplayerProfile.Chips),
                    this.ReplayerProfile.MaxChipHeapsInBet, this.ReplayerProfile.MaxChipsInHeap);
                this.RaisePropertyChanged(nameof(this.ChipsAmount));
            }
        }

        public List<List<ReplayerChip>> ChipHeaps
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => this.chipHeaps;

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.chipHeaps = value; this.RaisePropertyChanged(nameof(this.ChipHeaps));
            }
        }

        public Positions Position
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => this.position;

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                bool raisePropertyChangedNeeded = value != this.position;
                this.position = value;

                if (raisePropertyChangedNeeded)
                    this.RaisePropertyChanged(nameof(this.Position));
            }
        }

        public bool IsDealer
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => this.isDealer;

            // No notification is raised, so the dealer flag is only picked up when a binding reads
            // it.
            [MethodImpl(MethodImplOptions.NoInlining)]
            set => this.isDealer = value;
        }

        public bool IsFolded
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => this.isFolded;

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                bool raisePropertyChangedNeeded = value != this.isFolded;
                this.isFolded = value;

                if (raisePropertyChangedNeeded)
                    this.RaisePropertyChanged(nameof(this.IsFolded));
            }
        }

        public bool IsActive
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => this.isActive;

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                bool raisePropertyChangedNeeded = value != this.isActive;
                this.isActive = value;

                if (raisePropertyChangedNeeded)
                    this.RaisePropertyChanged(nameof(this.IsActive));
            }
        }

        public bool IsCardsVisible
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => this.isCardsVisible;

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                bool raisePropertyChangedNeeded = value != this.isCardsVisible;
                this.isCardsVisible = value;

                if (raisePropertyChangedNeeded)
                    this.RaisePropertyChanged(nameof(this.IsCardsVisible));
            }
        }

        public bool IsCardsHidden
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => this.isCardsHidden;

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                bool raisePropertyChangedNeeded = value != this.isCardsHidden;
                this.isCardsHidden = value;

                if (raisePropertyChangedNeeded)
                    this.RaisePropertyChanged(nameof(this.IsCardsHidden));
            }
        }

        public List<Card> PocketCards
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => this.pocketCards;

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Compares list references, not contents, so assigning a new list with the same
                // cards still raises PropertyChanged.
                bool raisePropertyChangedNeeded = value != this.pocketCards;
                this.pocketCards = value;

                if (raisePropertyChangedNeeded)
                    this.RaisePropertyChanged(nameof(this.PocketCards));
            }
        }

        public string ColorMarker
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => this.colorMarker;

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // String inequality in C# compares values, so reassigning an equal marker string
                // raises nothing.
                bool raisePropertyChangedNeeded = value != this.colorMarker;
                this.colorMarker = value;
                
                if (raisePropertyChangedNeeded)
                    this.RaisePropertyChanged(nameof(this.ColorMarker));
            }
        }

        public Point ColorMarkerTopLeft
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => this.colorMarkerTopLeft;

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Raises PropertyChanged on every set, even when the point is unchanged; the same
                // holds for Equity and the geometry properties above.
                this.colorMarkerTopLeft = value;
                this.RaisePropertyChanged(nameof(this.ColorMarkerTopLeft));
            }
        }

        public double? Equity
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => this.equity; 

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.equity = value;
                this.RaisePropertyChanged(nameof(this.Equity));
            }
        }

        #endregion

        #region Instance methods

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetState(ReplayerSeatState state)
        {
            // Stack is shown either in big blinds or as an amount, depending on the global
            // replayer config, and is rounded before the tolerance check in the setter.
            this.Stacksize = ConfigReplayer.I.ShowBbsInsteadOfAmounts ? state.StacksizeInBB.Rounded() : state.Stacksize.Rounded();
            this.Nickname = state.Nickname;
            // Sets both the displayed bet and the chip amount used for the chip heaps; its return
            // value is not needed here.
            this.SetBetAmount(state);
            this.Position = state.Player.Position;
            this.IsDealer = state.IsDealer;
            this.IsFolded = state.IsFolded;

            this.IsActive = state.IsActive;
            this.IsCardsVisible = state.IsCardsVisible;
            this.IsCardsHidden = state.IsCardsHidden;
            // Null when the state has no pocket cards, which makes Arrange leave VisibleCards
            // null.
            this.PocketCards = state.PocketCards?.Cards;
            // Arrange reads SeatNmb to look up this seat's layout, so call it after SetState.
            this.SeatNmb = state.SeatNmb;
            this.ColorMarker = state.ColorMarker;
            this.Equity = state.EquityPercents;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public double SetBetAmount(ReplayerSeatState state)
        {
            double oldBetValue = this.BetAmount;
            // The displayed bet follows the big-blind setting, while the next line always builds
            // chips from the raw amount. The chip heaps therefore show real money even in
            // big-blind mode.
            this.BetAmount = (ConfigReplayer.I.ShowBbsInsteadOfAmounts ? state.BetAmountInBB : state.BetAmount).Rounded();
            this.ChipsAmount = state.BetAmount.Rounded();
            // Returns the change in the displayed bet. For example, if 2.5 was shown and the
            // state's bet is 7.5 in amount mode, this returns 5.
            return this.BetAmount - oldBetValue;
        }

        /// <summary>
        /// Moves forward one step. The events here are invoked without a null check, so each one
        /// fired needs a subscriber attached before this runs.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AnimateStateSwitchToNext(ReplayerSeatState prevState, ReplayerSeatState curState)
        {
            // On the final state only the winner animation plays, with the rounded won-pot amount;
            // the early return skips the bet, action and fold checks.
            if (curState.ParentHandState.IsFinalState)
            {
                this.ChipsToWinnerAnimated(curState.AmountInWonPot.Rounded(), 0);
                return;
            }

            // Bet animations run only when the new bet is nonzero and differs from the old one. A
            // bet that drops to zero, such as one collected into the pot, triggers nothing here.
            if (!curState.BetAmount.IsAlmostZero() && !curState.BetAmount.IsAlmostEqual(prevState.BetAmount))
            {
                // A first bet on the street animates a fresh stack of chips. A raise over an
                // existing bet animates only the extra chips.
                if (prevState.BetAmount.IsAlmostZero())
                {
                    this.ChipsAnimated();
                }
                else
                {
                    // The first argument is the raw bet increase. SetBetAmount(prevState) first
                    // puts the seat back on the previous bet, then its return value is passed as
                    // the change in the displayed bet.
                    this.ExtraChipsAnimated(curState.BetAmount - prevState.BetAmount, SetBetAmount(prevState));
                }
            }
            // The remaining checks are independent, so a single step can fire the action,
            // active-state and fold events together.
            if (curState.DidActionLast) this.ActionAnimated(curState.LastActionType);
            if (curState.IsActive != prevState.IsActive) this.IsActiveAnimated();
            if (curState.IsFolded && !prevState.IsFolded) this.FoldAnimated();
        }

        /// <summary>
        /// Moves back one step. prevState is the state being restored and curState the one being
        /// left, judging by the checks below.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AnimateStateSwitchToPrevious(ReplayerSeatState prevState, ReplayerSeatState curState)
        {
            // Leaving the final state plays no reverse animation.
            if (prevState.ParentHandState.IsFinalState) return;

            // Stepping back out of a board-dealing state returns any bet the seat still has from
            // the pot area to the seat.
            if (prevState.ParentHandState.IsBoardDealingState)
            {
                if (!curState.BetAmount.IsAlmostZero())
                    this.ChipsToPotBackAnimated(this.ParentHandViewModel.PotChipsStartPoint);
            }
            else if (!curState.BetAmount.IsAlmostEqual(prevState.BetAmount))
            {
                // When the bet of the state being left is zero, the previous bet is restored
                // first, so the chips animating back already show the right amount.
                if (curState.BetAmount.IsAlmostZero())
                {
                    this.SetBetAmount(prevState);
                    this.ChipsBackAnimated();
                }
                else
                {
                    // Passes the raw difference as the chip delta and 0 as the bet delta. For
                    // example, 30 in curState and 10 in prevState gives 20.
                    this.ExtraChipsBackAnimated(curState.BetAmount - prevState.BetAmount, 0);
                }
            }

            // The order here differs from the forward direction: the fold check comes before the
            // active check.
            if (prevState.DidActionLast) this.ActionAnimated(prevState.LastActionType);
            if (!curState.IsFolded && prevState.IsFolded) this.FoldBackAnimated();
            if (curState.IsActive != prevState.IsActive) this.IsActiveAnimated();
        }

        /// <summary>
        /// Coordinates in the profile's seat data are fractions of the replayer size and are
        /// multiplied by the current width and height.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Arrange(Size replayerSize, ReplayerProfile profile, int tableSize, bool isOmaha)
        {
            // When the profile has no layout for this seat number and table size, the method does
            // nothing and the previous layout remains.
            var seatData = profile.GetSeatData(this.SeatNmb, tableSize);
            double backgroundWidth = replayerSize.Width;
            double backgroundHeight = replayerSize.Height;

            if (seatData != null)
            {
                // For example, a seat X of 0.25 in an 800-pixel-wide replayer places the seat's
                // left edge at 200.
                this.SeatBounds = new Common.RectViewModel(new Rect(
                    seatData.SeatPosition.X * replayerSize.Width,
                    seatData.SeatPosition.Y * replayerSize.Height,
                    profile.SeatWidth * replayerSize.Width,
                    profile.SeatHeight * replayerSize.Height));

                // Hidden card backs are built for all seats. Hold'em gets two and Omaha four, each
                // at its own profile position.
                this.HiddenCards = !isOmaha
                        ?
                        new List<ReplayerCardViewModel>
                        {
                            new ReplayerCardViewModel
                            {
                                // The card height is the card width times
                                // CardView.HeightToWidthRatio, scaled by the background width
                                // rather than the height. Cards therefore keep their shape when
                                // the replayer is stretched unevenly.
                                IsHidden = true,
                                Bounds = new Rect(seatData
                                    .HiddenHoldemCard1.X * backgroundWidth,
                                    seatData.HiddenHoldemCard1.Y * backgroundHeight,
                                    profile.HiddenHoldemCardWidth * backgroundWidth,
                                    profile.HiddenHoldemCardWidth * CardView.HeightToWidthRatio * backgroundWidth)
                            },
                            new ReplayerCardViewModel
                            {
                                IsHidden = true,
                                Bounds = new Rect(seatData
                                    .HiddenHoldemCard2.X * backgroundWidth,
                                    seatData.HiddenHoldemCard2.Y * backgroundHeight,
                                    profile.HiddenHoldemCardWidth * backgroundWidth,
                                    profile.HiddenHoldemCardWidth * CardView.HeightToWidthRatio * backgroundWidth)
                            }
                        }
                        :
                        new List<ReplayerCardViewModel>
                        {
                            new ReplayerCardViewModel
                            {
                                // Omaha card backs use the Hold'em hidden-card width from the
                                // profile, so they are the same size as the Hold'em backs.
                                IsHidden = true,
                                Bounds = new Rect(seatData
                                    .HiddenOmahaCard1.X * backgroundWidth,
                                    seatData.HiddenOmahaCard1.Y * backgroundHeight,
                                    profile.HiddenHoldemCardWidth * backgroundWidth,
                                    profile.HiddenHoldemCardWidth * CardView.HeightToWidthRatio * backgroundWidth)
                            },
                            new ReplayerCardViewModel
                            {
                                IsHidden = true,
                                Bounds = new Rect(seatData
                                    .HiddenOmahaCard2.X * backgroundWidth,
                                    seatData.HiddenOmahaCard2.Y * backgroundHeight,
                                    profile.HiddenHoldemCardWidth * backgroundWidth,
                                    profile.HiddenHoldemCardWidth * CardView.HeightToWidthRatio * backgroundWidth)
                            },
                            new ReplayerCardViewModel
                            {
                                IsHidden = true,
                                Bounds = new Rect(seatData
                                    .HiddenOmahaCard3.X * backgroundWidth,
                                    seatData.HiddenOmahaCard3.Y * backgroundHeight,
                                    profile.HiddenHoldemCardWidth * backgroundWidth,
                                    profile.HiddenHoldemCardWidth * CardView.HeightToWidthRatio * backgroundWidth)
                            },
                            new ReplayerCardViewModel
                            {
                                IsHidden = true,
                                Bounds = new Rect(seatData
                                    .HiddenOmahaCard4.X * backgroundWidth,
                                    seatData.HiddenOmahaCard4.Y * backgroundHeight,
                                    profile.HiddenHoldemCardWidth * backgroundWidth,
                                    profile.HiddenHoldemCardWidth * CardView.HeightToWidthRatio * backgroundWidth)
                            }
                        };

                // Shown cards need two pocket cards for Hold'em and four for Omaha. With fewer,
                // no cards are shown.
                this.VisibleCards = !(this.PocketCards?.Count >= (isOmaha ? 4 : 2))
                    ? null
                    : !isOmaha
                        ? new List<ReplayerCardViewModel>
                        {
                            new ReplayerCardViewModel
                            {
                                // Pocket cards are assigned to the shown card positions in list
                                // order. Indexes 0 to 3 are reached only after the count check
                                // above.
                                Bounds = new Rect(seatData
                                        .ShownHoldemCard1.X * backgroundWidth,
                                    seatData.ShownHoldemCard1.Y * backgroundHeight,
                                    profile.VisibleHoldemCardWidth * backgroundWidth,
                                    profile.VisibleHoldemCardWidth * CardView.HeightToWidthRatio * backgroundWidth),
                                Card = this.PocketCards[0]
                            },
                            new ReplayerCardViewModel
                            {
                                Card = this.PocketCards[1],
                                Bounds = new Rect(seatData
                                        .ShownHoldemCard2.X * backgroundWidth,
                                    seatData.ShownHoldemCard2.Y * backgroundHeight,
                                    profile.VisibleHoldemCardWidth * backgroundWidth,
                                    profile.VisibleHoldemCardWidth * CardView.HeightToWidthRatio * backgroundWidth)
                            }
                        }
                        : new List<ReplayerCardViewModel>
                        {
                            new ReplayerCardViewModel
                            {
                                Bounds = new Rect(seatData
                                        .ShownOmahaCard1.X * backgroundWidth,
                                    seatData.ShownOmahaCard1.Y * backgroundHeight,
                                    profile.VisibleHoldemCardWidth * backgroundWidth,
                                    profile.VisibleHoldemCardWidth * CardView.HeightToWidthRatio * backgroundWidth),
                                Card = this.PocketCards[0]
                            },
                            new ReplayerCardViewModel
                            {
                                Bounds = new Rect(seatData
                                        .ShownOmahaCard2.X * backgroundWidth,
                                    seatData.ShownOmahaCard2.Y * backgroundHeight,
                                    profile.VisibleHoldemCardWidth * backgroundWidth,
                                    profile.VisibleHoldemCardWidth * CardView.HeightToWidthRatio * backgroundWidth),
                                Card = this.PocketCards[1]
                            },
                            new ReplayerCardViewModel
                            {
                                Bounds = new Rect(seatData
                                        .ShownOmahaCard3.X * backgroundWidth,
                                    seatData.ShownOmahaCard3.Y * backgroundHeight,
                                    profile.VisibleHoldemCardWidth * backgroundWidth,
                                    profile.VisibleHoldemCardWidth * CardView.HeightToWidthRatio * backgroundWidth),
                                Card = this.PocketCards[2]
                            },
                            new ReplayerCardViewModel
                            {
                                Bounds = new Rect(seatData
                                        .ShownOmahaCard4.X * backgroundWidth,
                                    seatData.ShownOmahaCard4.Y * backgroundHeight,
                                    profile.VisibleHoldemCardWidth * backgroundWidth,
                                    profile.VisibleHoldemCardWidth * CardView.HeightToWidthRatio * backgroundWidth),
                                Card = this.PocketCards[3]
                            }
                        };


                // The dealer chip position is converted from fractions to pixels, the same way as
                // the other points.
                this.DealerChipPoint = seatData.DealerChipPosition.Scale(backgroundWidth, backgroundHeight);

                // The font scales with width relative to 700, with a floor of 11 and the profile
                // size as a ceiling. For a profile size of 14, a width of 350 gives 7, raised to
                // 11, and a width of 1400 gives 28, capped at 14.
                this.NicknameFontSize = Math.Min(profile.NicknameFontSize, Math.Max(11, profile.NicknameFontSize * replayerSize.Width / 700));
                this.StacksizeFontSize = Math.Min(profile.StacksizeFontSize, Math.Max(11, profile.StacksizeFontSize * replayerSize.Width / 700));
                // The action font stays between 14 and 18. For example, a width of 560 gives 18 *
                // 560 / 700 = 14.4.
                this.ActionFontSize = Math.Min(18, Math.Max(14, 18 * replayerSize.Width / 700));
                // Position text is never larger than 12 or than the stack font, and it depends on
                // the stack font size assigned just above.
                this.PositionFontSize = Math.Min(this.StacksizeFontSize, 12);
                this.StacksizeForeground = profile.StacksizeForeground;
                // The chip width is the profile's fraction of the replayer width; the next line
                // reads it, so the order matters.
                this.ChipWidth = replayerSize.Width * profile.ChipWidth;

                // The chip anchor point is scaled, then shifted by minus one chip width on Y.
                this.ChipsLeftBottomCorner = seatData.ChipsLeftBottomCorner.Scale(backgroundWidth, backgroundHeight).Shift(0, -this.ChipWidth);
                this.ColorMarkerTopLeft = seatData.ColorMarkerTopLeft.Scale(backgroundWidth, backgroundHeight);
            }
        }

        #endregion

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RaiseChipsToPotAnimated(Point potCenter)
        {
            // Unlike the events raised in the animate methods, this invocation does nothing when
            // no handler is attached.
            this.ChipsToPotAnimated?.Invoke(potCenter);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RaiseExtraChipsBackAnimated(double deltaChipsAmount, double deltaBetAmount)
        {
            // Lets other code start the extra-chips-back animation with its own deltas. It does
            // nothing when no handler is attached.
            this.ExtraChipsBackAnimated?.Invoke(deltaChipsAmount, deltaBetAmount);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string ToString()
        {
            // Produces text such as "nick (100): 5" from the nickname, displayed stack and
            // displayed bet.
            return $"{this.Nickname} ({this.Stacksize}): {this.BetAmount}";
        }
    }
}
