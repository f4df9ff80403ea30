using ZenreVex.Database;
using ZenreVex.DataModel;

namespace ZenreVex.DataView
{
    /// <summary>
    /// Tells the views of one popup tree that statistics of a player changed for an expression stat.
    /// </summary>
    public class ExpressionStatChangedEventAggregator : PlayerDataEventAggregator<PlayerStatisticsData>
    {
    }
}
