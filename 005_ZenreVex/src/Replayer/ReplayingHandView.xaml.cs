/*
 * Animates the board cards of the replayer when the view model reports that a street's cards were
 * dealt or taken back, and saves the control's size to the replayer config. Handlers are attached
 * to the view model whenever DataContext changes. The dealing animation starts with the card
 * containers hidden and offset to the left. The take-back animation trims the view model's board
 * after the slide finishes. Under the PokerMaster and Eureka client names, both animations are
 * skipped.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using ZenreVex.Misc;
using ZenreVex.ParseAndProcess;
using ClientServerCommon;
using System.Windows.Media.Animation;
using Common;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.Poker;


namespace ZenreVex.Replayer
{
    public partial class ReplayingHandView : UserControl
    {
        public ReplayingHandView()
        {
            InitializeComponent();
        }

        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e) {
            base.OnPropertyChanged(e); 

            // Only a DataContext change brings a new view model whose street events must be
            // subscribed to.
            if (e.Property.Name != "DataContext") return;
            if (ViewModel != null) {
                ViewModel.StreetCardsAnimated += OnStreetCardsAnimated;
                ViewModel.StreetCardsBackAnimated += OnStreetCardsBackAnimated;
            }
        }

        public ReplayerHandViewModel ViewModel {
            get {
                // This is a direct cast, so it throws when DataContext is not a
                // ReplayerHandViewModel and gives null when DataContext is null.
                return (ReplayerHandViewModel)DataContext;
            }
        }

        private void OnStreetCardsAnimated(Streets street) {
            if (App.Name == ClientName.PokerMaster || App.Name == ClientName.Eureka)
            {
                return;
            }


            try
            {
                // The flop deals three cards at once, and each card i starts 0.75 card widths
                // times i to the left. With a width of 40 the offsets are 0, -30 and -60, so the
                // cards appear to spread out from the first slot.
                if (street == Streets.Flop)
                {
                    for (int i = 0; i < 3; i++)
                    {
                        // A container can be null if the ItemsControl has not yet generated it,
                        // and that card is then simply not animated.
                        UIElement cardContainer = ObjectExtentions.Cast<UIElement>(BoardCardsItemsControl.ItemContainerGenerator.ContainerFromIndex(i));
                        if (cardContainer != null)
                        {
                            cardContainer.Opacity = 0;
                            cardContainer.AnimateTranslate(-ViewModel.BoardCardWidth * 0.75 * i, 0, 0, 0, EasingMode.EaseOut, EasingMode.EaseOut, 1, null, 200);
                        }
                    }
                }
                else
                {
                    // A single-card street uses container index (int)street - 1 and starts three
                    // quarters of a card width to the left.
                    UIElement streetContainer = ObjectExtentions.Cast<UIElement>(BoardCardsItemsControl.ItemContainerGenerator.ContainerFromIndex((int)street - 1));
                    if (streetContainer != null)
                    {
                        streetContainer.Opacity = 0;
                        streetContainer.AnimateTranslate(-ViewModel.BoardCardWidth * 0.75, 0, 0, 0, EasingMode.EaseOut, EasingMode.EaseOut, 1, null, 200);
                    }
                }
            }
            catch (Exception exp)
            {
                // Any failure during the animation is logged and swallowed, so the replay
                // continues without the effect.
                LogSessions.Replayer.LogException("in ReplayingHandView.OnStreetCardsAnimated", exp);
            } 
        }

        private void OnStreetCardsBackAnimated(Streets street) {
            if (App.Name == ClientName.PokerMaster || App.Name == ClientName.Eureka)
            {
                return;
            }

            if (street == Streets.Flop)
            {
                for (int i = 0; i < 3; i++)
                {
                    UIElement container = ObjectExtentions.Cast<UIElement>(BoardCardsItemsControl.ItemContainerGenerator.ContainerFromIndex(i));
                    if (container == null) continue;
                    // The completion callback clears the whole board, and it is passed to each of
                    // the three flop cards.
                    container.AnimateTranslate(0, 0, -ViewModel.BoardCardWidth * 0.75 * i, 0, EasingMode.EaseOut, EasingMode.EaseOut, 0, () => ViewModel.BoardCards = null, 200, delay: 50);
                }
                return;
            }

            UIElement c = ObjectExtentions.Cast<UIElement>(BoardCardsItemsControl.ItemContainerGenerator.ContainerFromIndex((int)street - 1));
            if (c == null) return;
            // After the slide, the board keeps only its first (int)street - 1 cards, which drops
            // the card at this container's index and any after it.
            c.AnimateTranslate(0, 0, -ViewModel.BoardCardWidth * 0.75, 0, EasingMode.EaseOut, EasingMode.EaseOut, 0, () => ViewModel.BoardCards = ViewModel.BoardCards.Take((int)street - 1).ToList(), 200, delay: 50);
        }

        

        private void OnHandViewSizeChanged(object sender, SizeChangedEventArgs e) {
            ReplayerHandViewModel vm = ViewModel;
            // The guard waits until the root grid has a real width and a view model is attached,
            // so sizes from before layout are not stored.
            if (ReplayerHandViewRootGrid != null && ReplayerHandViewRootGrid.ActualWidth > 0 && vm != null)
            {
                // The mini and full replayers keep separate saved widths.
                if (vm.IsMini)
                    ConfigReplayer.I.MiniReplayerWidth = ActualWidth;
                else
                    ConfigReplayer.I.ReplayerWidth = ActualWidth;


                // The config is saved on every qualifying resize, before the new size is passed to
                // the view model.
                ConfigReplayer.I.Save();
                vm.ReplayerSize = new Size(ActualWidth, ActualHeight);
            } 
        }
    }
}
