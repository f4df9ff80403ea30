using System;
using System.Linq;
using ObteTia;

namespace ZenreVex.DataView
{
    /// <summary>
    /// The reports window: the player choice, the cash and tournament report lists and the chosen
    /// report (a table, or a win graph for the Graphs report).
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
