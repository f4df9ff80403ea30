using System.Collections.Generic;

namespace ZenreVex.Model.Interfaces
{
    /// <summary>
    /// Reports which filters must come along when an item is imported.
    /// </summary>
    public interface IHasFiltersToImport
    {
        /// <summary>
        /// Returns filters that should be imported.
        /// </summary>
        /// <param name="importedItemsIds">
        /// importedItemIds is used to mark item in controller as imported.
        /// importedItemIds contains hashcode of functions, that Action object contains is some format.
        /// For example ImportedDisplayFuncFormats.ActionFormatString1,
        /// other formats can be defined if needed.
        /// </param>
        /// <returns>Filters to import</returns>
        IEnumerable<int> GetFiltersToImport(HashSet<int> importedItemsIds);
    }
}
