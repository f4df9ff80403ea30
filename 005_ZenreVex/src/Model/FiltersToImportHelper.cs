using System.Collections.Generic;
using System.Linq;
using Common;
using ZenreVex.Common;

namespace ZenreVex.Model
{
    /// <summary>
    /// Collects the filters of a popup that a cell opens (its assigned popup), which must be
    /// imported with the cell.
    /// </summary>
    public static class FiltersToImportHelper
    {
        /// <summary>
        /// The assigned id names a popup profile, or else a single stat page of one. The id is
        /// added to importedItemsIds first, so popups that open each other are walked once.
        /// </summary>
        public static IEnumerable<int> GetFiltersToImportFromAssignedPopup(int assignedPopupId, HashSet<int> importedItemsIds)
        {
            importedItemsIds.Add(assignedPopupId);

            var popupProfile = assignedPopupId.GetEntity<PopupProfile>();
            if (popupProfile != null)
                return popupProfile.Popup?.GetFiltersToImportDistinct(importedItemsIds).ToList() ?? new List<int>();

            var statPage = Workflow.Get<Repository<PopupProfile>>().ListObjects
                .SelectMany(x => x.Popup?.StatPages ?? Enumerable.Empty<StatPage>())
                .FirstOrDefault(x => x.Id == assignedPopupId);

            return statPage?.GetFiltersToImport(importedItemsIds).Distinct().ToList() ?? new List<int>();
        }
    }
}
