using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace ZenreVex.DataView.Controls
{
    /// <summary>
    /// Small badge shown on a marked hand.
    /// </summary>
    public class MarkedHandLabelView : Border
    {
        public MarkedHandLabelView()
        {
            Background = new SolidColorBrush(Color.FromRgb(0xF4, 0xB4, 0x00));
            CornerRadius = new CornerRadius(2);
            Padding = new Thickness(4, 0, 4, 0);
            Child = new TextBlock
            {
                Text = "M",
                FontSize = 10,
                Foreground = Brushes.Black
            };
        }
    }
}
