/*
 * Code-behind for the players grid. It creates its own PlayersListViewModel as DataContext and
 * turns a row double-click into that model's OpenMainPopupCommand, passing the selected item.
 */
using Common;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace ZenreVex.Database
{
    public partial class PlayersListView : UserControl
    {
        public PlayersListView()
        {
            InitializeComponent();
            DataContext = new PlayersListViewModel();
        }

        private void DataGrid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            var row = ((DataGrid)sender).SelectedItem;
            // A double-click with nothing selected does nothing.
            if (row != null)
            {
                this.DataContext.Cast<PlayersListViewModel>().OpenMainPopupCommand.Execute(row);
            }
        }
    }
}
