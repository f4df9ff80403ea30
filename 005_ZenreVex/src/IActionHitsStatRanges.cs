using System.Collections.Generic;
using ZenreVex.DataModel;
using ZenreVex.Model;
using ZenreVex.Poker;

namespace ZenreVex
{
    /// <summary>
    /// Checks a player's statistics against the stat ranges of a filter action.
    /// </summary>
    public interface IActionHitsStatRanges
    {
        /// <summary>
        /// True when the player's value of every stat range's filter lies in its range; psd may be
        /// null, then the player's statistics are looked up.
        /// </summary>
        bool Hits(string nickname, List<FilterStatRange> statRanges, Rooms room, GameTypeOption gameTypeOption, PlayerStatisticsData psd);
    }
}
