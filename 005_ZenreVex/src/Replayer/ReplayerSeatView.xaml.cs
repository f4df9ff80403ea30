/*
 * Drives a replayer seat's animations: it hooks the seat view model's animation events and answers
 * each by moving, fading or relabeling parts of the seat. Chip moves all go through
 * AnimateTranslate, which offsets an element from its laid-out spot and slides it between two
 * offsets, often ending in a callback that updates the view model's bet and chip amounts. Handlers
 * are attached whenever a new DataContext arrives or the control loads, and detached for the old
 * view model or on unload. Action labels run as a chain of three timed steps that ends by
 * restoring the nickname.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Effects;
using System.Windows.Media.Animation;
using Common;
using ZenreVex.Replayer.Chips;
using ZenreVex.Poker;

namespace ZenreVex.Replayer
{
    public partial class ReplayerSeatView : UserControl
    {
        /// <summary>
        /// Length of every AnimateTranslate run; the X, Y and opacity animations all use it, so
        /// they finish together.
        /// </summary>
        public int ChipsAnimationDurationMs = 350;
        public int FoldAnimationDurationMs = 350;
        public int ActionAnimationDurationMs = 450;
        public int IsActiveAnimationDurationMs = 350;
        public int ChipsFromPotAtSdAnimDelayMs = 1000;

        /// <summary>
        /// Pause in milliseconds between the action label finishing its fade-in and starting its
        /// fade-out.
        /// </summary>
        public int LastActionShowDurationMs => 200;

        public ReplayerSeatViewModel ViewModel { get; set; }

        public FrameworkElement ChipsView => ChipsStackPanel;

        public ReplayerSeatView()
        {
            InitializeComponent();

            DataContextChanged += OnDataContextChanged;
        }

        /// <summary>
        /// Unhooks the previous view model before swapping, so a seat rebound to another model
        /// stops reacting to the old one's events.
        /// </summary>
        private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // remove handlers
            if (ViewModel != null)
                RemoveHandlers(ViewModel);

            ViewModel = (ReplayerSeatViewModel) e.NewValue;

            // add handlers
            if (ViewModel != null)
                AddHandlers(ViewModel);
        }

        private void RemoveHandlers(ReplayerSeatViewModel viewModel)
        {
            if (viewModel == null)
                return;

            viewModel.ChipsAnimated -= OnChipsAnimated;
            viewModel.ChipsToPotAnimated -= OnChipsToPotAnimated;
            viewModel.ChipsBackAnimated -= OnChipsBackAnimated;
            viewModel.ExtraChipsAnimated -= OnExtraChipsAnimated;
            viewModel.ExtraChipsBackAnimated -= OnExtraChipsBackAnimated;
            viewModel.ChipsToPotBackAnimated -= OnChipsToPotBackAnimated;
            viewModel.ActionAnimated -= OnActionAnimated;

            viewModel.FoldAnimated -= OnFoldAnimated;
            viewModel.FoldBackAnimated -= OnFoldBackAnimated;
            viewModel.ChipsToWinnerAnimated -= OnChipsToWinnerAnimated;
            viewModel.IsActiveAnimated -= OnIsActiveAnimated;
        }

        /// <summary>
        /// Calling RemoveHandlers first keeps each handler subscribed once, even when this runs
        /// both on DataContext change and on load for the same model, because removing a handler
        /// that is not attached does nothing.
        /// </summary>
        private void AddHandlers(ReplayerSeatViewModel viewModel)
        {
            if (viewModel == null)
                return;

            RemoveHandlers(viewModel);

            viewModel.ChipsAnimated += OnChipsAnimated;
            viewModel.ChipsToPotAnimated += OnChipsToPotAnimated;
            viewModel.ChipsBackAnimated += OnChipsBackAnimated;
            viewModel.ExtraChipsAnimated += OnExtraChipsAnimated;
            viewModel.ExtraChipsBackAnimated += OnExtraChipsBackAnimated;
            viewModel.ChipsToPotBackAnimated += OnChipsToPotBackAnimated;
            viewModel.ActionAnimated += OnActionAnimated;

            viewModel.FoldAnimated += OnFoldAnimated;
            viewModel.FoldBackAnimated += OnFoldBackAnimated;
            viewModel.ChipsToWinnerAnimated += OnChipsToWinnerAnimated;
            viewModel.IsActiveAnimated += OnIsActiveAnimated;
        }

        /// <summary>
        /// Chips start drawn at the seat center and slide to their own spot while fading in; e.g.
        /// seat center (300, 200) and chips corner (350, 150) give a start offset of (-50, 50),
        /// which eases to (0, 0).
        /// </summary>
        public void OnChipsAnimated()
        {
            double deltaXFromStart = ViewModel.SeatBounds.Center.X - ViewModel.ChipsLeftBottomCorner.X;

            double deltaYFromStart = ViewModel.SeatBounds.Center.Y - ViewModel.ChipsLeftBottomCorner.Y;

            AnimateTranslate(ChipsView, deltaXFromStart, deltaYFromStart, 0, 0, EasingMode.EaseOut, EasingMode.EaseInOut,
                1, null);
        }

        /// <summary>
        /// Reverse of OnChipsAnimated: the stack slides from its spot into the seat center and
        /// fades out, then both amounts are cleared.
        /// </summary>
        public void OnChipsBackAnimated()
        {
            double deltaXFromEnd = ViewModel.SeatBounds.Center.X - ViewModel.ChipsLeftBottomCorner.X;
            Point finalPoint = ViewModel.SeatBounds.Center;

            double deltaYFromEnd = finalPoint.Y - ViewModel.ChipsLeftBottomCorner.Y;

            AnimateTranslate(ChipsView, 0, 0, deltaXFromEnd, deltaYFromEnd, EasingMode.EaseIn, EasingMode.EaseIn, 0,
                SetBetAmountToZero);
        }

        /// <summary>
        /// The stack is built from the absolute rounded amount, so a negative delta still yields
        /// chips. It is made fully visible first, then shrinks toward the seat while fading to 0.
        /// </summary>
        public void OnExtraChipsBackAnimated(double deltaChipsAmount, double deltaBetAmount)
        {
            ExtraChips.Content = CreateChipsView(deltaChipsAmount.Rounded(2).Abs());
            ExtraChips.Opacity = 1;

            double deltaXFromEnd = ViewModel.SeatBounds.Center.X - ViewModel.ChipsLeftBottomCorner.X;
            double deltaYFromEnd = ViewModel.SeatBounds.Center.Y - ViewModel.ChipsLeftBottomCorner.Y;

            AnimateTranslate(ExtraChips, 0, 0, deltaXFromEnd, deltaYFromEnd, EasingMode.EaseIn, EasingMode.EaseIn, 0, null);
        }

        /// <summary>
        /// The extra stack flies out of the seat to the chips spot; only when the move ends are the
        /// deltas added to the view model's amounts. With keepOpacity false the fade-in does not
        /// hold, so the callback sets opacity to 0 itself.
        /// </summary>
        public void OnExtraChipsAnimated(double deltaChipsAmount, double deltaBetAmount)
        {
            ExtraChips.Content = CreateChipsView(deltaChipsAmount.Rounded(2));

            double deltaX = ViewModel.SeatBounds.Center.X - ViewModel.ChipsLeftBottomCorner.X;
            double deltaY = ViewModel.SeatBounds.Center.Y - ViewModel.ChipsLeftBottomCorner.Y;

            AnimateTranslate(ExtraChips, deltaX, deltaY, 0, 0, EasingMode.EaseOut, EasingMode.EaseIn, 1, () =>
                {
                    // ViewModel is read when the animation ends, not when it started, so the
                    // amounts go to whichever model is bound at that moment.
                    var replayerSeatViewModel = ViewModel;

                    if (replayerSeatViewModel != null)
                    {
                        replayerSeatViewModel.BetAmount += deltaBetAmount.Rounded(2).Abs();
                        replayerSeatViewModel.ChipsAmount += deltaChipsAmount.Abs();
                    }

                    if (ExtraChips != null) ExtraChips.Opacity = 0;
                }, false);
        }

        /// <summary>
        /// Slides the stack from its spot to the pot center. With FillBehavior.Stop and keepOpacity
        /// false, the offsets and the fade fall back to their base values when the run ends rather
        /// than holding at the pot; SetBetAmountToZero runs on completion.
        /// </summary>
        public void OnChipsToPotAnimated(Point potCenter)
        {
            ReplayerSeatViewModel potCarrier = ViewModel;

            if (potCarrier != null)
            {
                AnimateTranslate(ChipsView, 0, 0, potCenter.X - potCarrier.ChipsLeftBottomCorner.X, potCenter.Y - potCarrier.ChipsLeftBottomCorner.Y,
                    EasingMode.EaseInOut, EasingMode.EaseInOut, 0, SetBetAmountToZero, false, fillBehavior: FillBehavior.Stop);
            }
        }

        public void OnChipsToPotBackAnimated(Point potCenterPoint)
        {
            // Opacity is forced to 0 so the fade to 1 starts from invisible while the chips come
            // back from the pot.
            ChipsView.Opacity = 0;
            double deltaXFromPot = -(ViewModel.ChipsLeftBottomCorner.X) + potCenterPoint.X;
            double deltaYFromPot = -(ViewModel.ChipsLeftBottomCorner.Y) + potCenterPoint.Y;

            AnimateTranslate(ChipsView, deltaXFromPot, deltaYFromPot, 0, 0, EasingMode.EaseInOut, EasingMode.EaseInOut,
                1, null);
        }

        /// <summary>
        /// An active seat gets a drop shadow of blur 15 and depth 5; an inactive one animates both
        /// back to 0, hiding the shadow.
        /// </summary>
        public void OnIsActiveAnimated()
        {
            if (ViewModel.IsActive)
            {
                SeatShadowEffect.BeginAnimation(DropShadowEffect.BlurRadiusProperty,
                    new DoubleAnimation(15, TimeSpan.FromMilliseconds(IsActiveAnimationDurationMs)));
                SeatShadowEffect.BeginAnimation(DropShadowEffect.ShadowDepthProperty,
                    new DoubleAnimation(5, TimeSpan.FromMilliseconds(IsActiveAnimationDurationMs)));
            }
            else
            {
                SeatShadowEffect.BeginAnimation(DropShadowEffect.BlurRadiusProperty,
                    new DoubleAnimation(0, TimeSpan.FromMilliseconds(IsActiveAnimationDurationMs)));
                SeatShadowEffect.BeginAnimation(DropShadowEffect.ShadowDepthProperty,
                    new DoubleAnimation(0, TimeSpan.FromMilliseconds(IsActiveAnimationDurationMs)));
            }
        }

        /// <summary>
        /// Chips slide from the pot start point to the seat's chips spot. An opacityTo of -1 skips
        /// the opacity animation, so the stack keeps its current opacity.
        /// </summary>
        public void OnChipsToWinnerAnimated(double wonchips, double wonamount)
        {
            double deltaX = ViewModel.ParentHandViewModel.PotChipsStartPoint.X - ViewModel.ChipsLeftBottomCorner.X;

            double deltaY = ViewModel.ParentHandViewModel.PotChipsStartPoint.Y - ViewModel.ChipsLeftBottomCorner.Y;

            AnimateTranslate(ChipsView, deltaX, deltaY, 0, 0, EasingMode.EaseInOut, EasingMode.EaseInOut, -1, null);
        }

        /// <summary>
        /// Brings folded cards back by fading them in from 0. The hidden branch needs at least one
        /// card, but the visible branch runs for any non-null list, even an empty one.
        /// </summary>
        public void OnFoldBackAnimated()
        {
            if (ViewModel == null)
                return;

            if (ViewModel.HiddenCards != null && ViewModel.HiddenCards.Count > 0)
            {
                HiddenCards.Opacity = 0;
                HiddenCards.AnimateOpacity(1, FoldAnimationDurationMs);
            }

            if (ViewModel.VisibleCards != null)
            {
                VisibleCards.Opacity = 0;
                VisibleCards.AnimateOpacity(1, FoldAnimationDurationMs);
            }
        }

        /// <summary>
        /// Each flag is held true for the fade and reset in the fade's completion callback;
        /// FillBehavior.Stop then returns opacity to its base value.
        /// </summary>
        public void OnFoldAnimated()
        {
            if (ViewModel == null)
                return;

            if (ViewModel.HiddenCards != null && ViewModel.HiddenCards.Count > 0)
            {
                ViewModel.IsCardsHidden = true;
                HiddenCards.AnimateOpacity(0, FoldAnimationDurationMs, null, FillBehavior.Stop, () => ViewModel.IsCardsHidden = false);
            }

            if (ViewModel.VisibleCards != null && ViewModel.VisibleCards.Count > 0)
            {
                ViewModel.IsCardsVisible = true;
                VisibleCards.AnimateOpacity(0, FoldAnimationDurationMs, null, FillBehavior.Stop, () => ViewModel.IsCardsVisible = false);
            }
        }

        /// <summary>
        /// First step of the label chain: the nickname is hidden and the action text fades in;
        /// completion hands off to OnActionAnimationCompleted. With the default timings the full
        /// show lasts 450 + 200 + 450 = 1100 ms.
        /// </summary>
        public void OnActionAnimated(ActionTypes actionType)
        {
            NicknameTextBlock.Opacity = 0;

            ActionTextBlock.Text = actionType.ToLongAbbr().ToUpper();

            var animation = new DoubleAnimation { To = 1, Duration = TimeSpan.FromMilliseconds(ActionAnimationDurationMs) };
            animation.Completed += OnActionAnimationCompleted;

            ActionTextBlock.BeginAnimation(OpacityProperty, animation);
        }

        /// <summary>
        /// Installs a new TranslateTransform at (fromX, fromY), replacing any earlier transform and
        /// its running animations, then animates X and Y to (toX, toY). A negative opacityTo skips
        /// the fade; keepOpacity picks HoldEnd or Stop for it.
        /// </summary>
        public void AnimateTranslate(FrameworkElement view, double fromX, double fromY, double toX, double toY,
            EasingMode easeX, EasingMode easeY, double opacityTo, Action onCompleted, bool keepOpacity = true, int delayMs = 0, FillBehavior fillBehavior = FillBehavior.HoldEnd)
        {
            TranslateTransform translateTransform = new TranslateTransform(fromX, fromY);

            view.RenderTransform = translateTransform;

            DoubleAnimation x = new DoubleAnimation
            {
                To = toX,
                Duration = TimeSpan.FromMilliseconds(ChipsAnimationDurationMs),
                EasingFunction = new ExponentialEase { EasingMode = easeX },
                BeginTime = TimeSpan.FromMilliseconds(delayMs),
                FillBehavior = fillBehavior
            };

            DoubleAnimation y = new DoubleAnimation
            {
                To = toY,
                Duration = TimeSpan.FromMilliseconds(ChipsAnimationDurationMs),
                EasingFunction = new ExponentialEase { EasingMode = easeY },
                BeginTime = TimeSpan.FromMilliseconds(delayMs),
                FillBehavior = fillBehavior
            };

            if (onCompleted != null)
            {
                // Only the X animation reports completion; Y shares its duration and delay, so
                // both have ended together.
                x.Completed += (s, e) => { onCompleted(); };
            }

            translateTransform.BeginAnimation(TranslateTransform.XProperty, x);
            translateTransform.BeginAnimation(TranslateTransform.YProperty, y);

            if (opacityTo >= 0)
            {
                // Fading to about zero eases in, so the element lingers visible before vanishing;
                // any other target eases out.
                view.AnimateOpacity(opacityTo, ChipsAnimationDurationMs,
                    new ExponentialEase { EasingMode = opacityTo.IsAlmostZero(0.00001) ? EasingMode.EaseIn : EasingMode.EaseOut },
                    keepOpacity ? FillBehavior.HoldEnd : FillBehavior.Stop, null, delayMs);
            }
        }

        /// <summary>
        /// Splits the amount into chips from the profile's chip set, then groups them into heaps
        /// capped by the profile's heap count and chips-per-heap limits.
        /// </summary>
        public ChipsView CreateChipsView(double chipsAmount)
        {
            return new ChipsView
            {
                ChipWidth = ViewModel.ChipWidth,
                Chips =
                    ChipHelper.GetChipHeaps(ChipHelper.GetChips(chipsAmount, ViewModel.ReplayerProfile.Chips),
                        ViewModel.ReplayerProfile.MaxChipHeapsInBet,
                        ViewModel.ReplayerProfile.MaxChipsInHeap)
            };
        }

        /// <summary>
        /// Clears both amounts; chip moves that end in the seat or pot pass this as their
        /// completion callback.
        /// </summary>
        public void SetBetAmountToZero()
        {
            ViewModel.BetAmount = 0;
            ViewModel.ChipsAmount = 0;
        }

        private void ControlLoaded(object sender, RoutedEventArgs e)
        {
            AddHandlers(ViewModel);
        }

        /// <summary>
        /// Detaches from the current model; a later load reattaches to it through AddHandlers.
        /// </summary>
        private void ControlUnloaded(object sender, RoutedEventArgs e)
        {
            RemoveHandlers(ViewModel);
        }

        /// <summary>
        /// Second step: waits LastActionShowDurationMs, then fades the action text out. Without a
        /// parent hand model it stops here, so the label stays shown and the nickname hidden.
        /// </summary>
        private void OnActionAnimationCompleted(object sender, EventArgs e)
        {
            ReplayerHandViewModel replayerHandViewModel = ViewModel?.ParentHandViewModel;

            if (replayerHandViewModel == null)
                return;

            var animation = new DoubleAnimation
            {
                To = 0,
                Duration = TimeSpan.FromMilliseconds(ActionAnimationDurationMs),
                BeginTime = TimeSpan.FromMilliseconds(LastActionShowDurationMs)
            };
            animation.Completed += OnTempActionAnimationCompleted;

            ActionTextBlock.BeginAnimation(OpacityProperty, animation);
        }

        /// <summary>
        /// The nickname returns only if the action text has really reached zero opacity, so a label
        /// that was shown again before this point stays in place.
        /// </summary>
        private void OnTempActionAnimationCompleted(object sender, EventArgs e)
        {
            if (ActionTextBlock.Opacity.IsAlmostZero(0.00001))
            {
                NicknameTextBlock.Opacity = 1;
            }
        }
    }
}
