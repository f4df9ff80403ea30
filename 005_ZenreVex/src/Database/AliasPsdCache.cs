/*
 * Builds combined statistics for an alias by merging each member player's data from PsdCache into
 * one PlayerStatisticsData that also lists the members. Events drive invalidation: alias changes
 * call RemoveFromCache for one id, while every other handler calls Clear.
 */
using System.Linq;
using Common;
using Common.CompositeEvents;
using ZenreVex.Config;
using static Common.Workflow;
using ZenreVex.Common;
using ZenreVex.DataModel;
using ZenreVex.Import;
using ZenreVex.Model;
using ZenreVex.Poker;

namespace ZenreVex.Database
{
    /// <summary>
    /// A time cache for the statistic data of aliases to avoid multiple calculations.
    /// </summary>
    public class AliasPsdCache : KeyValueCache<int, PlayerStatisticsData>
    {
        private readonly PsdCache psdCache;

        /// <summary>
        /// Entries are merged from the members' statistics on first use, and dropped when an alias
        /// changes, memory runs short, the statistics or game types change, or a manual import
        /// stops.
        /// </summary>
        public AliasPsdCache() : base((System.Func<int, PlayerStatisticsData>)null)
        {
            psdCache = Workflow.Get<PsdCache>();

            AliasHelper.SubscribeOnAliasChange(AliasOnAliasMerged);
            var memoryMonitor = ObjectRepository.Get<MemoryMonitor>();
            // Without a registered MemoryMonitor, the cache is not cleared under memory pressure.
            if (memoryMonitor != null)
                memoryMonitor.MemoryLimitReached += OnPsdUpdated;
            EventAggregator.GetEvent<StatisticsCleared>().Subscribe(OnSettingsChanged);
            EventAggregator.GetEvent<SingletonChanged<ConfigGameTypes>>().Subscribe(OnConfigChanged);
            // Assigning through the property subscribes the manual-import handler.
            ClearOnManualImportStopped = true;
        }

        public bool ClearOnManualImportStopped
        {
            // Only true subscribes. False does nothing and leaves an earlier subscription in
            // place, and each true assignment subscribes once more.
            set
            {
                if (value)
                    EventAggregator.GetEvent<ManualImportStopped>().Subscribe(OnManualImportStopped);
            }
        }

        /// <summary>
        /// Delegates to the inherited GetItem of KeyValueCache.
        /// </summary>
        public PlayerStatisticsData GetAliasPsd(int aliasId)
        {
            return GetItem(aliasId);
        }

        public override PlayerStatisticsData LoadItem(int aliasId)
        {
            var alias = MultyEntityExtensions.GetEntityOrThrow<PlayerAlias>(aliasId);

            var result = new PlayerStatisticsData()
            {
                AliasPlayers = alias.Players.ToList(),
                AliasId = aliasId
            };

            foreach (var player in alias.Players)
            {
                PlayerStatisticsData psd = psdCache.GetPsd(player);
                // Players with no statistics are skipped, so an alias whose members all lack data
                // yields a result that still carries the id and member list.
                if (psd == null)
                    continue;
                result.AddData(psd, false);

                result.AddReportData(psd);
            }

            return result;
        }

        private void AliasOnAliasMerged(PlayerAlias a)
        {
            RemoveFromCache(a.Id);
        }

        private void AliasOnAliasSplit(PlayerAlias a)
        {
            RemoveFromCache(a.Id);
        }

        private void OnPsdUpdated(MemoryEventArgs a)
        {
            Clear();
        }

        private void OnSettingsChanged(object a)
        {
            Clear();
        }

        private void OnConfigChanged(object a)
        {
            Clear();
        }

        private void OnManualImportStopped(object a)
        {
            Clear();
        }
    }
}
