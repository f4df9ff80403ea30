using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using ZenreVex.Poker;

namespace ZenreVex.DataView
{
    /// <summary>
    /// A playing card drawn as a rounded rectangle with its rank, coloured by suit. Its height
    /// follows its width by HeightToWidthRatio.
    /// </summary>
    public class CardView : Border
    {
        public const double HeightToWidthRatio = 1.4;

        public static readonly DependencyProperty CardWidthProperty = DependencyProperty.Register(nameof(CardWidth),
            typeof(double), typeof(CardView), new PropertyMetadata(18d, (d, e) => ((CardView)d).UpdateSize()));

        private readonly TextBlock _text;

        public CardView(Card card)
        {
            Card = card;
            CornerRadius = new CornerRadius(2);
            Background = GetSuitBrush(card.Suit);
            _text = new TextBlock
            {
                Text = card.RankAbbreviation,
                Foreground = Brushes.White,
                FontWeight = FontWeights.Bold,
                HorizontalAlignment = HorizontalAlignment.Center,
                VerticalAlignment = VerticalAlignment.Center
            };
            Child = _text;
            UpdateSize();
        }

        public Card Card { get; }

        public double CardWidth
        {
            get => (double)GetValue(CardWidthProperty);
            set => SetValue(CardWidthProperty, value);
        }

        private void UpdateSize()
        {
            Width = CardWidth;
            Height = CardWidth * HeightToWidthRatio;
            if (_text != null)
                _text.FontSize = CardWidth * 0.7;
        }

        private static Brush GetSuitBrush(Suits suit)
        {
            switch (suit)
            {
                case Suits.Hearts:
                    return new SolidColorBrush(Color.FromRgb(0xD3, 0x2F, 0x2F));
                case Suits.Diamonds:
                    return new SolidColorBrush(Color.FromRgb(0x19, 0x76, 0xD2));
                case Suits.Clubs:
                    return new SolidColorBrush(Color.FromRgb(0x38, 0x8E, 0x3C));
                default:
                    return new SolidColorBrush(Color.FromRgb(0x42, 0x42, 0x42));
            }
        }
    }
}
