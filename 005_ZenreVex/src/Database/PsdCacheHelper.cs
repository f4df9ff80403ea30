using Common;
using ZenreVex.DataModel;
using ZenreVex.Model;

namespace ZenreVex.Database
{
    public static class PsdCacheHelper
    {
        /// <summary>
        /// An alias gets its merged statistics from AliasPsdCache, a single player its own from
        /// PsdCache; null when there are none.
        /// </summary>
        public static PlayerStatisticsData GetPsd(PlayerAliasKey playerAliasKey)
        {
            if (playerAliasKey.IsAlias)
                return Workflow.Get<AliasPsdCache>().GetAliasPsd(playerAliasKey.AliasId);

            return Workflow.Get<PsdCache>().GetPsd(playerAliasKey.SinglePlayer);
        }
    }
}
