using System.Linq;
using System.Windows;
using System.Windows.Controls;
using ZenreVex.DataView;
using ZenreVex.Poker;

namespace ZenreVex.Hud.Helpers
{
    /// <summary>
    /// Shows cards written as text ("AhKd7c") as a row of card views.
    /// </summary>
    public static class CardsStringToViewConverter
    {
        public const double CardWidth = 22;

        public static StackPanel Convert(string cards)
        {
            var panel = new StackPanel { Orientation = Orientation.Horizontal };
            foreach (var card in (cards ?? string.Empty).Replace(" ", string.Empty).ReadCards())
                panel.Children.Add(new CardView(card) { CardWidth = CardWidth, Margin = new Thickness(1, 0, 1, 0) });
            return panel;
        }
    }
}
