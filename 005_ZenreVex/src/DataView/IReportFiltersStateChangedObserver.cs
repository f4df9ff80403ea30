using ZenreVex.DataView.Reports;

namespace ZenreVex.DataView
{
    public interface IReportFiltersStateChangedObserver
    {
        void OnReportFiltersStateChanged(ReportFiltersStateInfo state, bool requiresDataUpdate = true);
    }
}
