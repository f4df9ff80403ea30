/*
 * Code-behind for the selectable entity view; its constructor only loads the markup-defined
 * content.
 */
using System.Windows;
using System.Windows.Controls;

namespace ZenreVex.Common
{
    /// <summary>
    /// Interaction logic for SelectableMultiEntityView.xaml
    /// </summary>
    public partial class SelectableMultiEntityView
    {
        public SelectableMultiEntityView()
        {
            InitializeComponent();
        }
    }
}
