using Common;
using ZenreVex.Database;
using ZenreVex.DataModel;
using ZenreVex.Poker;

namespace ZenreVex.Import
{
    /// <summary>
    /// The players one statistics builder works on. The statistics objects are those of the
    /// shared cache (made when a player has none yet), so builders on several threads add to the
    /// same objects; FlushAllItems writes the players this builder touched.
    /// </summary>
    public class PsdPartialCache : PsdCache
    {
        private readonly PsdCache _sharedCache = Workflow.Get<PsdCache>();

        public override PlayerStatisticsData GetItem(NicknameRoom key)
        {
            PlayerStatisticsData psd = FindItem(key);
            if (psd != null)
                return psd;

            lock (_sharedCache)
            {
                psd = _sharedCache.GetPsd(key);
                if (psd == null)
                {
                    psd = BuildStatsHelper.CreatePsd(key);
                    _sharedCache.AddToCache(key, psd);
                }
            }

            AddToCache(key, psd);
            return psd;
        }
    }
}
