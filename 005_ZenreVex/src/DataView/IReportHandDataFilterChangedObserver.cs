namespace ZenreVex.DataView
{
    public interface IReportHandDataFilterChangedObserver
    {
        void OnReportHandDataFilterChanged(ReportHandDataFilter filter);
    }
}
