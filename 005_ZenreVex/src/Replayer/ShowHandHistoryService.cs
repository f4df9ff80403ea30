using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace ZenreVex.Replayer
{
    /// <summary>
    /// Shows a hand history in a window of its own, as read-only text that can be selected and
    /// copied.
    /// </summary>
    public class ShowHandHistoryService : IShowHandHistoryService
    {
        public void ShowHandHistory(string handHistory, bool topmost)
        {
            var window = new Window
            {
                Title = "Hand history",
                Width = 640,
                Height = 520,
                Topmost = topmost,
                WindowStartupLocation = WindowStartupLocation.CenterScreen,
                Content = new TextBox
                {
                    Text = handHistory,
                    IsReadOnly = true,
                    AcceptsReturn = true,
                    TextWrapping = TextWrapping.NoWrap,
                    FontFamily = new FontFamily("Consolas"),
                    VerticalScrollBarVisibility = ScrollBarVisibility.Auto,
                    HorizontalScrollBarVisibility = ScrollBarVisibility.Auto
                }
            };

            window.Show();
        }
    }
}
