using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Common;
using ZenreVex.Common.SearchDialog;
using ZenreVex.Database;
using ZenreVex.Poker;

namespace ZenreVex.Common
{
    /// <summary>
    /// Modal dialog to pick one player from the database by typing part of the name.
    /// </summary>
    public static class SearchPlayerService
    {
        private const int MaxResults = 100;

        /// <summary>
        /// The chosen player, or null when the dialog is cancelled. Enter or a double click takes
        /// the selected player, Escape cancels.
        /// </summary>
        public static NicknameRoom? ShowSearchPlayerDialog()
        {
            var players = Workflow.Get<PlayersRepository>().GetAllPlayers().ToList();

            var searchBox = new TextBox { Margin = new Thickness(4) };
            var list = new ListBox { Margin = new Thickness(4, 0, 4, 4), DisplayMemberPath = nameof(PlayerHandsData.PlayerTitle) };
            DockPanel.SetDock(searchBox, Dock.Top);

            var panel = new DockPanel();
            panel.Children.Add(searchBox);
            panel.Children.Add(list);

            var window = new Window
            {
                Title = "Search player",
                Width = 300,
                Height = 400,
                Content = panel,
                Owner = Application.Current?.MainWindow,
                WindowStartupLocation = WindowStartupLocation.CenterOwner
            };

            NicknameRoom? result = null;

            void Accept()
            {
                if (list.SelectedItem is PlayerHandsData player)
                {
                    result = player.Player;
                    window.Close();
                }
            }

            void Search()
            {
                list.ItemsSource = SearchHelper.SearchByContain(searchBox.Text, players, x => x.PlayerTitle, MaxResults).ToList();
                list.SelectedIndex = list.Items.Count > 0 ? 0 : -1;
            }

            searchBox.TextChanged += (s, e) => Search();
            list.MouseDoubleClick += (s, e) => Accept();
            window.PreviewKeyDown += (s, e) =>
            {
                if (e.Key == Key.Enter)
                    Accept();
                else if (e.Key == Key.Escape)
                    window.Close();
                else if (e.Key == Key.Down && list.SelectedIndex < list.Items.Count - 1)
                    list.SelectedIndex++;
                else if (e.Key == Key.Up && list.SelectedIndex > 0)
                    list.SelectedIndex--;
            };
            window.Loaded += (s, e) => searchBox.Focus();

            Search();
            window.ShowDialog();

            return result;
        }
    }
}
