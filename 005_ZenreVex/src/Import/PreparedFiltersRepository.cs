/*
 * Caches, per game type, the filter proxies, filter-group proxies and filter dependency graph that
 * an import needs. Each getter looks up an entry by game type and, on a miss, builds it from the
 * game type's HUD and popup profiles, adds it to its list and returns it. The filter and group
 * lists are locked on themselves, while the graph list is locked on a separate object. Event
 * handlers subscribed in the constructor drop entries when game types, filters or profiles are
 * saved, so the next request rebuilds them.
 */
using Common;
using Common.CompositeEvents;
using Gurock.SmartInspect;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.Model;
using ZenreVex.Poker;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.CompilerServices;

namespace ZenreVex.Import
{
    //uses for cache previous built filters and dependectencies
    //clear when resources loaded, filter changed, profiles changed
    public class PreparedFiltersRepository
    {
        private readonly IProfileForGametypeProvider profileForGametypeProvider;
        private readonly FilterCheckProxyProvider filterProxyProvider;
        private readonly FilterGroupProxyProvider filterGroupProxyProvider;

        /// <summary>
        /// One cached filter list per game type, with the HUD and popup profile ids it was built
        /// from so that a profile save can remove just the entries that depend on it.
        /// </summary>
        private class PreparedFiltersStorage
        {
            public GameType GameType;
            public List<ObjectReference<FilterCheckProxy>> Filters;
            public int PopupId;
            public int HudId;
        }

        private class PreparedFilterGroupsStorage
        {
            public GameType GameType;
            public List<ObjectReference<FilterGroupProxy>> Filters;
            public int PopupId;
            public int HudId;
        }

        /// <summary>
        /// Carries no profile ids, so saving a HUD or popup profile does not remove graphs; only a
        /// filter save or a game type change clears them.
        /// </summary>
        private class PreparedGraphStorage
        {
            public GameType GameType;
            public FiltersGraph Graph;
        }

        /// <summary>
        /// Takes the profile and proxy providers from the workflow; the caches are dropped when
        /// the game types, a filter or a profile change.
        /// </summary>
        public PreparedFiltersRepository()
        {
            profileForGametypeProvider = Workflow.Get<IProfileForGametypeProvider>();
            filterProxyProvider = Workflow.Get<FilterCheckProxyProvider>();
            filterGroupProxyProvider = Workflow.Get<FilterGroupProxyProvider>();

            Workflow.EventAggregator.GetEvent<SingletonChanged<ConfigGameTypes>>().Subscribe(preparedFilters_OnConfigGameTypesChanged);
            Workflow.EventAggregator.GetEvent<MultiEntitySaved<Filter>>().Subscribe(onProfileUpdated);
            Workflow.EventAggregator.GetEvent<MultiEntitySaved<HudProfile>>().Subscribe(removePreparedFiltersForProfile);
            Workflow.EventAggregator.GetEvent<MultiEntitySaved<PopupProfile>>().Subscribe(removePreparedFiltersForProfile);
        }

        /// <summary>
        /// Linear lists searched with FirstOrDefault on GameType; lookups take the first match.
        /// </summary>
        private readonly List<PreparedFiltersStorage> preparedFilters = new List<PreparedFiltersStorage>();
        private readonly List<PreparedFilterGroupsStorage> preparedFilterGroups = new List<PreparedFilterGroupsStorage>();
        private readonly List<PreparedGraphStorage> preparedFiltersGraph = new List<PreparedGraphStorage>();
        /// <summary>
        /// Guards only preparedFiltersGraph; the other two lists are locked on themselves.
        /// </summary>
        private readonly object lockObject = new object();

