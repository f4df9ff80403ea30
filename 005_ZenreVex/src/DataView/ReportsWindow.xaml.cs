using System;
using System.Linq;
using ObteTia;

namespace ZenreVex.DataView
{
    /// <summary>
    /// The reports window: the player or alias choice, the cash and tournament report lists, the
    /// chosen report's date range and report filter (with its saved and recent filters), and the
    /// chosen report (a table, or a win graph with its options and summary for the Graphs report).
    /// </summary>
    public partial class ReportsWindow : MaterialWindow
    {
        public ReportsWindow() : this(new ReportsWindowViewModel())
        {
        }

        public ReportsWindow(ReportsWindowViewModel viewModel)
        {
            InitializeComponent();
            DataContext = viewModel;
        }

        public ReportsWindowViewModel ViewModel => (ReportsWindowViewModel)DataContext;
    }
}
