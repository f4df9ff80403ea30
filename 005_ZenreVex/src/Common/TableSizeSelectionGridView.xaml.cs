/*
 * Code-behind that only loads the XAML-defined table size selection grid.
 */
using System.Windows.Controls;

namespace ZenreVex.Common
{
    public partial class TableSizeSelectionGridView : UserControl
    {
        public TableSizeSelectionGridView()
        {
            InitializeComponent();
        }
    }
}
