using System.Collections.Generic;

namespace ZenreVex.Common.SearchDialog
{
    /// <summary>
    /// A folder of searchable entries; HasSearchHitedItems tells whether anything below it matched
    /// the last search.
    /// </summary>
    public interface ISearchableFolder
    {
        bool HasSearchHitedItems { get; set; }

        IEnumerable<ISearchableFolder> GetChildSearhableFolders();

        IEnumerable<ISearchableItem> GetChildSearchableItems();
    }
}
