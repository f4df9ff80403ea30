using ZenreVex.DataModel;

namespace ZenreVex.DataView
{
    /// <summary>
    /// Picks the report row a hand belongs to: hands with equal group keys share one row.
    /// </summary>
    public interface IReportGroupPolicy
    {
        object GetGroup(ReportHandData reportHandData);
    }
}
