using System.Windows;
using System.Windows.Controls;
using Common;
using ZenreVex.Common;

namespace ZenreVex.DataView
{
    /// <summary>
    /// The two boards of a hand run twice, one row each.
    /// </summary>
    public class HandPlotRunItTwiceView : StackPanel
    {
        private readonly RunItTwiceHandPlotInfo _info;

        public HandPlotRunItTwiceView(RunItTwiceHandPlotInfo info)
        {
            _info = info;
        }

        public void Populate()
        {
            Margin = new Thickness(20, 12, 20, 12);

            Children.Add(new TextBlock { Text = "Run it twice" }.WithFontOptions(HandPlotView.TitleFont));
            AddBoard(_info.BaseBoard, _info.FirstRunCards);
            AddBoard(_info.BaseBoard, _info.SecondRunCards);
        }

        private void AddBoard(string baseBoard, string runCards)
        {
            var cards = (baseBoard ?? string.Empty) + (runCards ?? string.Empty);
            if (cards.Length == 0)
                return;

            Children.Add(HandPlotView.CreateCardsView(cards).WithMargin(0, 8, 0, 0));
        }
    }
}
