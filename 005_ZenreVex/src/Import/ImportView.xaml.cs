/*
 * WPF user control code-behind whose import menu item opens or closes its submenu on each click.
 */
using System.Windows;
using System.Windows.Controls;

namespace ZenreVex.Import
{
    public partial class ImportView : UserControl
    {
        public ImportView()
        {
            InitializeComponent();
        }

        private void ImportMenuItem_OnClick(object sender, RoutedEventArgs e)
        {
            // Inverting the current state makes repeated clicks alternate between open and closed.
            ImportMenuItem.IsSubmenuOpen = !ImportMenuItem.IsSubmenuOpen;
        }
    }
}
