using ZenreVex.Database;
using ZenreVex.DataModel;

namespace ZenreVex.DataView
{
    /// <summary>
    /// Tells the views of one popup tree that statistics of a player rebuilt for a filter.
    /// </summary>
    public class FiltersDataChangedEventAggregator : PlayerDataEventAggregator<PlayerStatisticsData>
    {
    }
}
