using ZenreVex.DataModel;
using ZenreVex.Poker;

namespace ZenreVex.DataView
{
    /// <summary>
    /// Policy for grouping by Positions in Full Ring
    /// </summary>
    public class PositionsFullRingReportPolicy : IReportGroupPolicy
    {
        /// <summary>
        /// Every position is its own group, with no merging by table size.
        /// </summary>
        public object GetGroup(ReportHandData reportHandData)
        {
            return reportHandData.Position;
        }
    }
}
