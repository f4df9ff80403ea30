using System.Collections.Generic;
using ZenreVex.DataModel;
using ZenreVex.Model;

namespace ZenreVex.Database
{
    /// <summary>
    /// Tells that the statistics of a player or alias changed for a game type, and which filters'
    /// results changed.
    /// </summary>
    public class PsdChangedEventArgs
    {
        public PlayerAliasKey PlayerAliasKey;

        public List<int> ChangedFiltersIds;

        public GameTypeOption GameTypeOption;

        public PlayerStatisticsData Psd;
    }
}
