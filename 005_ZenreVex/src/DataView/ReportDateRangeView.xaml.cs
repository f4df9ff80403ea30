using System.Windows.Controls;

namespace ZenreVex.DataView
{
    /// <summary>
    /// A report's or the sessions' date range (a ReportDateRangeViewModel): the chosen dates, and
    /// a drop-down of the periods, the last hours or days and specific dates, with Apply and
    /// Cancel. Closing the drop-down applies it too.
    /// </summary>
    public partial class ReportDateRangeView : UserControl
    {
        public ReportDateRangeView()
        {
            InitializeComponent();
        }
    }
}
