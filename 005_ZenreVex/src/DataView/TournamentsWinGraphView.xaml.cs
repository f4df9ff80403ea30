using System.Windows.Controls;

namespace ZenreVex.DataView
{
    /// <summary>
    /// Shows a TournamentsWinGraphViewModel's graph.
    /// </summary>
    public partial class TournamentsWinGraphView : UserControl
    {
        public TournamentsWinGraphView()
        {
            InitializeComponent();
        }
    }
}
