/*
 * Code-behind for a WPF user control whose constructor only loads its XAML-defined layout through
 * InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;

namespace ZenreVex.DataView.Reports.Header
{
    /// <summary>
    /// Interaction logic for ReportLastFiltersDialogView.xaml
    /// </summary>
    public partial class ReportLastFiltersDialogView : UserControl
    {
        public ReportLastFiltersDialogView()
        {
            InitializeComponent();
        }
    }
}
