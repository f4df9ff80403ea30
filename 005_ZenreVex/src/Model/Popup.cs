using System;
using System.Collections.Generic;
using System.Linq;
using ZenreVex.Common;
using ZenreVex.Model.Interfaces;
using ProtoBuf;

namespace ZenreVex.Model
{
    /// <summary>
    /// A popup (or a HUD layout): its stat pages (tabs) and how the tabs look. A popup can also be
    /// the content of a stat page item (an inner popup).
    /// </summary>
    [Serializable]
    [ProtoContract]
    public class Popup : ProtoObject, IHasFiltersToImport, IHasDisplayFilters, IHasRequiredStatsToImport
    {
        [ProtoMember(1)]
        public List<StatPage> StatPages = new List<StatPage>();

        [ProtoMember(2)]
        public string Background;

        [ProtoMember(3)]
        public bool IsSmallerTabsSize;

        [ProtoMember(4)]
        public PopupTabsPlacement TabsPlacement;

        public Popup()
        {
        }

        public Popup(IEnumerable<StatPage> statPages)
        {
            StatPages = statPages.ToList();
        }

        /// <summary>
        /// Items of every page, those of inner popups included.
        /// </summary>
        public IEnumerable<StatPageItem> GetAllStatPageItems()
        {
            foreach (var item in StatPages.SelectMany(x => x.StatPageItems))
            {
                yield return item;

                if (item.Content is Popup innerPopup)
                {
                    foreach (var innerItem in innerPopup.GetAllStatPageItems())
                        yield return innerItem;
                }
            }
        }

        /// <summary>
        /// Cells of every stats table in the popup, inner popups included.
        /// </summary>
        public IEnumerable<StatsTableCell> GetAllCells()
        {
            return GetAllStatsTables().SelectMany(x => x.Cells);
        }

        /// <summary>
        /// Stats tables of the popup, those of inner popups included.
        /// </summary>
        public IEnumerable<StatsTable> GetAllStatsTables()
        {
            return GetAllStatPageItems().Select(x => x.Content).OfType<StatsTable>();
        }

        /// <summary>
        /// Page items and table cells whose content is built on one filter.
        /// </summary>
        public IEnumerable<IFilterContainer> GetAllFilterContainers()
        {
            return GetAllStatPageItems().Select(x => x.Content).OfType<IFilterContainer>()
                .Concat(GetAllCells().Select(x => x.Content).OfType<IFilterContainer>());
        }

        /// <summary>
        /// Notes containers of the popup, one per note group.
        /// </summary>
        public IEnumerable<NotesContainer> GetAllNotesContainersDistinct()
        {
            return GetAllStatPageItems().Select(x => x.Content).OfType<NotesContainer>()
                .Where(x => x.NoteGroup != null)
                .GroupBy(x => x.NoteGroup.Id)
                .Select(x => x.First());
        }

        public IEnumerable<int> GetFiltersToImport(HashSet<int> importedItemsIds)
        {
            return StatPages.SelectMany(x => x.GetFiltersToImport(importedItemsIds));
        }

        /// <summary>
        /// Ids of the filters the popup shows, each once.
        /// </summary>
        public IEnumerable<int> GetFiltersToImportDistinct(HashSet<int> importedItemsIds)
        {
            return GetFiltersToImport(importedItemsIds).Distinct();
        }

        /// <summary>
        /// The filters the popup shows together with the filters they depend on (the filters of
        /// the stat ranges in their actions), each once. Filters already in visitedFilters are
        /// skipped, and every filter returned is added to it, so a set shared by several popups
        /// yields each filter only once over all of them.
        /// </summary>
        public IEnumerable<Filter> GetFiltersToImportWithDependancies(HashSet<int> visitedFilters)
        {
            var pending = new Queue<int>(GetFiltersToImportDistinct(new HashSet<int>()));
            while (pending.Count > 0)
            {
                var filterId = pending.Dequeue();
                if (visitedFilters.Contains(filterId))
                    continue;

                visitedFilters.Add(filterId);
                var filter = filterId.GetEntity<Filter>();
                if (filter == null)
                    continue;

                yield return filter;

                foreach (var dependancyId in filter.GetDependancyFilterIds())
                    pending.Enqueue(dependancyId);
            }
        }

        /// <summary>
        /// Ids of the hand and board groups chosen in the filters of the popup.
        /// </summary>
        public IEnumerable<int> GetAllFilterGroupIds()
        {
            return GetFiltersToImportWithDependancies(new HashSet<int>())
                .SelectMany(x => (x.GroupsIds ?? Enumerable.Empty<int>()).Concat(x.BoardGroupsIds ?? Enumerable.Empty<int>()))
                .Distinct();
        }

        public IEnumerable<int> GetDisplayFiltersIds()
        {
            return StatPages.SelectMany(x => x.GetDisplayFiltersIds());
        }

        public IEnumerable<RequiredStats> GetRequiredStatsToImport()
        {
            return StatPages.SelectMany(x => x.GetRequiredStatsToImport());
        }
    }
}