        /// <summary>
        /// Builds the graph while holding lockObject, so concurrent callers for any game type wait
        /// until a build finishes and then reuse the cached result.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public FiltersGraph GetFiltersGraphToImport(GameType gameType)
        {
            var capturedGameType = gameType;
            HudProfile hud;
            PopupProfile popup;

            lock (lockObject)
            {
                var graph = preparedFiltersGraph.FirstOrDefault(x => x.GameType.Equals(capturedGameType));
                if (graph == null)
                {
                    LogSessions.Import.LogMessage("Building filters graph...");
                    var sw = Stopwatch.StartNew();
                    // Duplicate ids are dropped, each id is resolved to its Filter entity and
                    // nulls are removed before the graph builder runs; hud and popup are filled
                    // but not stored here.
                    var filters = buildFiltersCostStorage(gameType, out hud, out popup).Distinct().Select(MultyEntityExtensions.GetFilter).NotNull().ToList();
                    graph = new PreparedGraphStorage { GameType = gameType, Graph = new FiltersGraphBuilder(filters).BuildGraph() };
                    preparedFiltersGraph.Add(graph);
                    sw.Stop();

                    LogSessions.Import.LogMessage($"Building filters graph completed for {sw.Elapsed}");
                }

                return graph.Graph;
            }
        }

        /// <summary>
        /// Returns a deferred projection, so each ObjectReference's Value is read when the caller
        /// enumerates, after the lock has been released.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public IEnumerable<FilterCheckProxy> GetFiltersToImport(GameType gameType)
        {
            var capturedGameType = gameType;
            lock (preparedFilters)
            {
                var filters = preparedFilters.Where(x => x.GameType.Equals(capturedGameType)).Select(x => x.Filters).FirstOrDefault();
                if (filters != null)
                    return filters.Select(x => x.Value);

                // Build and Add happen under the same lock, so two threads asking for the same
                // game type cannot both add an entry.
                var pair = buildFiltersStorage(gameType);
                preparedFilters.Add(pair);
                return pair.Filters.Select(x => x.Value);
            }
        }

