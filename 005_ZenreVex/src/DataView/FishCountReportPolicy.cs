using ZenreVex.DataModel;

namespace ZenreVex.DataView
{
    /// <summary>
    /// Policy for FishCount report
    /// </summary>
    public class FishCountReportPolicy : IReportGroupPolicy
    {
        /// <summary>
        /// Each distinct fish count becomes its own report row.
        /// </summary>
        public object GetGroup(ReportHandData reportHandData)
        {
            return reportHandData.FishCount;
        }
    }
}
