/*
 * Checks that a player's statistics fall within every requested stat range, taking them from the
 * shared cache by nickname and room when the caller passes none.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Common;
using ZenreVex.Database;
using ZenreVex.DataModel;
using ZenreVex.Model;
using ZenreVex.Poker;

namespace ZenreVex;

/// <summary> Check for hit action with filter for stat ranges. </summary>
public class ActionHitsRanges : IActionHitsStatRanges
{
    /// <summary> Does argument action hits range stat filter. </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool Hits(string nickname, List<FilterStatRange> statRanges, Rooms room,
      GameTypeOption gameTypeOption, PlayerStatisticsData psd)
    {
        // An empty range list passes without loading any statistics.
        if (statRanges.Count == 0)
        {
            return true;
        }

        if (psd == null)
        {
            psd = Workflow.Get<PsdCache>().GetPsd(new NicknameRoom { Nickname = nickname, Room = room });
        }

        // A player with no statistics fails any non-empty filter.
        if (psd == null)
        {
            return false;
        }

        foreach (var statRange in statRanges)
        {
            var statData = psd.GetStatDataFull(statRange.FilterId, gameTypeOption.Id);
            // A stat missing for this game type fails like an out-of-range value; the first miss
            // ends the check.
            if (statData == null || !StatRangesHelper.HitsStatsRange(statRange, statData.StatValue))
            {
                return false;
            }
        }

        return true;
    }
}
