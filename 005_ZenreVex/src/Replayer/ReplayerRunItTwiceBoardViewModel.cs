/*
 * Holds the two boards of a run-it-twice hand and sizes their cards to the replayer. The
 * constructor copies the card lists from a state object, and these lists raise no change
 * notifications. OnReplayerSizeChanged derives the card width, height and margin from the window
 * size and the profile. Those three properties notify bound views on each change.
 */
using System.Collections.Generic;
using Common;
using ZenreVex.Poker;
using ZenreVex.ParseAndProcess;
using ZenreVex.DataView;

namespace ZenreVex.Replayer
{
    public class ReplayerRunItTwiceBoardViewModel : ObservableObject
    {
        public const double RunItTwiceCardScaling = 1;

        /// <summary>
        /// The lists are taken by reference from the state, not copied element by element.
        /// </summary>
        public ReplayerRunItTwiceBoardViewModel(ReplayerRunItTwiceBoardState state)
        {
            firstRunCards = state.FirstRunCards;
            secondRunCards = state.SecondRunCards;
        }

        private List<Card> firstRunCards;
        public List<Card> FirstRunCards
        {
            get { return firstRunCards; }
            set { firstRunCards = value; }
        }

        private List<Card> secondRunCards;
        public List<Card> SecondRunCards
        {
            get { return secondRunCards; }
            set { secondRunCards = value; }
        }

        private double cardWidth;
        public double CardWidth
        {
            get { return cardWidth; }
            set
            {
                cardWidth = value;
                RaisePropertyChanged("CardWidth");
            }
        }

        private double cardHeight;
        public double CardHeight
        {
            get { return cardHeight; }
            set
            {
                cardHeight = value;
                RaisePropertyChanged("CardHeight");
            }
        }

        private System.Windows.Thickness marginShift;
        public System.Windows.Thickness MarginShift
        {
            get { return marginShift; }
            set
            {
                marginShift = value;
                RaisePropertyChanged("MarginShift");
            }
        }

        public void OnReplayerSizeChanged(System.Windows.Size size, ReplayerProfile replayerProfile)
        {
            // The width is a fraction of the window width. With BoardCardWidth 0.05 and a width of
            // 800, it is 0.05 × 800 × 1 = 40.
            CardWidth = replayerProfile.BoardCardWidth * size.Width * RunItTwiceCardScaling;
            // The height follows from the width, here 40 × CardView.HeightToWidthRatio, which
            // keeps the card's aspect ratio.
            CardHeight = CardWidth * CardView.HeightToWidthRatio;

            // The negative top margin moves the cards up by half their height. A height of 56
            // gives a top margin of −28.
            MarginShift = new System.Windows.Thickness(0, -CardHeight / 2, 0, 0);
        }
    }
}
