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
            window.ViewModel.SelectGraphs(isTourney);
            return window;
        }

        public static SessionsWindow OpenSessionsWindow()
        {
            return OpenWindowHelper.OpenWindowOrActivate(() => new SessionsWindow());
        }
    }
}
