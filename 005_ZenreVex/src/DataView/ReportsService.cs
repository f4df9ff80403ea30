using System.Linq;
using ZenreVex.Common;

namespace ZenreVex.DataView
{
    /// <summary>
    /// Entry points of the reports, graphs and sessions windows (one window of each kind: an open
    /// one is brought to the front).
    /// </summary>
    public static class ReportsService
    {
        public static ReportsWindow OpenReportsWindow()
        {
            return OpenWindowHelper.OpenWindowOrActivate(() => new ReportsWindow());
        }

        /// <summary>
        /// Opens the reports window on the Graphs report of the cash or the tournament list.
        /// </summary>
        public static ReportsWindow OpenGraphsWindow(bool isTourney = false)
        {
            var window = OpenReportsWindow();
            SelectGraphs(window.ViewModel, isTourney);
            return window;
        }

        /// <summary>
        /// Switches the view model to the given list and selects its Graphs report (the report is
        /// loaded once a player is chosen).
        /// </summary>
        public static void SelectGraphs(ReportsWindowViewModel viewModel, bool isTourney)
        {
            viewModel.IsCashReportsSelected = !isTourney;

            if (isTourney)
            {
                viewModel.SelectedTournamentReport = viewModel.TournamentReports.First(x => x.Type == ReportTypes.Graphs);
            }
            else
            {
                viewModel.SelectedCashReport = viewModel.CashReports.First(x => x.Type == ReportTypes.Graphs);
            }
        }

        public static SessionsWindow OpenSessionsWindow()
        {
            return OpenWindowHelper.OpenWindowOrActivate(() => new SessionsWindow());
        }
    }
}
