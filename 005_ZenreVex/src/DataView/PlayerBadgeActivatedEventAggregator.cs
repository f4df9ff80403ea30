using ZenreVex.Database;
using ZenreVex.DataModel;

namespace ZenreVex.DataView
{
    /// <summary>
    /// Tells the views of one popup tree that a badge was activated for a player.
    /// </summary>
    public class PlayerBadgeActivatedEventAggregator : PlayerDataEventAggregator<PlayersBadgeEventArgs>
    {
    }
}
