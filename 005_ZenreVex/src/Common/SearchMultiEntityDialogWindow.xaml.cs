/*
 * Code-behind for the search dialog window; its constructor only loads the content defined in
 * XAML.
 */
using System.Windows;
using System.Windows.Controls;
using Common;

namespace ZenreVex.Common
{
    /// <summary>
    /// Interaction logic for SearchMultiEntityDialogWindow.xaml
    /// </summary>
    public partial class SearchMultiEntityDialogWindow
    {
        public SearchMultiEntityDialogWindow()
        {
            InitializeComponent();
        }
    }
}
