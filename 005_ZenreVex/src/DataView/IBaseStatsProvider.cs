using ZenreVex.DataModel;
using ZenreVex.Poker;

namespace ZenreVex.DataView
{
    /// <summary>
    /// VPIP and PFR of players, by nickname and room; null for an unknown player.
    /// </summary>
    public interface IBaseStatsProvider
    {
        BaseStats Get(string nickname, Rooms room);
    }
}
