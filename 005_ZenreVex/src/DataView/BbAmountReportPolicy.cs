using ZenreVex.DataModel;

namespace ZenreVex.DataView
{
    /// <summary>
    /// Policy for grouping by Big Blind size
    /// </summary>
    public class BbAmountReportPolicy : IReportGroupPolicy
    {
        /// <summary>
        /// Each distinct big-blind amount, in dollars or chips, forms one group.
        /// </summary>
        public object GetGroup(ReportHandData reportHandData)
        {
            return reportHandData.BbAmountInDollarsOrChips;
        }
    }
}
