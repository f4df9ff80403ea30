using System.Windows.Controls;

namespace ZenreVex.DataView
{
    /// <summary>
    /// Shows a GraphViewModel: its grid lines and its GraphLines (the graph of a
    /// TournamentsWinGraphViewModel).
    /// </summary>
    public partial class TournamentsWinGraphView : UserControl
    {
        public TournamentsWinGraphView()
        {
            InitializeComponent();
        }
    }
}