        /// <summary>
        /// Same cache-or-build pattern as GetFiltersToImport, applied to filter groups.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public IEnumerable<FilterGroupProxy> GetFilterGroupsToImport(GameType gameType)
        {
            var capturedGameType = gameType;
            lock (preparedFilterGroups)
            {
                var filters = preparedFilterGroups.Where(x => x.GameType.Equals(capturedGameType)).Select(x => x.Filters).FirstOrDefault();
                if (filters != null)
                    return filters.Select(x => x.Value);

                var pair = buildFilterGroupsStorage(gameType);
                preparedFilterGroups.Add(pair);
                return pair.Filters.Select(x => x.Value);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private PreparedFiltersStorage buildFiltersStorage(GameType gameType)
        {
            HudProfile hud; PopupProfile popup;
            var filterIds = buildFiltersCostStorage(gameType, out hud, out popup);

            // ToList forces the lazy id query from buildFiltersCostStorage once; references whose
            // Value is null are dropped, and a null reference is also skipped through the
            // null-conditional check.
            return new PreparedFiltersStorage
            {
                GameType = gameType,
                Filters = filterIds.Select(pickFilterProxy).Where(x => x?.Value != null).ToList(),
                HudId = hud.Id,
                PopupId = popup.Id
            };
        }

        /// <summary>
        /// Returns a lazy query of filter ids referenced by the HUD and popup profiles, together
        /// with their dependencies, keeping only valid ids whose filter is unlocked or belongs to
        /// an active purchased pack.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private IEnumerable<int> buildFiltersCostStorage(GameType gameType, out HudProfile hud, out PopupProfile popup)
        {
            // A missing license answer or pack info at any step yields an empty set, so only
            // unlocked filters pass.
            var purchasedPacks = LicenseProvider.LicenseInfoAnswer?.PurchasedPacksInfo(LicenseProvider.Decryptor)?.GetActivePacksIds()?.ToHashSet() ?? new HashSet<string>();
            // The same set is passed to both dependency walks below.
            var visitedFilters = new HashSet<int>();
            hud = profileForGametypeProvider.GetHudProfile(gameType);

            popup = popup = profileForGametypeProvider.GetPopupProfile(gameType);
            // The lock check runs when the result is enumerated, not here. Example: a locked
            // filter whose PackId is in purchasedPacks passes, while a locked one whose pack is
            // not active is removed.
            return hud.Popup.GetFiltersToImportWithDependancies(visitedFilters).Select(x => x.Id).Union(popup.Popup.GetFiltersToImportWithDependancies(visitedFilters).Select(x => x.Id))
                .Distinct().Where(x => MultyEntityExtensions.IsValidEntityId<Filter>(x)).Where(x => { var f = MultyEntityExtensions.GetFilter(x); return !f.IsLocked || purchasedPacks.Contains(f.PackId); });
        }

        /// <summary>
        /// Collects group ids from the postflop diagram, the board groups and both profiles,
        /// keeping a group only if it exists, its filter exists, and that filter is unlocked or in
        /// a purchased pack.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private PreparedFilterGroupsStorage buildFilterGroupsStorage(GameType gameType)
        {
            var purchasedPacks = LicenseProvider.LicenseInfoAnswer?.PurchasedPacksInfo(LicenseProvider.Decryptor)?.GetActivePacksIds()?.ToHashSet() ?? new HashSet<string>();
            IEnumerable<int> filterIds;
            // Omaha and Hold'em read different active group sets from the postflop diagram config.
            if (gameType.IsOmaha)
                filterIds = ConfigPostflopDiagram.I.GetAllActiveGroupsOmaha();
            else
                filterIds = ConfigPostflopDiagram.I.GetAllActiveGroupsHoldem();

            HudProfile hud;
            PopupProfile popup;
            // hud and popup are assigned inside the Union chain, so they are set before the
            // initializer below reads their ids.
            filterIds = filterIds.Union(ConfigBoardGroups.I.GetAllBoardGroupsIds()).Union((hud = profileForGametypeProvider.GetHudProfile(gameType)).Popup.GetAllFilterGroupIds()).Union(
                (popup = profileForGametypeProvider.GetPopupProfile(gameType)).Popup.GetAllFilterGroupIds()).Distinct().Where(x =>
                {
                    var group = MultyEntityExtensions.GetEntity<FilterGroup>(x);
                    if (group == null)
                        return false;
                    var filter = MultyEntityExtensions.GetFilter(group.FilterId);
                    if (filter == null)
                        return false;
                    return !filter.IsLocked || purchasedPacks.Contains(filter.PackId);
                });

            return new PreparedFilterGroupsStorage
            {
                GameType = gameType,
                Filters = filterIds.Select(x => filterGroupProxyProvider.GetProxyReference(x)).Where(x => x.Value != null).ToList(),
                PopupId = popup.Id,
                HudId = hud.Id
            };
        }

        /// <summary>
        /// Takes each lock in turn, not all together, so a reader can see one list already cleared
        /// while another still holds entries.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Clear()
        {
            lock (preparedFilters)
                preparedFilters.Clear();
            lock (preparedFilterGroups)
                preparedFilterGroups.Clear();
            lock (lockObject)
                preparedFiltersGraph.Clear();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void preparedFilters_OnConfigGameTypesChanged(ConfigGameTypes obj)
        {
            Clear();
        }

        /// <summary>
        /// A filter save changes dependencies, so only graphs are rebuilt; cached proxy lists stay.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void onProfileUpdated(Filter obj)
        {
            lock (lockObject)
                preparedFiltersGraph.Clear();
        }

        /// <summary>
        /// Example: an entry with HudId 5 is removed when HUD profile 5 is saved and kept when
        /// profile 7 is saved.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void removePreparedFiltersForProfile(HudProfile profile)
        {
            var filters = preparedFilters;
            lock (filters)
                preparedFilters.RemoveAll(x => x.HudId == profile.Id);

            var filterGroups = preparedFilterGroups;
            lock (filterGroups)
                preparedFilterGroups.RemoveAll(x => x.HudId == profile.Id);
        }

        /// <summary>
        /// Mirrors the HUD handler, matching on PopupId instead.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void removePreparedFiltersForProfile(PopupProfile profile)
        {
            var filters = preparedFilters;
            lock (filters)
                preparedFilters.RemoveAll(x => x.PopupId == profile.Id);

            var filterGroups = preparedFilterGroups;
            lock (filterGroups)
                preparedFilterGroups.RemoveAll(x => x.PopupId == profile.Id);
        }

        /// <summary>
        /// Used as a method group in buildFiltersStorage; the returned reference may be null or
        /// have a null Value, and such results are filtered out there.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private ObjectReference<FilterCheckProxy> pickFilterProxy(int filterId)
        {
            return filterProxyProvider.GetProxyReference(filterId);
        }
    }
}
